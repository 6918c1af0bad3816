// Stand-in for the Crownwood Magic library's menu types, which can't be had here. Only the vendored fragments
// (CommandHandler, MenuControlDesigner) name them; SuiteNES uses WinForms menus.
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Crownwood.Magic.Menus
{
	public class MenuCommand : Component
	{
	}

	public class MenuControl : Control
	{
		public ArrayList MenuCommands { get; } = new ArrayList();
	}
}
