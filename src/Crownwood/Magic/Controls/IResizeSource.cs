using System.Drawing;

using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Win32;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// Denotes a class that needs to control the resizing areas between it and the other IResizeSource instances.
	/// </summary>
	public interface IResizeSource
	{
		/// <summary>
		/// Can a resize operation start from this bar.
		/// </summary>
		/// <param name="bar">Bar object that is trying to be resized.</param>
		/// <returns>true if resize allowed; otherwise false.</returns>
		bool CanResize(ResizeBar bar);

		/// <summary>
		/// Called by a ResizeBar when a start resize operation happens.
		/// </summary>
		/// <param name="bar">Bar object that is being resized.</param>
		/// <param name="screenBoundary">Screen boundary allowed.</param>
		/// <returns>true if operation allowed; otherwise false.</returns>
		bool StartResizeOperation(ResizeBar bar, ref Rectangle screenBoundary);
		
		/// <summary>
		/// Called by a ResizeBar when a end resize operation happens.
		/// </summary>
		/// <param name="bar">Bar object that is being resized.</param>
		/// <param name="delta">Delta offset in the correct vector of the resize.</param>
		void EndResizeOperation(ResizeBar bar, int delta);

		/// <summary>
		/// Gets the ResizeBar color to use when painting non-visual resize bars.
		/// </summary>
		Color ResizeBarColor{get;}

		/// <summary>
		/// Gets the ResizeBar vector to use when creating non-visual resize bars.
		/// </summary>
		int ResizeBarVector{get;}

		/// <summary>
		/// Gets the visual style being used.
		/// </summary>
		VisualStyle Style {get;}
		
		/// <summary>
		/// Gets the background color to use for control.
		/// </summary>
		Color BackgroundColor {get;}
	}
}
