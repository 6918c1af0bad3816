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
            throw new NotImplementedException("placeholder, issue E");
        }
    }
}
