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

        /// <summary>Creates the editor's working copy.</summary>
        protected virtual Rom OnCreateRom()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void OnRomChanged()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void OnInitialize()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual object OnGetProxy(Type proxyType)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void OnCreateConfig()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void OnLoadConfig(LoadConfigEventArgs e)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        protected virtual void OnSaveConfig(SaveConfigEventArgs e)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IEditorComponent.SetHost(IEditorHost host)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IEditorComponent.Initialize()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        object IEditorComponent.GetProxy(Type proxyType)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IRomEditorComponent.LoadRomFrom(RomDocument romDoc)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IRomEditorComponent.CommitChanges()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IRomEditorComponent.BeforeExternalUpdate()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IRomEditorComponent.NotifyExternalChanges()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IPluginConfig.CreateConfig()
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        void IPluginConfig.LoadConfig(byte[] config)
        {
            throw new NotImplementedException("placeholder, issue C");
        }

        byte[] IPluginConfig.SaveConfig()
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }
}
