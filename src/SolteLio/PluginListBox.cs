/*
 * Shows plugin assemblies as owner-drawn rows, each painted by a stack of display items:
 * background, outline, icon, title, author and version. One shared Remove button is moved onto the
 * selected row whenever the selection, size or mouse state changes. It is hidden when nothing is
 * selected or the selected plugin is built in. Clicking it raises RemoveButtonClicked with this
 * list box as sender, and removing the plugin is left to whoever handles that event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SolteLio
{
	class PluginListBox : ListboxPlus
	{
		/// <summary>
		/// Items is redeclared only to hide it from designer serialization; the getter returns the
		/// base collection unchanged.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public ListBox.ObjectCollection Items
		{
			get
			{
				return base.Items;
			}
		}

		bool ShouldSerializeItems { get { return false; } }

		#region Events

		public event EventHandler RemoveButtonClicked;

		#endregion

		#region Dependents

		Button RemoveButton = new Button();
		/// <summary>
		/// Kept in a field so OnSizeChanged can move this element to the right edge.
		/// </summary>
		PluginListVersion versionText = new PluginListVersion();

		#endregion

		public PluginListBox()
		{
			this.DisplayItems.Add(new PluginListBackground());
			this.DisplayItems.Add(new PluginListOutline());
			this.DisplayItems.Add(new PluginListIcon());
			this.DisplayItems.Add(new PluginListTitle());
			this.DisplayItems.Add(new PluginListAuthor());
			this.DisplayItems.Add(versionText);

			// The button starts hidden; PlaceSelectedItemButton decides when it appears.
			this.RemoveButton.Visible = false;
			this.RemoveButton.Text = "Remove";
			this.RemoveButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.Controls.Add(this.RemoveButton);

			this.RemoveButton.Click += RemoveButton_Click;
			this.RemoveButton.UseVisualStyleBackColor = true;
		}

		/// <summary>
		/// Wraps the assembly in a PluginListboxItem, which also builds its 32x32 icon, and appends
		/// it as a new row.
		/// </summary>
		public void AddPlugin(PluginAssembly module)
		{
			PluginListboxItem p = new PluginListboxItem(module);
			p.Title = module.Name;

			this.Items.Add(p);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Width - 4 puts the version anchor 4 pixels in from the right edge, and the element's
			// Far alignment makes the text end there.
			versionText.Location = new Point(ClientRectangle.Width - 4, 2);

			this.PlaceSelectedItemButton();
		}

		void RemoveButton_Click(object sender, EventArgs e)
		{
			Extension_EventHandler.Raise(RemoveButtonClicked, this);
		}

		/// <summary>
		/// Raises the Selected Item Changed event.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			this.PlaceSelectedItemButton();
		}

		/// <summary>
		/// Puts the button 4 pixels inside the bottom-right corner of the selected row. For
		/// example, a row with Right 300 and Bottom 60 and a 75x23 button gives (300 - 75 - 4, 60 -
		/// 23 - 4) = (221, 33). Location and visibility are written only when they differ, because
		/// this runs on every mouse move.
		/// </summary>
		void PlaceSelectedItemButton()
		{
			// The cast expects every row to be a PluginListboxItem, as AddPlugin creates them.
			if (this.SelectedIndex < 0 || ((PluginListboxItem)base.Items[this.SelectedIndex]).Assembly.IsBuiltIn)
			{
				this.RemoveButton.Visible = false;
				return;
			}

			Rectangle itemRect = base.GetItemRectangle(this.SelectedIndex);
			Point btnLocation = new Point(
				itemRect.Right - this.RemoveButton.Width - 4,
				itemRect.Bottom - this.RemoveButton.Height - 4);

			if (btnLocation != this.RemoveButton.Location || !this.RemoveButton.Visible)
			{
				this.RemoveButton.Location = btnLocation;
				this.RemoveButton.Visible = true;
			}
		}

		/// <summary>
		/// The button is repositioned on mouse down and mouse move too, so it follows the row if
		/// its rectangle has moved.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.PlaceSelectedItemButton();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.PlaceSelectedItemButton();
		}
	}
}
