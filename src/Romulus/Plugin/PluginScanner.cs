/*
 * Scans an assembly's exported types for data converters and pairs each one with its optional
 * clipboard attribute. FindConverters fills and returns a list rather than a lazy sequence, so the
 * whole scan runs at the call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Romulus.Plugin
{
    /// <summary>Finds plugin components in assemblies.</summary>
    public static class PluginScanner
    {
        public class ConverterResult
        {
            public ConverterResult(Type converterType, ClipboardConverterAttribute clipboardAttribute)
            {
                ConverterType = converterType;
                ClipboardAttribute = clipboardAttribute;
            }

            public Type ConverterType { get; private set; }
            /// <summary>The type's ClipboardConverterAttribute, or null if it has none.</summary>
            public ClipboardConverterAttribute ClipboardAttribute { get; private set; }
        }

        /// <summary>Lists the public, non-abstract types with a public parameterless constructor that implement IDataTypeConverter.</summary>
        public static IEnumerable<ConverterResult> FindConverters(Assembly assembly)
        {
            var results = new List<ConverterResult>();
            foreach (Type t in assembly.GetExportedTypes())
            {
                // IsClass rules out interfaces and structs, and the last checks drop open generic
                // types and types without a public parameterless constructor, so each listed type
                // can be created with no arguments.
                if (t.IsAbstract || !t.IsClass || t.ContainsGenericParameters || !typeof(IDataTypeConverter).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null)
                    continue;

                // Inherited attributes count too; a type without one gets null.
                var attribute = (ClipboardConverterAttribute)Attribute.GetCustomAttribute(t, typeof(ClipboardConverterAttribute));
                results.Add(new ConverterResult(t, attribute));
            }
            return results;
        }
    }
}
