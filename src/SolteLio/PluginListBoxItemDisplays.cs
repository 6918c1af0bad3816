/*
 * Supplies the pieces that paint a plugin list row. The icon is drawn at (7, 9), in full colour
 * only when the row is selected. The assembly name is drawn in 18-point type, with the author
 * below it and the version right-aligned. Each text piece reads its string from the row's
 * PluginListboxItem.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SolteLio
{
	class PluginListIcon : ListboxPlusDisplayItem
	{
		public override void Draw(object item, Graphics graphics, Rectangle itemBounds, DrawItemState drawItemState)
		{
			var img = this.GetImage(item);
			// The target is offset (7, 9) into the item; the source is the full image area.
			Rectangle source = new Rectangle(0, 0, img.Width, img.Height);
			Rectangle target = new Rectangle(7 + itemBounds.X, 9 + itemBounds.Y, img.Width, img.Height);

			if ((drawItemState & DrawItemState.Selected) == DrawItemState.Selected)
			{
				graphics.DrawImage(
							img,
							target,
							source,
							GraphicsUnit.Pixel);
			} else
			{
				// Unselected rows get a disabled-style rendering of the icon at the same point.
				ControlPaint.DrawImageDisabled(
					graphics,
					img,
					target.X,
					target.Y,
					Color.White);
			}
		}

		Image GetImage(object item)
		{
			var listboxPluginItem = item as PluginListboxItem;
			if (listboxPluginItem == null)
				return null;

			return listboxPluginItem.Icon;
		}
	}

	class PluginListTitle : ListBoxPlusText
	{
		public PluginListTitle()
		{
			this.Location = new Point(44, 2);
			this.Font = new Font("Trebuchet MS", 18);
		}

		protected override string GetText(object item)
		{
			return ((PluginListboxItem)item).Assembly.Name;
		}
	}

	class PluginListVersion : ListBoxPlusText
	{
		public PluginListVersion()
		{
			// This X of 44 is overwritten by PluginListBox.OnSizeChanged, which moves the element
			// to the right edge; Far alignment then ends the text at that point.
			this.Location = new Point(44, 2);
			this.Font = new Font("Trebuchet MS", 12);
			this.Alignment = StringAlignment.Far;
		}

		protected override string GetText(object item)
		{
			return ((PluginListboxItem)item).Assembly.Version.ToString();
		}
	}

	class PluginListAuthor : ListBoxPlusText
	{
		public PluginListAuthor()
		{
			// y 21 puts the author line below the title, which starts at y 2.
			this.Location = new Point(46, 21);
			this.Font = new Font("Trebuchet MS", 12);
		}

		protected override string GetText(object item)
		{
			return ((PluginListboxItem)item).Assembly.Author;
		}
	}
}
