/*
 * Lets other code move a hex view to an offset or select an offset-and-length range.
 */
namespace SolteLio
{
    public interface IHexEditor
    {
        void GotoOffset(int offset);
        void SetSelection(int offset, int length);
    }
}
