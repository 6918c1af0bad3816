/*
 * Checks undo queue merging and plugin proxy behaviour. Record hooks a HexEditAction dispatcher
 * onto a BasicActionQueue and logs each event as type, decimal offset, state and a redone marker,
 * so the tests can assert the exact event order. The undo tests show that consecutive edits merge
 * into one undo step while listeners still see each action passed to Do. The proxy test covers
 * calls to explicitly implemented interface methods, proxy equality and duplicate refusal in
 * DocumentHost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Romulus;
using Romulus.Nes;
using Romulus.Plugin;
using Romulus.Reflect;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    public class RomulusPluginTests
    {
        static List<string> Record(BasicActionQueue queue)
        {
            var seen = new List<string>();
            var dispatcher = new ActionDispatcher<HexEditAction>();
            // Offsets print in decimal, so 0x10 appears as 16.
            dispatcher.ActionOccurred += (s, e) => seen.Add(e.Action.GetType().Name + " " + e.Action.Offset + " " + e.Action.State + (e.Action.Redone ? " redone" : ""));
            queue.ActionDispatchers.Add(dispatcher);
            return seen;
        }

        [Fact]
        public void NibblePairIsOneUndoStepAndRedoDoesNotReinitialize()
        {
            var rom = new Rom(new byte[0x20]);
            rom.data[0x10] = 0xAB;
            var queue = new BasicActionQueue(rom);
            var seen = Record(queue);

            queue.Do(SingleByteEdit.SetHighNibble(0x10, 5));
            queue.Do(SingleByteEdit.SetLowNibble(0x10, 6));
            Assert.Equal(0x56, rom.data[0x10]);
            // One Undo reverts both nibbles and leaves nothing more to undo, so the pair counts as
            // a single step.
            queue.Undo();
            Assert.Equal(0xAB, rom.data[0x10]);
            Assert.False(queue.CanUndo);

            queue.Redo();
            Assert.Equal(0x56, rom.data[0x10]);
            // Both Do calls are reported, but the merged undo and its redo each raise only one
            // event.
            Assert.Equal(new[] { "SingleByteEdit 16 Done", "SingleByteEdit 16 Done", "SingleByteEdit 16 Undone", "SingleByteEdit 16 Done redone" }, seen);

            // A lone high nibble redone must keep the byte PerformInit built the first time.
            queue.Do(SingleByteEdit.SetHighNibble(0x11, 7));
            queue.Undo();
            queue.Redo();
            // The byte was 0 before, so 0x70 shows that redo reapplied the value built on the
            // first Do.
            Assert.Equal(0x70, rom.data[0x11]);
        }

        [Fact]
        public void AdjacentBytesMergeButListenersSeeTheActionPassedToDo()
        {
            var rom = new Rom(new byte[0x20]);
            var queue = new BasicActionQueue(rom);
            var seen = Record(queue);
            var global = new ActionDispatcher<SingleByteEdit>();
            int globalCount = 0;
            global.ActionOccurred += (s, e) => globalCount++;
            // Recipients is reached through the type and shared across queues, so the finally
            // block removes this dispatcher to keep it out of other tests.
            ActionListener.Recipients.Add(global);
            try
            {
                queue.Do(new SingleByteEdit(0x10, 1));
                queue.Do(new SingleByteEdit(0x11, 2));
                queue.Do(new SingleByteEdit(0x12, 3));
                // The third edit is reported as itself, even though the queue merges it with the
                // two before.
                Assert.Equal("SingleByteEdit 18 Done", seen[2]);

                queue.Undo();
                Assert.Equal(new byte[3], rom.data.Skip(0x10).Take(3));
                Assert.False(queue.CanUndo);
                // The undo event carries the merged MultiByteEdit starting at 0x10.
                Assert.Equal("MultiByteEdit 16 Undone", seen[3]);
                // The SingleByteEdit dispatcher counted only the three Do calls; the MultiByteEdit
                // undo is not a SingleByteEdit.
                Assert.Equal(3, globalCount);

                queue.Do(new SingleByteEdit(0x15, 9));
                // A new edit after Undo discards the redo history.
                Assert.False(queue.CanRedo);
            }
            finally
            {
                ActionListener.Recipients.Remove(global);
            }
        }

        /// <summary>Implements its proxy interface explicitly, as HexEditUI does.</summary>
        class ProxyEditor : IHexEditor
        {
            /// <summary>
            /// Stays -1 until GotoOffset arrives through the proxy.
            /// </summary>
            public int Offset = -1;
            void IHexEditor.GotoOffset(int offset) { Offset = offset; }
            void IHexEditor.SetSelection(int offset, int length) { }
        }

        [Fact]
        public void ProxyCallsExplicitInterfaceMethodAndEqualsANewProxyOfTheSameEditor()
        {
            var editor = new ProxyEditor();
            // typeof(IHexEditor).Name is "IHexEditor", the same string given to the second proxy
            // below.
            var proxy = new PluginProxy(editor, typeof(IHexEditor).Name);
            proxy.InvokeMethod("GotoOffset", 0x123);
            Assert.Equal(0x123, editor.Offset);

            var again = new PluginProxy(editor, "IHexEditor");
            Assert.Equal(proxy.GetHashCode(), again.GetHashCode());
            // Equality depends on the wrapped editor instance, not only on the interface name.
            Assert.NotEqual(proxy, new PluginProxy(new ProxyEditor(), "IHexEditor"));

            // DocumentHost refuses the same proxy from a second editor only when the new proxy equals the first.
            var document = new DocumentHost(null, null);
            document.AddProxy(new EditorHost(), proxy);
            Assert.Throws<InvalidOperationException>(() => document.AddProxy(new EditorHost(), again));
        }
    }
}
