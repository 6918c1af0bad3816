/*
 * Holds one palette bookmark: a ROM offset and the display name shown for it.
 */
namespace SolteLio
{
    class PaletteFavorite
    {
        public int offset;
        public string name;

        public PaletteFavorite(int offset, string name)
        {
            this.offset = offset;
            this.name = name;
        }
    }
}
