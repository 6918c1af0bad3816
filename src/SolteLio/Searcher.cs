/*
 * Provides incremental search over a byte array for the hex editor. The nested Searcherer, which
 * HexEditUI uses, builds a hex term and a text term from the same typed characters. In both, '?'
 * is a one-byte wildcard and '*' is a break in a relative search. Searcherer searches with the
 * preferred term and falls back to the other one when the preferred term becomes invalid or finds
 * nothing. Each SearchTerm scans once around the buffer from a start offset, either for exact
 * bytes or, in relative mode, for bytes shifted by a common amount. The outer Searcher's own
 * instance members search the owner's rom data directly, keeping hex and text byte lists side by
 * side. Searcherer.BeginSearch must run before any input character or find-next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Romulus;

namespace SolteLio
{
    partial class HexEditUI
    {
        class Searcher
        {
            /// <summary>
            /// A pattern stored as shorts: 0 to 255 for literal bytes, plus the negative wildcard
            /// and reset markers, which never equal a data byte.
            /// </summary>
            abstract class SearchTerm
            {
                const short wildCard = -3;
                const short relativeReset = -4;
                protected const char WildCardChar = '?';
                protected const char RelativeResetChar = '*';

                List<short> searchBytes = new List<short>();

                public SearchTerm(bool relative)
                {
                    Relative = relative;
                }

                /// <summary>
                /// A reset takes a list slot but matches no data byte, so ByteLength, the reported
                /// match length, leaves resets out: "41 * 42" has three entries and a length of 2.
                /// </summary>
                public int RelativeResetCount { get; private set; }

                public int ByteLength { get { return searchBytes.Count - RelativeResetCount; } }

                public bool Relative { get; private set; }

                /// <summary>
                /// None means the character was taken but no element is complete yet, as after the
                /// first of two hex digits. SearchTermInvalid means the term can never match and is
                /// given up.
                /// </summary>
                public enum InputCharResult
                {
                    None = 0,
                    SearchTermChanged,
                    SearchTermInvalid
                }
                public abstract InputCharResult InputChar(char c);

                public abstract string SearchString { get; }

                /// <summary>
                /// Tests each offset from searchStart, wrapping at the end, until it reaches
                /// searchEnd, and returns the first matching offset or -1. The test comes before
                /// the comparison with searchEnd, so equal start and end cover every offset once.
                /// With 8 bytes and 5 for both, offsets 5,6,7,0,1,2,3,4 are tried.
                /// </summary>
                public int GetIndexOfSearch(byte[] data, int searchStart, int searchEnd)
                {
                    if (searchEnd < 0 || searchEnd >= data.Length)
                        throw new ArgumentException("searchEnd must be from 0 and data.Length - 1.", "searchEnd");
                    if (searchStart < 0 || searchStart >= data.Length)
                        throw new ArgumentException("searchStart must be from 0 and data.Length - 1.", "searchEnd");

                    int searchOffset = searchStart;
                    if (Relative)
                        do
                        {
                            if (CheckForMatchRelative(data, searchOffset))
                            {
                                return searchOffset;
                            }
                            searchOffset = (searchOffset + 1) % data.Length;
                        } while (searchOffset != searchEnd);
                    else
                        do
                        {
                            if (CheckForMatch(data, searchOffset))
                            {
                                return searchOffset;
                            }
                            searchOffset = (searchOffset + 1) % data.Length;
                        } while (searchOffset != searchEnd);
                    return -1;
                }

                /// <summary>
                /// Matches when every non-wildcard element equals its data byte plus one shared
                /// offset, added with wraparound at 256. A reset clears the offset so the next
                /// non-wildcard element sets a new one. A reset consumes no data byte.
                /// </summary>
                bool CheckForMatchRelative(byte[] data, int offset)
                {
                    int cursr = offset;
                    // The first non-wildcard element sets the offset between pattern and data,
                    // with byte wraparound. For example, pattern 41 and data 01 gives offset 0x40,
                    // so pattern 42 43 matches data 02 03.
                    int offs = -1;
                    for (int i = 0; i < searchBytes.Count; i++)
                    {
                        bool relReset = searchBytes[i] == relativeReset;
                        if (relReset)
                        {
                            offs = -1;
                            continue;
                        }
                        bool isWildCard = searchBytes[i] == wildCard;
                        if (offs == -1 && !isWildCard)
                        {
                            // The cast keeps the offset within 0 to 255, so once set it never
                            // equals the -1 sentinel. The element that sets it always matches its
                            // own byte.
                            offs = (byte)(searchBytes[i] - data[cursr]);
                        }
                        // While offs is still -1, because only wildcards have been seen, this test
                        // can fail, but wildcards ignore the result.
                        bool mismatch = (byte)(data[cursr] + offs) != (byte)searchBytes[i];
                        if (mismatch && !isWildCard)
                        {
                            return false;
                        }
                        cursr++;
                        // Only a pattern that goes on past the last byte of the data fails here.
                        if (cursr >= data.Length && i + 1 < searchBytes.Count)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                /// <summary>
                /// Exact match: each data byte is compared with the stored short, and a wildcard's
                /// negative value is skipped. A pattern that would run past the last data byte
                /// fails.
                /// </summary>
                bool CheckForMatch(byte[] data, int offset)
                {
                    int cursr = offset;
                    for (int i = 0; i < searchBytes.Count; i++)
                    {
                        bool isWildCard = searchBytes[i] == wildCard;
                        bool mismatch = data[cursr] != searchBytes[i];
                        if (mismatch && !isWildCard)
                        {
                            return false;
                        }
                        cursr++;
                        // Running out of data right after the last element still counts as a
                        // match.
                        if (cursr >= data.Length && i + 1 < searchBytes.Count)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                protected void AddSearchByte(byte value)
                {
                    searchBytes.Add(value);

                }

                protected void AddWildcard()
                {
                    searchBytes.Add(wildCard);
                }

                /// <summary>
                /// Resets are counted separately so that ByteLength can leave them out.
                /// </summary>
                protected void AddRelativeReset()
                {
                    RelativeResetCount++;
                    searchBytes.Add(relativeReset);
                }

                /// <summary>
                /// Once set, this flag stays set for the term. Searcherer gives up a term that
                /// reports invalid.
                /// </summary>
                public bool SearchTermInvalid { get; private set; }
                protected void MarkSearchTermInvalid()
                {
                    SearchTermInvalid = true;
                }
            }

            /// <summary>
            /// Builds bytes from pairs of hex digits. Its search string shows each complete byte as
            /// two lower-case digits and a space, a wildcard as "?? " and a reset as "* ".
            /// </summary>
            class HexSearchTerm : SearchTerm
            {
                int firstDigit;
                inputMode currentInputMode = inputMode.WaitingForFirstDigit;
                StringBuilder searchStringBuilder = new StringBuilder();

                enum inputMode
                {
                    WaitingForFirstDigit = 0,
                    WaitingForSecondDigit
                }

                public HexSearchTerm(bool relative)
                    : base(relative)
                {
                }

                /// <summary>
                /// '?' and '*' are only accepted in place of a first digit; after a first digit the
                /// next character must be a hex digit. Example: '4' returns None and waits, then
                /// 'f' adds 0x4F and returns SearchTermChanged. A character that GetHexVal maps to
                /// -1, in either position, marks the term invalid.
                /// </summary>
                public override InputCharResult InputChar(char c)
                {
                    switch (currentInputMode)
                    {
                        case inputMode.WaitingForFirstDigit:
                            if (c == WildCardChar)
                            {
                                AddWildcard();
                                searchStringBuilder.Append("?? ");
                                return InputCharResult.SearchTermChanged;
                            }
                            if (c == RelativeResetChar)
                            {
                                searchStringBuilder.Append("* ");
                                AddRelativeReset();
                                return InputCharResult.SearchTermChanged;
                            }
                            // firstDigit keeps this value until the second character arrives.
                            int hexVal = firstDigit = c.GetHexVal();
                            if (hexVal == -1)
                            {
                                MarkSearchTermInvalid();
                                return InputCharResult.SearchTermInvalid;
                            }
                            currentInputMode = HexSearchTerm.inputMode.WaitingForSecondDigit;
                            return InputCharResult.None;

                        case inputMode.WaitingForSecondDigit:
                            int value = c.GetHexVal();
                            if (value == -1)
                            {
                                MarkSearchTermInvalid();
                                return InputCharResult.SearchTermInvalid;
                            }
                            value = (firstDigit << 4) | value;
                            AddSearchByte((byte)value);
                            searchStringBuilder.Append(value.ToString("x2"));
                            searchStringBuilder.Append(' ');
                            currentInputMode = HexSearchTerm.inputMode.WaitingForFirstDigit;
                            return InputCharResult.SearchTermChanged;

                        default:
                            throw new Exception("Invalid state.");
                    }
                }

                public override string SearchString { get { return searchStringBuilder.ToString(); } }
            }

            /// <summary>
            /// Each character is one element. '?' and '*' act as wildcard and reset, so they cannot
            /// be searched for literally. Any other character is stored as the low 8 bits of its
            /// code, so a text term never becomes invalid.
            /// </summary>
            class TextSearchTerm : SearchTerm
            {
                StringBuilder searchStringBuilder = new StringBuilder();

                public TextSearchTerm(bool relative)
                    : base(relative)
                {
                }

                public override InputCharResult InputChar(char c)
                {
                    searchStringBuilder.Append(c);
                    if (c == WildCardChar)
                    {
                        AddWildcard();
                    }
                    else if (c == RelativeResetChar)
                    {

                        AddRelativeReset();
                    }
                    else
                    {
                        AddSearchByte((byte)c);
                    }
                    return InputCharResult.SearchTermChanged;
                }

                public override string SearchString { get { return searchStringBuilder.ToString(); } }
            }

            public enum SearchMode
            {
                None,
                Hex,
                Text,
            }

            /// <summary>
            /// The same marker values as SearchTerm's, used here in the Searcher's own byte lists.
            /// </summary>
            const short wildCard = -3;
            const short wildCardReset = -4;
            /// <summary>
            /// GetIndexOfMatch returns NoMatch when no offset matches and NoResult when the pattern
            /// is empty.
            /// </summary>
            const int NoMatch = -1;
            const int NoResult = -2;
            public SearchMode PreferredSearch { get; set; }
            public SearchMode MatchedSearch { get; private set; }

            /// <summary>
            /// A null list means that reading of the typed characters has been given up for the
            /// rest of the search. ValidTextSearch and ValidHexSearch test for it.
            /// </summary>
            List<short> searchTextBytes;
            List<short> searchHexBytes;
            List<char> searchString = new List<char>();
            bool relative;
            /// <summary>
            /// Number of hex digits typed since the last complete hex byte; it is 0 or 1 between
            /// calls.
            /// </summary>
            int hexCharCount = 0;
            HexEditUI owner;
            /// <summary>
            /// The last match, or the start if none yet. Each search begins here.
            /// </summary>
            int previousSearchOffset;
            /// <summary>
            /// The offset whose crossing during a scan marks the result as having wrapped.
            /// </summary>
            int initialSearchOffset;
            public int CurrentMatchOffset { get; private set; }
            public int CurrentMatchLength { get; private set; }
            /// <summary>
            /// Indexes into the byte lists where a '*' was typed. The element at such an index
            /// starts a new relative base.
            /// </summary>
            List<int> textRelativeResets = new List<int>();
            List<int> hexRelativeResets = new List<int>();
            bool ValidTextSearch
            {
                get
                {
                    return searchTextBytes != null;
                }
            }

            public bool MatchHasLooped { get; private set; }

            /// <summary>
            /// The owner is kept so every scan can read its current rom data.
            /// </summary>
            public Searcher(HexEditUI owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Starts a fresh search at offset, with both readings valid and empty.
            /// </summary>
            public void BeginSearch(int offset, bool relative)
            {
                initialSearchOffset = offset;
                previousSearchOffset = offset;
                searchHexBytes = new List<short>();
                searchTextBytes = new List<short>();
                textRelativeResets.Clear();
                hexRelativeResets.Clear();
                CurrentMatchOffset = NoMatch;
                searchString.Clear();
                hexCharCount = 0;
                this.relative = relative;
            }

            bool ValidHexSearch
            {
                get
                {
                    return searchHexBytes != null;
                }
            }

            void SetTextInvalid()
            {
                searchTextBytes = null;
            }

            void SetHexInvalid()
            {
                searchHexBytes = null;
            }

            /// <summary>
            /// Each character goes to the text and hex lists while they are valid. '*' only records
            /// a reset position in each list and returns NoResult without searching. A '?' in the
            /// middle of a hex pair gives up the hex reading. When hex is preferred and only the
            /// first digit of a pair has been typed, no search runs. Otherwise the search restarts
            /// at the last match, so a longer pattern can keep matching where it already is.
            /// </summary>
            public searchResult AddChar_AdvanceSearch(char c)
            {
                searchString.Add(c);

                bool invalidateBothSearches = false;

                bool wildcard = c == '?';
                if (c == '*')
                {
                    if (ValidTextSearch)
                    {
                        textRelativeResets.Add(searchTextBytes.Count);
                    }
                    if (ValidHexSearch)
                    {
                        hexRelativeResets.Add(searchHexBytes.Count);
                    }
                    return searchResult.NoResult;
                }

                if (ValidTextSearch)
                {
                    if (wildcard)
                    {
                        AppendTextWildcard();
                    }
                    else
                    {
                        AppendNextTextChar(c);
                    }
                }

                if (ValidHexSearch)
                {
                    if (wildcard)
                    {
                        if (hexCharCount != 0)
                        {
                            SetHexInvalid();
                        }
                        else
                        {
                            AppendHexWildcard();
                        }
                    }
                    else
                    {
                        hexCharCount++;
                        if (hexCharCount == 2)
                        {
                            AppendNextHexChar();
                            hexCharCount = 0;
                        }
                        else if (hexCharCount == 1 && PreferredSearch == SearchMode.Hex && ValidHexSearch)
                        {
                            invalidateBothSearches = true;
                        }
                    }
                }
                if (invalidateBothSearches)
                {
                    return searchResult.NoResult;
                }
                // Moving initialSearchOffset to the last match makes the wrap flag relative to
                // that position.
                initialSearchOffset = previousSearchOffset;
                return FindNextMatch(true);
            }

            private void AppendTextWildcard()
            {
                searchTextBytes.Add(wildCard);
            }

            private void AppendHexWildcard()
            {
                searchHexBytes.Add(wildCard);
            }

            public searchResult FindNextMatch()
            {
                return FindNextMatch(false);
            }

            /// <summary>
            /// Searches both lists from the last match, one byte further on unless
            /// findMatchAtCursor is set. A list that finds nothing is dropped for the rest of the
            /// search. The preferred reading wins when it matched; otherwise the other reading's
            /// index is used, and if that is negative too the result is NoMatches.
            /// </summary>
            private searchResult FindNextMatch(bool findMatchAtCursor)
            {
                bool hasLooped = false;
                int indexOfTextMatch = NoMatch;
                bool textWrapped = false;
                int indexOfHexMatch = NoMatch;
                bool hexWrapped = false;
                int indexOfMatch = NoMatch;
                int offset = previousSearchOffset;

                // The modulo wraps a find-next from the last byte back to offset 0.
                if (!findMatchAtCursor)
                    offset = (offset + 1) % owner.rom.data.Length;

                if (ValidTextSearch)
                {
                    indexOfTextMatch = GetIndexOfMatch(searchTextBytes, offset, textRelativeResets, out textWrapped);
                    if (indexOfTextMatch == NoMatch)
                    {
                        SetTextInvalid();
                    }
                }

                if (ValidHexSearch)
                {
                    indexOfHexMatch = GetIndexOfMatch(searchHexBytes, offset, hexRelativeResets, out hexWrapped);
                    if (indexOfHexMatch == NoMatch)
                    {
                        SetHexInvalid();
                    }
                }

                if (PreferredSearch == SearchMode.Hex)
                {
                    if (indexOfHexMatch >= 0)
                    {
                        indexOfMatch = indexOfHexMatch;
                        MatchedSearch = SearchMode.Hex;
                        if (hexWrapped)
                            hasLooped = true;
                    }
                    else
                    {
                        indexOfMatch = indexOfTextMatch;
                        MatchedSearch = SearchMode.Text;
                        if (textWrapped)
                            hasLooped = true;
                    }
                }
                else
                {
                    if (indexOfTextMatch >= 0)
                    {
                        indexOfMatch = indexOfTextMatch;
                        MatchedSearch = SearchMode.Text;
                        if (textWrapped)
                            hasLooped = true;
                    }
                    else
                    {
                        indexOfMatch = indexOfHexMatch;
                        MatchedSearch = SearchMode.Hex;
                        if (hexWrapped)
                            hasLooped = true;
                    }
                }

                if (indexOfMatch < 0)
                {
                    MatchedSearch = SearchMode.None;
                    return searchResult.NoMatches;
                }
                // A match that has not moved, after more than one typed character, is the same
                // match. Its length is recalculated because the pattern grew.
                if (indexOfMatch == previousSearchOffset && searchString.Count > 1)
                {
                    CalculateMatchLength();
                    return searchResult.FoundSameMatch;
                }

                CurrentMatchOffset = indexOfMatch;
                previousSearchOffset = indexOfMatch;
                CalculateMatchLength();
                // hasLooped comes from GetIndexOfMatch reaching initialSearchOffset before it
                // found this match.
                if (hasLooped)
                {
                    MatchHasLooped = true;
                    return searchResult.FoundFirstMatch;
                }
                MatchHasLooped = false;
                return searchResult.FoundNextMatch;
            }

            /// <summary>
            /// The length is the element count of the matched list, wildcards included. Resets are
            /// kept in separate lists and are not counted.
            /// </summary>
            private void CalculateMatchLength()
            {
                CurrentMatchLength = 0;
                if (MatchedSearch == SearchMode.Text)
                {
                    CurrentMatchLength = searchTextBytes.Count;
                }
                else if (MatchedSearch == SearchMode.Hex)
                {
                    CurrentMatchLength = searchHexBytes.Count;
                }
                else
                    CurrentMatchLength = 0;
            }

            private void AppendNextTextChar(char c)
            {
                if (searchTextBytes != null)
                {
                    searchTextBytes.Add((byte)c);
                }
            }

            /// <summary>
            /// Scans the whole buffer once from startOffset, wrapping to 0, and returns the first
            /// offset where CheckForMatchAt succeeds. The loop ends only after passing offset 0 and
            /// returning to startOffset. resultWrapped is set when the scan steps onto
            /// initialSearchOffset before finding a match.
            /// </summary>
            private int GetIndexOfMatch(List<short> searchBytes, int startOffset, List<int> resets, out bool resultWrapped)
            {
                resultWrapped = false;
                // An empty pattern returns NoResult. Callers treat that as no match, but do not
                // drop the list for it.
                if (searchBytes.Count == 0)
                {
                    return NoResult;
                }
                byte[] data = owner.rom.data;
                short bytepatt = searchBytes[0];
                int searchOffset = startOffset;
                int endOffset = searchOffset - 1;
                if (endOffset == -1)
                    endOffset = data.Length - 1;
                int dataLength = data.Length;
                bool hasLooped = false;
                while (searchOffset != startOffset || !hasLooped)
                {
                    // A relative match, or one that begins with a wildcard, cannot be screened
                    // by its first byte, so every offset is checked in full.
                    if ((relative || bytepatt == wildCard || data[searchOffset] == bytepatt)
                        && CheckForMatchAt(searchBytes, resets, searchOffset))
                    {
                        return searchOffset;
                    }
                    searchOffset = (searchOffset + 1) % dataLength;
                    // Example with 4 bytes and a start of 2: offsets 2, 3, 0 and 1 are tried, and
                    // the loop stops on coming back to 2 with hasLooped set.
                    hasLooped |= searchOffset == 0;
                    if (searchOffset == initialSearchOffset)
                        resultWrapped = true;
                }
                return NoMatch;
            }

            /// <summary>
            /// In relative mode, the first element, or the element after a reset or a leading
            /// wildcard, is the base. Each later element must differ from the base by as much as
            /// its data byte differs from the base's data byte, using plain int differences.
            /// Example: pattern 41 43 45 matches data 10 12 14. Otherwise bytes must match exactly,
            /// except wildcards. Either way the pattern must end within the data.
            /// </summary>
            private bool CheckForMatchAt(IList<short> searchBytes, List<int> resets, int offset)
            {
                byte[] data = owner.rom.data;
                if (relative)
                {
                    int resetIndex = 0;
                    int nextReset = resets.Count > resetIndex ? resets[resetIndex] : -1;
                    int currData = data[offset];
                    int currTerm = searchBytes[0];
                    for (int i = 1; i < searchBytes.Count; i++)
                    {
                        int nextOff = offset + i;
                        if (nextOff >= data.Length)
                        {
                            return false;
                        }
                        int newTerm = searchBytes[i];
                        int newData = data[nextOff];
                        int diffTerm = newTerm - currTerm;
                        int diffData = newData - currData;

                        // At a recorded reset, this element becomes the new base and is not
                        // compared.
                        if (i == nextReset)
                        {
                            resetIndex++;
                            nextReset = resets.Count > resetIndex ? resets[resetIndex] : -1;
                            currData = newData;
                            currTerm = newTerm;
                            continue;
                        }
                        // A wildcard sets no base, so the next element becomes the base.
                        if (currTerm == wildCard)
                        {
                            currData = newData;
                            currTerm = newTerm;
                            continue;
                        }

                        bool diffNotWC = newTerm != wildCard;
                        bool diffIsEqual = diffTerm == diffData;
                        if (diffNotWC && !diffIsEqual)
                        {
                            return false;
                        }

                    }
                    return true;
                }
                for (int i = 0; i < searchBytes.Count; i++)
                {
                    int newOffset = offset + i;
                    if (newOffset >= data.Length)
                    {
                        return false;
                    }
                    short newTerm = searchBytes[i];
                    if (newTerm != wildCard && data[newOffset] != (byte)newTerm)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Reads the last two typed characters, so it must run right after the second digit of
            /// a pair is added to searchString.
            /// </summary>
            private void AppendNextHexChar()
            {
                int first = searchString[searchString.Count - 2].GetHexVal();
                int second = searchString[searchString.Count - 1].GetHexVal();
                if (first == -1 | second == -1)
                {
                    SetHexInvalid();
                    return;
                }
                searchHexBytes.Add((byte)((first << 4) | second));
            }

            /// <summary>
            /// For a hex result, rebuilds the pattern from the byte list, writing "** " before each
            /// element that follows a reset and "?? " for wildcards. For a text result, returns the
            /// characters as typed. A negative capacity from overflow gives an empty string.
            /// </summary>
            internal string GetSearchString()
            {
                if (MatchedSearch == SearchMode.Hex)
                {
                    int bufsize = (searchHexBytes.Count * 3) + hexRelativeResets.Count * 2;
                    if (bufsize < 0)
                        return "";
                    StringBuilder result = new StringBuilder(bufsize);
                    int hexRelativeResetIndex = 0;
                    int currentHexReset = (hexRelativeResetIndex < hexRelativeResets.Count) ? hexRelativeResets[hexRelativeResetIndex] : -1;
                    for (int i = 0; i < searchHexBytes.Count; i++)
                    {
                        if (currentHexReset == i)
                        {
                            hexRelativeResetIndex++;
                            currentHexReset = (hexRelativeResetIndex < hexRelativeResets.Count) ? hexRelativeResets[hexRelativeResetIndex] : -1;
                            result.Append("** ");
                        }
                        if (searchHexBytes[i] == wildCard)
                            result.Append("?? ");
                        else
                        {
                            result.Append(searchHexBytes[i].ToString("x2"));
                            result.Append(' ');
                        }

                    }
                    return result.ToString();

                }
                else if (MatchedSearch == SearchMode.Text)
                {
                    return new string(searchString.ToArray());
                }
                return string.Empty;
            }

            /// <summary>
            /// The search engine HexEditUI uses. CurrentTerm is the term searched. NextTerm, the
            /// other reading, gets the same characters as a fallback. FailedTerm keeps the last
            /// term given up, so its search string and length can still be reported.
            /// </summary>
            public class Searcherer
            {

                /// <summary>
                /// The offset where the search began. Each new term's first scan starts here.
                /// </summary>
                int initialOffset;
                /// <summary>
                /// The current term's first match since its pattern last changed. Reaching it again
                /// means the search has gone all the way round.
                /// </summary>
                int firstMatchOffset;

                byte[] data;

                public Searcherer()
                {
                }

                public int CurrentMatchOffset { get; private set; }
                public bool RelativeSearch { get; private set; }

                SearchTerm CurrentTerm;
                SearchTerm NextTerm;
                SearchTerm FailedTerm;


                /// <summary>
                /// The preferred mode's term becomes CurrentTerm and the other becomes NextTerm,
                /// and both get the same relative flag. A mode other than Hex or Text throws.
                /// </summary>
                public void BeginSearch(byte[] data, int offset, SearchMode preferredMode, bool relative)
                {
                    this.data = data;
                    ResetMatchOffset();
                    initialOffset = offset;
                    RelativeSearch = relative;
                    if (preferredMode == SearchMode.Hex)
                    {
                        CurrentTerm = new HexSearchTerm(relative);
                        NextTerm = new TextSearchTerm(relative);
                    }
                    else if (preferredMode == SearchMode.Text)
                    {
                        CurrentTerm = new TextSearchTerm(relative);
                        NextTerm = new HexSearchTerm(relative);
                    }
                    else
                    {
                        throw new ArgumentException("Invalid search mode specified.", "preferredMode");
                    }
                }

                /// <summary>
                /// Feeds the character to both terms, the fallback first, and drops a fallback that
                /// becomes invalid. A changed pattern is searched again with a match allowed at the
                /// same place. If the current term becomes invalid or finds nothing, the fallback
                /// takes over and searches from the initial offset. If that also fails, CurrentTerm
                /// becomes null, and further input throws until BeginSearch runs again.
                /// </summary>
                public searchResult AddInputChar(char c)
                {
                    if (CurrentTerm == null)
                        throw new InvalidOperationException("Attempted to search when the searcher was in an invalid state.");
                    if (NextTerm != null)
                    {
                        var nextTermInputResult = NextTerm.InputChar(c);
                        if (nextTermInputResult == SearchTerm.InputCharResult.SearchTermInvalid)
                        {
                            FailedTerm = NextTerm;
                            NextTerm = null;
                            // Clearing both offsets makes the current term's next scan start again
                            // from the initial offset.
                            firstMatchOffset = -1;
                            CurrentMatchOffset = -1;
                        }
                    }

                    searchResult termResult = searchResult.NoResult;

                    var termInputResult = CurrentTerm.InputChar(c);

                    if (termInputResult == SearchTerm.InputCharResult.None)
                    {
                        return searchResult.NoResult;
                    }
                    else if (termInputResult == SearchTerm.InputCharResult.SearchTermChanged)
                    {
                        // The pattern changed, so the previous first match no longer marks a full
                        // loop.
                        firstMatchOffset = -1;
                        termResult = AdvanceSearch(true);
                    }
                    else if (termInputResult == SearchTerm.InputCharResult.SearchTermInvalid)
                    {
                        termResult = searchResult.NoMatches;
                    }

                    if (termResult == searchResult.NoMatches)
                    {
                        MoveToNextTerm();
                        if (CurrentTerm == null)
                        {
                            return searchResult.NoMatches;
                        }
                        termResult = AdvanceSearch(true);
                        if (termResult == searchResult.NoMatches)
                            CurrentTerm = null;
                        return termResult;
                    }

                    return termResult;
                }

                private void MoveToNextTerm()
                {
                    FailedTerm = CurrentTerm;
                    CurrentTerm = NextTerm;
                    NextTerm = null;
                    ResetMatchOffset();
                }

                private void ResetMatchOffset()
                {
                    CurrentMatchOffset = firstMatchOffset = -1;
                }

                /// <summary>
                /// Starts at the last match, or at the initial offset when there is none, and moves
                /// one byte further unless allowMatchAtSameLocation is set. Example with matches at
                /// 0x10 and 0x30 and a start of 0: typing finds 0x10, which becomes the first
                /// match. Find-next starts at 0x11 and gives FoundNextMatch at 0x30. The next one
                /// starts at 0x31, wraps and reaches 0x10 again, giving FoundFirstMatch.
                /// </summary>
                private searchResult AdvanceSearch(bool allowMatchAtSameLocation)
                {
                    if (CurrentMatchOffset == -1)
                        CurrentMatchOffset = initialOffset;
                    if (!allowMatchAtSameLocation)
                        CurrentMatchOffset = (CurrentMatchOffset + 1) % data.Length;
                    // The scan stops when it comes back to its start, so it covers the whole
                    // buffer once.
                    int searchEnd = CurrentMatchOffset;
                    int nextMatchOffset = CurrentTerm.GetIndexOfSearch(data, CurrentMatchOffset, searchEnd);

                    if (nextMatchOffset == -1)
                        return searchResult.NoMatches;

                    if (firstMatchOffset == -1)
                        firstMatchOffset = nextMatchOffset;
                    else if (nextMatchOffset == firstMatchOffset)
                    {
                        CurrentMatchOffset = nextMatchOffset;
                        return searchResult.FoundFirstMatch;
                    }

                    // A match at the offset this scan started from is reported as FoundSameMatch.
                    // CurrentMatchOffset already holds that offset.
                    if (nextMatchOffset == CurrentMatchOffset)
                        return searchResult.FoundSameMatch;

                    if (nextMatchOffset >= 0)
                    {
                        CurrentMatchOffset = nextMatchOffset;
                        return searchResult.FoundNextMatch;
                    }
                    return searchResult.NoResult;
                }

                /// <summary>
                /// Find-next: steps past the current match, and on NoMatches switches to the
                /// fallback term just as AddInputChar does.
                /// </summary>
                internal searchResult FindNextMatch()
                {
                    var result = AdvanceSearch(false);
                    if (result == searchResult.NoMatches)
                    {
                        MoveToNextTerm();
                        if (CurrentTerm == null)
                        {
                            return searchResult.NoMatches;
                        }
                        result = AdvanceSearch(true);
                        if (result == searchResult.NoMatches)
                            CurrentTerm = null;
                    }
                    return result;
                }

                /// <summary>
                /// Falling back to FailedTerm lets the status line show what was typed even after
                /// the search has failed.
                /// </summary>
                internal string GetSearchString()
                {
                    SearchTerm usedTerm = CurrentTerm ?? FailedTerm;
                    if (usedTerm == null)
                        return string.Empty;
                    else
                        return usedTerm.SearchString;
                }

                /// <summary>
                /// Uses the same term choice as GetSearchString, so the selection length matches
                /// the pattern being reported.
                /// </summary>
                internal int CurrentMatchLength
                {
                    get
                    {
                        SearchTerm usedTerm = CurrentTerm ?? FailedTerm;
                        if (usedTerm == null)
                            return 0;
                        else
                            return usedTerm.ByteLength;
                    }
                }

                /// <summary>
                /// The mode is read from the term's type, using the same choice of term as
                /// GetSearchString.
                /// </summary>
                internal SearchMode SearchType
                {
                    get
                    {
                        SearchTerm usedTerm = CurrentTerm ?? FailedTerm;
                        if (usedTerm == null)
                        {
                            return SearchMode.None;
                        }
                        else if (usedTerm is HexSearchTerm)
                        {
                            return SearchMode.Hex;
                        }
                        else if (usedTerm is TextSearchTerm)
                        {
                            return SearchMode.Text;
                        }
                        return SearchMode.None;
                    }
                }
            }

            /// <summary>
            /// NoResult means nothing to report yet, FoundSameMatch means the match did not move,
            /// and FoundFirstMatch means the search came back to its first match.
            /// </summary>
            public enum searchResult
            {
                NoResult,
                NoMatches,
                FoundNextMatch,
                FoundSameMatch,
                FoundFirstMatch
            }
        }
    }
}
