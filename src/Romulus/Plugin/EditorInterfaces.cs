using System;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>An editor control hosted by the application.</summary>
    public interface IEditorComponent
    {
        void SetHost(IEditorHost host);
        void Initialize();
        /// <summary>Returns the object that implements proxyType, or null.</summary>
        object GetProxy(Type proxyType);
    }

    /// <summary>An editor that works on its own working copy of a ROM document.</summary>
    public interface IRomEditorComponent : IEditorComponent
    {
        /// <summary>The working copy; may be null.</summary>
        Rom Rom { get; }
        void LoadRomFrom(RomDocument romDoc);
        void CommitChanges();
        void BeforeExternalUpdate();
        void NotifyExternalChanges();
    }

    public interface IFileEditorComponent
    {
        void LoadFile(string filename_absolute);
        void FilenameChanged(string newFilename_absolute);
        void Save();
    }

    /// <summary>An editor whose settings are stored in the project file.</summary>
    public interface IPluginConfig
    {
        void CreateConfig();
        void LoadConfig(byte[] config);
        byte[] SaveConfig();
    }

    public interface IPluginClipboardEvents
    {
        void OnCut();
        void OnCopy();
        void OnPaste();
        void OnClipboardChanged();
    }

    /// <summary>An editor with its own undo history.</summary>
    public interface IPluginCustomUndo
    {
        bool CanUndo { get; }
        bool CanRedo { get; }
        void Undo();
        void Redo();
        event EventHandler UndoRedoChanged;
    }

    /// <summary>An old-style plugin that hands out an editor control.</summary>
    public interface IEditorPlugin
    {
        System.Windows.Forms.Control GetInterface();
    }

    public interface IDataTypeConverter
    {
    }
}
