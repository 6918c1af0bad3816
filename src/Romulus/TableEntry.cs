namespace Romulus
{
    public enum TableEntryType
    {
        NormalMapping,
        MultiByteTerminator,
    }

    /// <summary>One entry of a table file: the bytes and the text they stand for.</summary>
    public struct TableEntry
    {
        public TableEntryType EntryType { get; set; }
        public byte[] Hex { get; set; }
        public string Text { get; set; }
    }
}
