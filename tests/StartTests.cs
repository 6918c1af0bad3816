/*
 * Checks that the plugin loader, once given the built-in plugins and the assembly holding
 * RomDocument, finishes and registers the pattern and palette editors with PluginManager.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Romulus.Plugin;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    public class StartTests
    {
        [Fact]
        public void DrainedLoaderQueueRegistersBuiltInEditors()
        {
            var loader = new PluginLoader();
            bool complete = false;
            loader.LoadComplete += (s, e) => complete = true;
            loader.QueueBuiltInPlugins();
            loader.QueueAssembly(typeof(RomDocument).Assembly);
            loader.FinalizeQueue();

            var clock = Stopwatch.StartNew();
            while (!complete && clock.ElapsedMilliseconds < 10000) Application.RaiseIdle(EventArgs.Empty);

            Assert.True(complete);
            Assert.Equal(2, loader.LoadedAssemblies);
            var editors = PluginManager.GetLoadedEditorPlugins().Select(p => p.Type.GetReferencedType()).ToList();
            Assert.Contains(typeof(PatternEditor), editors);
            Assert.Contains(typeof(PaletteEditor), editors);
        }
    }
}
