/*
 * Describes a build problem as an ordered list of named fields, made only by the MakeFileError
 * factories. Each factory puts File first and Description last, with a Line, an ErrorCode or
 * nothing between them. A builder hands the result to IBuildHost.AddError, and MakeWarning marks
 * it as one that does not fail the build.
 */
using System.Collections.Generic;

namespace Romulus.Plugin
{
    /// <summary>A build error or warning, made of named fields.</summary>
    public class BuildError
    {
        public static class StandardFields
        {
            public const string File = "File";
            public const string Line = "Line";
            public const string ErrorCode = "ErrorCode";
            public const string Description = "Description";
        }

        public class Field
        {
            public Field(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }
            public object Value { get; private set; }
        }

        /// <summary>
        /// Private, so every error comes from a factory; the params array is copied into a new
        /// list, so Fields does not share the caller's array.
        /// </summary>
        private BuildError(params Field[] fields)
        {
            Fields = new List<Field>(fields);
        }

        public IList<Field> Fields { get; private set; }
        public bool Warning { get; private set; }

        /// <summary>Turns this error into a warning, which does not fail the build.</summary>
        public void MakeWarning()
        {
            Warning = true;
        }

        public static BuildError MakeFileError(string file, string description)
        {
            return new BuildError(new Field(StandardFields.File, file), new Field(StandardFields.Description, description));
        }

        /// <summary>
        /// Line is stored boxed as an int, so the type of Value differs from field to field.
        /// </summary>
        public static BuildError MakeFileError(string file, int line, string description)
        {
            return new BuildError(new Field(StandardFields.File, file), new Field(StandardFields.Line, line), new Field(StandardFields.Description, description));
        }

        public static BuildError MakeFileError(string file, string errorCode, string description)
        {
            return new BuildError(new Field(StandardFields.File, file), new Field(StandardFields.ErrorCode, errorCode), new Field(StandardFields.Description, description));
        }
    }
}
