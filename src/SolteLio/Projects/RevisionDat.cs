/*
 * Holds a field-by-field copy of a Revision's details in plain public fields, taken when the
 * constructor runs, so this serializable object can be written without the Revision itself.
 */
using System;

namespace SolteLio.Projects
{
    /// <summary>
    /// The serialized form of a revision's details.
    /// </summary>
    [Serializable]
    internal class RevisionDat
    {
        public string name;
        public string category;
        public RevisionVersion version;
        public DateTime date;
        public string notes;
        public int sizeInBytes;

        public RevisionDat(Revision r)
        {
            name = r.Name;
            category = r.Category;
            version = r.Version;
            date = r.Date;
            notes = r.Notes;
            sizeInBytes = r.SizeInBytes;
        }
    }
}
