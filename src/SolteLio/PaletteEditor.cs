/*
 * Hosts a palette editor plugin with a PaletteDisplay on the left and a bookmark list filling the
 * rest. A dispatcher registered in the constructor passes SetValue actions on, and these repaint
 * both views. The configuration comes from OnCreateConfig or OnLoadConfig, OnInitialize restores
 * the bookmarks and view offset from it, and OnSaveConfig writes them back. Right-clicking a
 * display cell records its offset for the display menu, whose commands bookmark it or pass it to
 * the pattern or hex editor through the host. The bookmark menu renames or removes the selected
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Romulus.Nes;
using Romulus.Plugin;
using Romulus;
using Romulus.Reflect;
using SolteLio.PalEdit;

namespace SolteLio
{
    [EditorProxy(typeof(IPaletteEditor))]
    [EditorPlugin("Palette Editor", MultiInstance = false)]
    internal class PaletteEditor : RomEditorPluginControl, IPaletteEditor
    {
        #region Actions

        /// <summary>
        /// Forwards every action it receives to the editor. The null check covers a dispatcher that
        /// has no owner.
        /// </summary>
        class PaletteEditorDispatch : ActionDispatcher<PaletteEditorAction>
        {
            PaletteEditor owner;
            internal PaletteEditorDispatch(PaletteEditor owner)
            {
                this.owner = owner;
            }


            protected override void OnActionOccurred(ActionEventArgs<PaletteEditorAction> action)
            {
                if (owner != null)
                {
                    owner.NotifyAction(action);
                }
            }
        }
        /// <summary>
        /// Added to ActionListener.Recipients in the constructor. Holding it here keeps the
        /// registered instance reachable from the editor.
        /// </summary>
        private PaletteEditorDispatch ActionEvents;

        /// <summary>
        /// Only SetValue actions matter here: the changed byte's colour cell and the bookmarks
        /// that show it are redrawn, so both track edits made elsewhere.
        /// </summary>
        internal void NotifyAction(ActionEventArgs<PaletteEditorAction> action)
        {
            PaletteEditorAction.SetValue setValueAction = action.GetAction<PaletteEditorAction.SetValue>();
            // A null result means that the action was not a SetValue, so nothing is redrawn.
            if (setValueAction != null)
            {
                display.InvalidateOffset(setValueAction.Offset);
                favorites.UpdateOffset(setValueAction.Offset);
            }
        }

        #endregion

        /// <summary>
        /// Set by display_OffsetRightClicked before the menu opens. All three display menu commands
        /// read it, so it always holds the most recently right-clicked cell.
        /// </summary>
        int rightClickedOffset;

        public PaletteEditor()
        {
            InitializeComponent();
            Text = "Palette Editor";

            ActionEvents = new PaletteEditorDispatch(this);
            ActionListener.Recipients.Add(ActionEvents);
        }

        void display_OffsetRightClicked(object sender, EventArgs<int> args)
        {
            rightClickedOffset = args.Value;
            DisplayContextMenu.Show(display, display.PointToClient(MousePosition));
        }

        #region Configuration

        /// <summary>
        /// OnSaveConfig uses this without a null check, so OnCreateConfig or OnLoadConfig must have
        /// set it first.
        /// </summary>
        PaletteEditorConfig ConfigObject
        {
            get;
            set;
        }

        protected override void OnSaveConfig(SaveConfigEventArgs e)
        {
            // Cleared first so that the saved list replaces the loaded entries instead of being
            // appended to them.
            ConfigObject.Favorites.Clear();
            for (int i = 0; i < favorites.Items.Count; i++)
            {
                // favoriteEntry is assigned field by field without being constructed, so it is a
                // struct. Each iteration fills a fresh value before Add stores it.
                PaletteEditorConfig.favoriteEntry favorite;
                favorite.name = favorites.Items[i].name;
                favorite.offset = favorites.Items[i].offset;
                ConfigObject.Favorites.Add(favorite);
            }

            ConfigObject.viewOffset = display.ViewOffset;

            e.SerializeBinary(ConfigObject);
            base.OnSaveConfig(e);
        }

        protected override void OnCreateConfig()
        {
            ConfigObject = new PaletteEditorConfig();
        }

        protected override void OnLoadConfig(LoadConfigEventArgs args)
        {
            // A null result or an object of another type falls back to an empty configuration, so
            // later code always has an object.
            ConfigObject = args.DeserializeBinary() as PaletteEditorConfig;
            if (ConfigObject == null)
            {
                ConfigObject = new PaletteEditorConfig();
            }
            base.OnLoadConfig(args);
        }

        #endregion

        internal void GoToOffset(int offset, bool ensureVisible)
        {
            display.SelectOffset(offset, ensureVisible);
        }

        /// <summary>
        /// Plugin-facing overload that unwraps the pHRom value and always scrolls the offset into
        /// view.
        /// </summary>
        public void GoToOffset(pHRom offset)
        {
            GoToOffset(offset.Offset, true);
        }

        public void AddFavorite(pHRom offset, string name)
        {
            favorites.Items.Add(new PaletteFavorite(offset.Offset, name));
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            display.Width = display.GetPreferredSize(display.Size).Width;
            display.SetScrollRange();

            // Bookmarks are rebuilt in their saved order before the saved view offset is applied.
            // Nothing is restored when no configuration exists.
            if (ConfigObject != null)
            {
                if (ConfigObject.Favorites != null)
                {
                    for (int i = 0; i < ConfigObject.Favorites.Count; i++)
                    {
                        PaletteEditorConfig.favoriteEntry entry = ConfigObject.Favorites[i]; PaletteFavorite fav = new PaletteFavorite(entry.offset, entry.name);
                        favorites.Items.Add(fav);
                    }
                }
                display.ViewOffset = ConfigObject.viewOffset;
            }
        }

        private void btnAddToFavorites_Click(object sender, EventArgs e)
        {
            // The suggested name is the offset in lowercase hex followed by ": ", so offset 0x3f10
            // gives "3f10: ". Cancelling the dialog adds no bookmark.
            string s = rightClickedOffset.ToString("x") + ": ";
            if (GetTextForm.GetText(out s, "Enter A Name", s, this) == DialogResult.OK)
            {
                favorites.Items.Add(new PaletteFavorite(rightClickedOffset, s));
            }
        }

        private void btnUseInPatternEditor_Click(object sender, EventArgs e)
        {
            // When the host returns no pattern editor, the command does nothing.
            PluginProxy pattern = Host.GetEditor("IPatternEditor", InstanceOptions.OnlyUseExistingInstance | InstanceOptions.TopLevelContainer);
            if (pattern != null)
            {
                Host.GiveFocus(pattern);
                // Focus is given before the offset is sent as a pHRom to the method named
                // "LoadPaletteFrom".
                pattern.InvokeMethod("LoadPaletteFrom", (pHRom)rightClickedOffset);
            }
        }

        private void btnEditHex_Click(object sender, EventArgs e)
        {
            PluginProxy hex = Host.GetEditor("IHexEditor", InstanceOptions.TopLevelContainer);
            if (hex != null)
            {
                // Unlike the pattern editor call, this passes the plain int offset and invokes the
                // method before giving focus.
                hex.InvokeMethod("GotoOffset", rightClickedOffset);
                Host.GiveFocus(hex);
            }
        }

        private void favorites_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-clicking selects the row under the cursor so the menu acts on it. Clicking
                // empty space gives -1, which clears the selection, and MouseUp then shows no
                // menu.
                favorites.SelectedIndex = favorites.IndexFromPoint(e.Location);
            }
        }

        private void favorites_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && favorites.SelectedIndex >= 0)
            {
                BookmarkContextMenu.Show(favorites, e.Location);
            }
        }

        private void favorites_KeyUp(object sender, KeyEventArgs e)
        {
            // The Apps key opens the bookmark menu just below the selected row, matching what a
            // right-click does.
            if (e.KeyCode == Keys.Apps && favorites.SelectedIndex >= 0)
            {
                Rectangle r = favorites.GetItemRectangle(favorites.SelectedIndex);
                Point p = new Point(r.Left, r.Bottom);
                BookmarkContextMenu.Show(favorites, p);
            }
        }

        private void mnuRenameBookmark_Click(object sender, EventArgs e)
        {
            int idx = favorites.SelectedIndex;
            if (idx >= 0)
            {
                PaletteFavorite fav = favorites.Items[idx];
                String name;
                if (GetTextForm.GetText(out name, "Rename", fav.name, favorites) == DialogResult.OK)
                {
                    fav.name = name;
                    // The same object, now carrying the new name, is stored back into its slot,
                    // and its rectangle is invalidated so the row redraws at once.
                    favorites.Items[idx] = fav;
                    favorites.Invalidate(favorites.GetItemRectangle(idx));
                }
            }
        }

        private void mnuRemoveBookmark_Click(object sender, EventArgs e)
        {
            int idx = favorites.SelectedIndex;
            if (idx >= 0)
            {
                favorites.Items.RemoveAt(idx);
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private PaletteDisplay display;
        private PaletteFavoriteListBox favorites;
        private ContextMenuStrip DisplayContextMenu;
        private ToolStripMenuItem btnAddToFavorites;
        private ToolStripMenuItem btnUseInPatternEditor;
        private ToolStripMenuItem btnEditHex;
        private ContextMenuStrip BookmarkContextMenu;
        private ToolStripMenuItem mnuRenameBookmark;
        private ToolStripMenuItem mnuRemoveBookmark;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.favorites = new PaletteFavoriteListBox();
            this.display = new PaletteDisplay();
            this.DisplayContextMenu = new ContextMenuStrip(this.components);
            this.btnAddToFavorites = new ToolStripMenuItem();
            this.btnUseInPatternEditor = new ToolStripMenuItem();
            this.btnEditHex = new ToolStripMenuItem();
            this.BookmarkContextMenu = new ContextMenuStrip(this.components);
            this.mnuRenameBookmark = new ToolStripMenuItem();
            this.mnuRemoveBookmark = new ToolStripMenuItem();
            this.DisplayContextMenu.SuspendLayout();
            this.BookmarkContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // favorites
            // 
            this.favorites.Dock = DockStyle.Fill;
            this.favorites.DrawMode = DrawMode.OwnerDrawFixed;
            this.favorites.FormattingEnabled = true;
            this.favorites.IntegralHeight = false;
            this.favorites.ItemHeight = 20;
            this.favorites.Location = new Point(120, 0);
            this.favorites.Name = "favorites";
            this.favorites.Size = new Size(189, 150);
            this.favorites.TabIndex = 1;
            this.favorites.MouseUp += new MouseEventHandler(this.favorites_MouseUp);
            this.favorites.MouseDown += new MouseEventHandler(this.favorites_MouseDown);
            this.favorites.KeyUp += new KeyEventHandler(this.favorites_KeyUp);
            // 
            // display
            // 
            this.display.Dock = DockStyle.Left;
            this.display.Font = new Font("Courier New", 8.25F);
            this.display.Location = new Point(0, 0);
            this.display.Name = "display";
            this.display.SelectedOffset = 0;
            this.display.Size = new Size(120, 150);
            this.display.TabIndex = 0;
            this.display.Text = "paletteDisplay1";
            this.display.ViewOffset = 0;
            this.display.OffsetRightClicked += new EventType<int>(this.display_OffsetRightClicked);
            // 
            // DisplayContextMenu
            // 
            this.DisplayContextMenu.Items.AddRange(new ToolStripItem[] {
                this.btnAddToFavorites,
                this.btnUseInPatternEditor,
                this.btnEditHex});
            this.DisplayContextMenu.Name = "contextMenuStrip1";
            this.DisplayContextMenu.Size = new Size(202, 70);
            // 
            // btnAddToFavorites
            // 
            this.btnAddToFavorites.Name = "btnAddToFavorites";
            this.btnAddToFavorites.Size = new Size(201, 22);
            this.btnAddToFavorites.Text = "Add Bookmark";
            this.btnAddToFavorites.Click += new EventHandler(this.btnAddToFavorites_Click);
            // 
            // btnUseInPatternEditor
            // 
            this.btnUseInPatternEditor.Name = "btnUseInPatternEditor";
            this.btnUseInPatternEditor.Size = new Size(201, 22);
            this.btnUseInPatternEditor.Text = "Use In Pattern Editor ->";
            this.btnUseInPatternEditor.Click += new EventHandler(this.btnUseInPatternEditor_Click);
            // 
            // btnEditHex
            // 
            this.btnEditHex.Name = "btnEditHex";
            this.btnEditHex.Size = new Size(201, 22);
            this.btnEditHex.Text = "Edit Hex ->";
            this.btnEditHex.Click += new EventHandler(this.btnEditHex_Click);
            // 
            // BookmarkContextMenu
            // 
            this.BookmarkContextMenu.Items.AddRange(new ToolStripItem[] {
                this.mnuRenameBookmark,
                this.mnuRemoveBookmark});
            this.BookmarkContextMenu.Name = "BookmarkContextMenu";
            this.BookmarkContextMenu.Size = new Size(153, 70);
            // 
            // mnuRenameBookmark
            // 
            this.mnuRenameBookmark.Name = "mnuRenameBookmark";
            this.mnuRenameBookmark.Size = new Size(152, 22);
            this.mnuRenameBookmark.Text = "Rename";
            this.mnuRenameBookmark.Click += new EventHandler(this.mnuRenameBookmark_Click);
            // 
            // mnuRemoveBookmark
            // 
            this.mnuRemoveBookmark.Name = "mnuRemoveBookmark";
            this.mnuRemoveBookmark.Size = new Size(152, 22);
            this.mnuRemoveBookmark.Text = "Remove";
            this.mnuRemoveBookmark.Click += new EventHandler(this.mnuRemoveBookmark_Click);
            // 
            // PaletteEditor
            // 
            this.Controls.Add(this.favorites);
            this.Controls.Add(this.display);
            this.Name = "PaletteEditor";
            this.Size = new Size(309, 150);
            this.DisplayContextMenu.ResumeLayout(false);
            this.BookmarkContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
