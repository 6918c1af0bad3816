// Stand-in for the Crownwood Magic library's TabGroupBase and ResizeBar, which can't be had here. Only the
// vendored fragments (TabGroupBaseCollection, IResizeSource) name them.
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	public class TabGroupBase
	{
	}

	public class ResizeBar : Control
	{
	}
}
