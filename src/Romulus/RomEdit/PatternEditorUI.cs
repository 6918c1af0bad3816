namespace Romulus.RomEdit
{
    /// <summary>The built-in pattern editor component, created by the host when it loads built-in plugins.</summary>
    public class PatternEditorUI
    {
    }
}
