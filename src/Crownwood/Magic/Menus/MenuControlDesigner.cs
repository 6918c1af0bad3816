/*
 * Design-time support for MenuControl: it reports the control's menu commands as associated
 * components and turns off the designer's grid.
 */
using System.Collections;
using System.Windows.Forms.Design;

namespace Crownwood.Magic.Menus
{
  public class MenuControlDesigner : ParentControlDesigner
  {
    public override ICollection AssociatedComponents 
    {
      get
      {
        // The cast yields null when the designed control is some other type.
        MenuControl c = Control as MenuControl;
        if (c != null)
          return c.MenuCommands;
        else
          return base.AssociatedComponents;
      }
    }
    protected override bool DrawGrid
    {
      get { return false; }
    }
  }
}
