using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Resource names are full manifest names, looked up in the assembly that defines assemblyType.
	/// GetManifestResourceStream returns null when no resource has that name.
	/// </summary>
	public class ResourceHelper
	{
		public static Cursor LoadCursor(Type assemblyType, string cursorName)
		{
			// Get access to the correct assembly
			Assembly assem = Assembly.GetAssembly(assemblyType);

			// Extract a stream for the cursor section
			Stream cursorStream = assem.GetManifestResourceStream(cursorName);

			// Let .NET load the cursor directly from the stream
			return new Cursor(cursorStream);
		}

		public static Icon LoadIcon(Type assemblyType, string iconName)
		{
			// Get access to the correct assembly
			Assembly assem = Assembly.GetAssembly(assemblyType);

			// Extract a stream for the icon section
			using (Stream iconStream = assem.GetManifestResourceStream(iconName))
			{
				// Let .NET load the icon directly from the stream
				return new Icon(iconStream);
			}
		}

        /// <summary>
        /// The Icon(Icon, Size) constructor picks the image in the icon file closest to the
        /// requested size.
        /// </summary>
        public static Icon LoadIcon(Type assemblyType, string iconName, Size iconSize)
        {
            // Load the icon at full size
            using (Icon sourceIcon = LoadIcon(assemblyType, iconName))
            {
                // We need a new icon with the correct size, so create and return it
                return new Icon(sourceIcon, iconSize);
            }
        }

		public static Bitmap LoadBitmap(Type assemblyType, string imageName)
		{
			return LoadBitmap(assemblyType, imageName, false, new Point(0,0));
		}

		public static Bitmap LoadBitmap(Type assemblyType, string imageName, Point transparentPixel)
		{
			// The sampled pixel must lie inside the bitmap, or GetPixel throws.
			return LoadBitmap(assemblyType, imageName, true, transparentPixel);			
		}

		public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize)
		{
			return LoadBitmapStrip(assemblyType, imageName, imageSize, false, new Point(0,0));
		}

		public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, Point transparentPixel)
		{
			return LoadBitmapStrip(assemblyType, imageName, imageSize, true, transparentPixel);			
		}

		protected static Bitmap LoadBitmap(Type assemblyType, string imageName, bool makeTransparent, Point transparentPixel)
		{
			// Get access to the correct assembly
			Assembly assem = Assembly.GetAssembly(assemblyType);

			// Extract a stream for the bitmap section
			Stream bitmapStream = assem.GetManifestResourceStream(imageName);

			// Let .NET load the bitmap directly from the stream
			Bitmap bitmap = new Bitmap(bitmapStream);

			// MakeTransparent clears every pixel of the sampled colour, not only the sampled
			// pixel.
			if (makeTransparent)
			{
				// Find out actual transparent color from the supplied location
				Color transparentColor = bitmap.GetPixel(transparentPixel.X, transparentPixel.Y);

				// Make that color transparent in the image
				bitmap.MakeTransparent(transparentColor);
			}

			return bitmap;
		}

		/// <summary>
		/// AddStrip cuts the bitmap into ImageSize-wide pieces, so the size must be set first and
		/// the width must be a multiple of it. For example, a 64x16 strip at 16x16 gives four
		/// images.
		/// </summary>
		protected static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, bool makeTransparent, Point transparentPixel)
		{
			// Create a new image list
			ImageList imageList = new ImageList();

			// Initialise it with supplied image size
			imageList.ImageSize = imageSize;
	
			// Get access to the correct assembly
			Assembly assem = Assembly.GetAssembly(assemblyType);

			// Extract a stream for the bitmap section
			Stream bitmapStream = assem.GetManifestResourceStream(imageName);

			// Let .NET load the bitmap directly from the stream
			Bitmap bitmap = new Bitmap(bitmapStream);

			// Transparency is applied before AddStrip so the images added from the strip carry it.
			if (makeTransparent)
			{
				// Find out actual transparent color from the supplied location
				Color transparentColor = bitmap.GetPixel(transparentPixel.X, transparentPixel.Y); 

				// Make that color transparent in the image
				bitmap.MakeTransparent(transparentColor);
			}	

			imageList.Images.AddStrip(bitmap);
	
			return imageList;
		}
	}
}
