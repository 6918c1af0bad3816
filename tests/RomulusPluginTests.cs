using System;
using Romulus.Plugin;
using Romulus.Reflect;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    public class RomulusPluginTests
    {
        /// <summary>Implements its proxy interface explicitly, as HexEditUI does.</summary>
        class ProxyEditor : IHexEditor
        {
            public int Offset = -1;
            void IHexEditor.GotoOffset(int offset) { Offset = offset; }
            void IHexEditor.SetSelection(int offset, int length) { }
        }

        [Fact]
        public void ProxyCallsExplicitInterfaceMethodAndEqualsANewProxyOfTheSameEditor()
        {
            var editor = new ProxyEditor();
            var proxy = new PluginProxy(editor, typeof(IHexEditor).Name);
            proxy.InvokeMethod("GotoOffset", 0x123);
            Assert.Equal(0x123, editor.Offset);

            var again = new PluginProxy(editor, "IHexEditor");
            Assert.Equal(proxy.GetHashCode(), again.GetHashCode());
            Assert.NotEqual(proxy, new PluginProxy(new ProxyEditor(), "IHexEditor"));

            // DocumentHost refuses the same proxy from a second editor only when the new proxy equals the first.
            var document = new DocumentHost(null, null);
            document.AddProxy(new EditorHost(), proxy);
            Assert.Throws<InvalidOperationException>(() => document.AddProxy(new EditorHost(), again));
        }

        [Fact]
        public void ClipboardWriteCarriesTextAndBinaryTogether()
        {
            var clipboard = new PluginClipboard();
            clipboard.BeginWrite();
            clipboard.SetBinary(new byte[] { 0x00, 0xA9, 0xFF });
            clipboard.SetText("00 A9 FF");
            clipboard.EndWrite();

            Assert.True(clipboard.HasText);
            Assert.Equal("00 A9 FF", clipboard.GetText());
            Assert.True(clipboard.HasBinary);
            Assert.Equal(new byte[] { 0x00, 0xA9, 0xFF }, clipboard.GetBinary());
            Assert.False(clipboard.HasPatterns);

            clipboard.BeginWrite();
            clipboard.SetText("only text");
            clipboard.EndWrite();
            Assert.False(clipboard.HasBinary);
            Assert.Equal("only text", clipboard.GetText());
        }
    }
}
