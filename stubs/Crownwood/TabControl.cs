// Stand-in for the Crownwood Magic library's TabControl, which can't be had here; only the members SuiteNES uses
// (RomEditForm, its designer file and PluginTabPage).
using System;
using System.Windows.Forms;
using Crownwood.Magic.Collections;

namespace Crownwood.Magic.Controls
{
    public class TabControl : UserControl
    {
        public enum VisualAppearance
        {
            MultiDocument = 0,
            MultiForm = 1,
            MultiBox = 2
        }

        public enum HideTabsModes
        {
            ShowAlways,
            HideAlways,
            HideUsingLogic,
            HideWithoutMouse
        }

        public delegate void DoubleClickTabHandler(TabControl sender, TabPage page);

        public event EventHandler SelectionChanged;
        public event EventHandler ClosePressed;
        public event DoubleClickTabHandler TabMiddleClicked;

        public TabControl()
        {
            TabPages = new TabPageCollection();
        }

        public VisualAppearance Appearance { get; set; }

        public HideTabsModes HideTabsMode { get; set; }

        public bool IDEPixelBorder { get; set; }

        public bool ShowClose { get; set; }

        public TabPageCollection TabPages { get; }

        public int SelectedIndex
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
            set { throw new NotImplementedException("placeholder, issue D"); }
        }

        public TabPage SelectedTab
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
            set { throw new NotImplementedException("placeholder, issue D"); }
        }
    }

    /// <summary>
    /// One page of a TabControl; Title is the caption shown on its tab.
    /// </summary>
    public class TabPage : Panel
    {
        public string Title { get; set; }
    }
}
