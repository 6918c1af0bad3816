/*
 * Holds one plugin assembly for the plugin list, together with a 32x32 icon that the item owns and
 * releases in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace SolteLio
{
	class PluginListboxItem : IDisposable
	{
		public Image Icon { get; private set; }
		public String Title { get; set; }
		public PluginAssembly Assembly { get; private set; }

		public PluginListboxItem(PluginAssembly assembly)
		{
			this.Assembly = assembly;

			// Without an assembly icon, a blank 32x32 ARGB bitmap is used, and the colour of its
			// corner pixel is made transparent.
			if (assembly.AssemblyIcon == null)
			{
				this.Icon = new Bitmap(32, 32, PixelFormat.Format32bppArgb);
				((Bitmap)this.Icon).MakeTransparent(((Bitmap)this.Icon).GetPixel(0, 0));
			}
			else
			{
				// A supplied icon is scaled into a new 32x32 bitmap, so disposing the item never
				// disposes the assembly's image.
				this.Icon = new Bitmap(assembly.AssemblyIcon, new Size(32, 32));
			}
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			this.Dispose(true);
		}

		void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Icon.Dispose();
			}
		}

		~PluginListboxItem()
		{
			this.Dispose(false);
		}
	}
}
