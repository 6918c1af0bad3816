/*
 * Declares what an editor reaches through its host: the application UI (toolbars, menu, status
 * text and whether cut, copy and paste are enabled), the action queue, the clipboard, undo and
 * redo, and other editors looked up by interface name. InstanceOptions is a flags enum whose
 * values each take their own bit, so they combine with bitwise OR.
 */
using System.Windows.Forms;
using Romulus.Nes;
using Romulus.Reflect;

namespace Romulus.Plugin
{
    /// <summary>The host of an editor.</summary>
    public interface IEditorHost
    {
        IEditorHostUI UI { get; }
        BasicActionQueue Actions { get; }
        IPluginClipboard Clipboard { get; }
        PluginProxy GetEditor(string interfaceName, InstanceOptions instance);
        void GiveFocus(PluginProxy pluginProxy);
        bool CanUndo { get; }
        bool CanRedo { get; }
        void Undo();
        void Redo();
    }

    public interface IEditorHostUI
    {
        void AddToolbar(ToolStrip toolbar, bool global);
        void RemoveToolbar(ToolStrip toolbar);
        bool CanCopy { get; set; }
        bool CanCut { get; set; }
        bool CanPaste { get; set; }
        MenuStrip Menu { get; set; }
        void SetStatusText(string text);
    }

    /// <summary>The clipboard; Begin/EndWrite bracket a write that may hold several formats.</summary>
    public interface IPluginClipboard
    {
        void BeginWrite();
        void EndWrite();
        void SetText(string text);
        string GetText();
        bool HasText { get; }
        void SetBinary(byte[] data);
        byte[] GetBinary();
        bool HasBinary { get; }
        void SetPatterns(PatternData patterns);
        PatternData GetPatterns();
        bool HasPatterns { get; }
    }

    /// <summary>
    /// Each value is a power of two; for example, Focus | ForceCreate is 3.
    /// </summary>
    [System.Flags]
    public enum InstanceOptions
    {
        None = 0,
        Focus = 1,
        ForceCreate = 2,
        RequireSingleInstance = 4,
        OnlyUseExistingInstance = 8,
        TopLevelContainer = 16,
    }
}
