/*
 * Serializable settings for the palette editor: a view offset and a list of named offsets kept as
 * favorites.
 */
using System;
using System.Collections.Generic;

namespace SolteLio.PalEdit {
  [Serializable]
  class PaletteEditorConfig {
    [Serializable]
    public struct favoriteEntry {
      public int offset;
      public string name;
    }

    public int viewOffset;
    public List<favoriteEntry> Favorites = new List<favoriteEntry>();
  }
}
