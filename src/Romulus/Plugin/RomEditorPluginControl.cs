using System;
using System.Windows.Forms;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>Base class for ROM editor controls; the interface members call the protected On* methods.</summary>
    public class RomEditorPluginControl : UserControl, IRomEditorComponent, IPluginConfig
    {
        public IEditorHost Host { get; private set; }
        public Rom Rom { get; private set; }

        RomDocument document;

        /// <summary>Creates the editor's working copy.</summary>
        protected virtual Rom OnCreateRom()
        {
            return document.GetNewWorkingCopy();
        }

        /// <summary>Called when another editor's changes have been copied into Rom.</summary>
        protected virtual void OnRomChanged()
        {
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>Returns this control for a proxy interface it implements, else null.</summary>
        protected virtual object OnGetProxy(Type proxyType)
        {
            return proxyType.IsInstanceOfType(this) ? this : null;
        }

        protected virtual void OnCreateConfig()
        {
        }

        protected virtual void OnLoadConfig(LoadConfigEventArgs e)
        {
        }

        protected virtual void OnSaveConfig(SaveConfigEventArgs e)
        {
        }

        void IEditorComponent.SetHost(IEditorHost host)
        {
            Host = host;
        }

        void IEditorComponent.Initialize()
        {
            OnInitialize();
        }

        object IEditorComponent.GetProxy(Type proxyType)
        {
            return OnGetProxy(proxyType);
        }

        void IRomEditorComponent.LoadRomFrom(RomDocument romDoc)
        {
            document = romDoc;
            Rom = OnCreateRom();
        }

        void IRomEditorComponent.CommitChanges()
        {
            // Edits go straight into Rom.data; the host commits the working copy to the document.
        }

        void IRomEditorComponent.BeforeExternalUpdate()
        {
            // The working copy's array is updated in place, so there is nothing to release.
        }

        void IRomEditorComponent.NotifyExternalChanges()
        {
            OnRomChanged();
        }

        void IPluginConfig.CreateConfig()
        {
            OnCreateConfig();
        }

        void IPluginConfig.LoadConfig(byte[] config)
        {
            OnLoadConfig(new LoadConfigEventArgs(config));
        }

        byte[] IPluginConfig.SaveConfig()
        {
            SaveConfigEventArgs e = new SaveConfigEventArgs();
            OnSaveConfig(e);
            return e.Data;
        }
    }
}
