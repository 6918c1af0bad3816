/*
 * Lets other code move a palette view to a pHRom offset or add it as a named favorite.
 */
using Romulus.Nes;

namespace SolteLio
{
    public interface IPaletteEditor
    {
        void GoToOffset(pHRom offset);
        void AddFavorite(pHRom offset, string name);
    }
}
