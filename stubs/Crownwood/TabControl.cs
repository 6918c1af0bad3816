// Stand-in for the Crownwood Magic library's TabControl, which can't be had here; only the members SuiteNES uses
// (RomEditForm, its designer file and PluginTabPage). A caption strip is painted along the top, with a close
// button at its right end when ShowClose is set; every page sits in the page area below it, and only the
// selected one is visible.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;

namespace Crownwood.Magic.Controls
{
	public class TabControl : UserControl
	{
		const int CaptionHeight = 22;
		const int CaptionPadding = 16;
		const int CloseWidth = 20;

		public enum VisualAppearance
		{
			MultiDocument = 0
		}

		public enum HideTabsModes
		{
			ShowAlways
		}

		public delegate void DoubleClickTabHandler(TabControl sender, TabPage page);

		public event EventHandler SelectionChanged;
		public event EventHandler ClosePressed;
		public event DoubleClickTabHandler TabMiddleClicked;

		readonly Panel pageArea = new Panel();
		int selectedIndex = -1;
		bool showClose;

		public TabControl()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			pageArea.Dock = DockStyle.Fill;
			Padding = new Padding(0, CaptionHeight, 0, 0);
			Controls.Add(pageArea);

			TabPages = new TabPageCollection();
			TabPages.Inserted += TabPages_Inserted;
			TabPages.Removed += TabPages_Removed;
		}

		public VisualAppearance Appearance { get; set; }

		public HideTabsModes HideTabsMode { get; set; }

		public bool IDEPixelBorder { get; set; }

		public bool ShowClose
		{
			get { return showClose; }
			set
			{
				showClose = value;
				Invalidate();
			}
		}

		public TabPageCollection TabPages { get; }

		/// <summary>The index of the selected page, or -1 when there are no pages. Out-of-range values are ignored.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value >= 0 && value < TabPages.Count && value != selectedIndex)
				{
					Select(value);
				}
			}
		}

		/// <summary>Null when there are no pages. Setting a page that is not in TabPages is ignored.</summary>
		public TabPage SelectedTab
		{
			get { return selectedIndex < 0 ? null : TabPages[selectedIndex]; }
			set { SelectedIndex = ((IList)TabPages).IndexOf(value); }
		}

		void Select(int index)
		{
			if (selectedIndex >= 0)
			{
				TabPages[selectedIndex].Visible = false;
			}
			selectedIndex = index;
			if (index >= 0)
			{
				TabPages[index].Visible = true;
			}
			Invalidate();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		void TabPages_Inserted(int index, object value)
		{
			var page = (TabPage)value;
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			pageArea.Controls.Add(page);
			if (selectedIndex < 0)
			{
				Select(index);
			}
			else
			{
				if (index <= selectedIndex)
				{
					selectedIndex++;
				}
				Invalidate();
			}
		}

		void TabPages_Removed(int index, object value)
		{
			pageArea.Controls.Remove((TabPage)value);
			if (index < selectedIndex)
			{
				selectedIndex--;
				Invalidate();
			}
			else if (index == selectedIndex)
			{
				// The page that took the removed one's place is selected, or the new last page.
				selectedIndex = -1;
				Select(Math.Min(index, TabPages.Count - 1));
			}
			else
			{
				Invalidate();
			}
		}

		Rectangle CloseBounds
		{
			get { return new Rectangle(Width - CloseWidth, 0, CloseWidth, CaptionHeight); }
		}

		Rectangle GetCaptionBounds(int index)
		{
			int left = 0;
			for (int i = 0; ; i++)
			{
				int width = TextRenderer.MeasureText(TabPages[i].Title ?? "", Font).Width + CaptionPadding;
				if (i == index)
				{
					return new Rectangle(left, 0, width, CaptionHeight);
				}
				left += width;
			}
		}

		int GetCaptionAt(Point location)
		{
			for (int i = 0; i < TabPages.Count; i++)
			{
				if (GetCaptionBounds(i).Contains(location))
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
			g.DrawLine(SystemPens.ControlDark, 0, CaptionHeight - 1, Width, CaptionHeight - 1);
			for (int i = 0; i < TabPages.Count; i++)
			{
				var bounds = GetCaptionBounds(i);
				if (i == selectedIndex)
				{
					g.FillRectangle(SystemBrushes.Window, bounds.X, bounds.Y + 2, bounds.Width, bounds.Height - 2);
					g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y + 2, bounds.Width - 1, bounds.Height - 3);
				}
				TextRenderer.DrawText(g, TabPages[i].Title ?? "", Font, bounds, ForeColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
			if (ShowClose)
			{
				var close = CloseBounds;
				close.Inflate(-6, -6);
				using (var pen = new Pen(ForeColor, 2))
				{
					g.DrawLine(pen, close.Left, close.Top, close.Right, close.Bottom);
					g.DrawLine(pen, close.Left, close.Bottom, close.Right, close.Top);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int index = GetCaptionAt(e.Location);
			if (e.Button == MouseButtons.Left && index >= 0)
			{
				SelectedIndex = index;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && ShowClose && CloseBounds.Contains(e.Location))
			{
				ClosePressed?.Invoke(this, EventArgs.Empty);
				return;
			}
			int index = GetCaptionAt(e.Location);
			if (e.Button == MouseButtons.Middle && index >= 0)
			{
				TabMiddleClicked?.Invoke(this, TabPages[index]);
			}
		}
	}

	/// <summary>
	/// One page of a TabControl; Title is the caption shown on its tab.
	/// </summary>
	public class TabPage : Panel
	{
		string title;

		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				// The control that owns the page area repaints its captions.
				Parent?.Parent?.Invalidate();
			}
		}
	}
}
