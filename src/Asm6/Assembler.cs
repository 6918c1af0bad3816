/*
 * Assembles 6502 source in repeated passes over the same lines. Assemble resets the pass state and
 * feeds every line to processline, which strips the comment and replaces EQU names. The line then
 * defines a label or value or calls a reserved word's handler, with opcode choosing an addressing
 * form and emit and output advancing the address. Reading a label not known yet, or one whose
 * value changed after it was read, asks for another pass. The pass after one with no such request,
 * or the seventh, is the last chance, and only it writes bytes, records errors and fills the
 * symbol table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Asm6 {
    /// <summary>
    /// The asm6 6502 assembler. Passes run until every label's value is settled; a last pass then writes the
    /// binary and reports each error with its file and line, going on after each one.
    /// </summary>
    public partial class Assembler {
        /// <summary>The handler of a directive or mnemonic; next points after its name and is moved past its operands.</summary>
        public delegate void icfn(Label id, ref pChar next);

        /// <summary>
        /// One addressing form of a mnemonic, with its opcode byte, built from the tables below.
        /// </summary>
        public struct Op {
            public byte code;
            public optypes type;
        }

        /// <summary>
        /// File is the name given to processfile and Line is one-based.
        /// </summary>
        public class Error {
            public Error(string file, int line, string message) {
                File = file;
                Line = line;
                Message = message;
            }

            public string File { get; }
            public int Line { get; }
            public string Message { get; }
        }

        /// <summary>A label the source defines: its value and the output offset where it stands (-1 for a value or a label outside the output).</summary>
        public struct Symbol {
            public Symbol(string name, int value, int offset) {
                Name = name;
                Value = value;
                Offset = offset;
            }

            public string Name { get; }
            public int Value { get; }
            public int Offset { get; }
        }

        /// <summary>
        /// The seventh pass is final whatever its state, so labels still unknown then are reported.
        /// </summary>
        const int MAXPASSES = 7;
        /// <summary>
        /// addr starts each pass at this negative value until ORG or BASE sets it. output skips its
        /// range check while addr is negative, and labels defined then are recorded as unknown.
        /// </summary>
        const int NOORIGIN = -0x40000000;
        /// <summary>
        /// Sizes skipline and ifdone. Level 0 is outside any IF, so 31 IFs can nest.
        /// </summary>
        const int IFNESTS = 32;

        /// <summary>
        /// Indexed by the operators value. eval returns only when an entry is not above its current
        /// level, so the entry for NOOP, used when no operator follows, has to rank lowest.
        /// </summary>
        static readonly prectypes[] prec = {
            prectypes.WHOLEEXP, prectypes.EQCOMPARE, prectypes.EQCOMPARE, prectypes.COMPARE, prectypes.COMPARE,
            prectypes.COMPARE, prectypes.COMPARE, prectypes.PLUSMINUS, prectypes.PLUSMINUS, prectypes.MULDIV,
            prectypes.MULDIV, prectypes.MULDIV, prectypes.ANDP, prectypes.XORP, prectypes.ORP, prectypes.ANDANDP,
            prectypes.ORORP, prectypes.SHIFT, prectypes.SHIFT
        };
        /// <summary>
        /// getoperator takes the first entry whose characters match, so each two-character operator
        /// comes before the one-character operator it starts with, as &lt;&lt; and &lt;= before
        /// &lt;. &lt;&gt; and != both give NOTEQUAL, and = and == both give EQUAL.
        /// </summary>
        static readonly string[] opnames = { "&&", "||", "<<", ">>", "==", "!=", "<>", "<=", ">=", "=", "<", ">", "+", "-", "*", "/", "%", "&", "^", "|" };
        static readonly operators[] opvalues = {
            operators.ANDAND, operators.OROR, operators.LEFTSHIFT, operators.RIGHTSHIFT, operators.EQUAL, operators.NOTEQUAL,
            operators.NOTEQUAL, operators.LESSEQ, operators.GREATEREQ, operators.EQUAL, operators.LESS, operators.GREATER,
            operators.PLUS, operators.MINUS, operators.MUL, operators.DIV, operators.MOD, operators.AND, operators.XOR, operators.OR
        };
        /// <summary>
        /// Indexed by optypes: the text that must follow the value, after the ( that IND, INDX and
        /// INDY consume first. matchtail allows spaces between its characters and any letter case.
        /// </summary>
        static readonly string[] optail = { "", "", ")", ",X)", "),Y", ",X", ",Y", ",X", ",Y", "", "", "", "" };
        static readonly string[] ifwords = { "IF", "ELSEIF", "ELSE", "ENDIF", "IFDEF", "IFNDEF" };

        // One column per optypes member, in its order, which is also the order the forms are tried in.
        static readonly string[] opcodeTable = {
            // ACC IMM IND INDX INDY ZPX ZPY ABSX ABSY ZP ABS
            "ADC -  69 -  61 71 75 -  7D 79 65 6D",
            "AND -  29 -  21 31 35 -  3D 39 25 2D",
            "ASL 0A -  -  -  -  16 -  1E -  06 0E",
            "BIT -  -  -  -  -  -  -  -  -  24 2C",
            "CMP -  C9 -  C1 D1 D5 -  DD D9 C5 CD",
            "CPX -  E0 -  -  -  -  -  -  -  E4 EC",
            "CPY -  C0 -  -  -  -  -  -  -  C4 CC",
            "DEC -  -  -  -  -  D6 -  DE -  C6 CE",
            "EOR -  49 -  41 51 55 -  5D 59 45 4D",
            "INC -  -  -  -  -  F6 -  FE -  E6 EE",
            "JMP -  -  6C -  -  -  -  -  -  -  4C",
            "JSR -  -  -  -  -  -  -  -  -  -  20",
            "LDA -  A9 -  A1 B1 B5 -  BD B9 A5 AD",
            "LDX -  A2 -  -  -  -  B6 -  BE A6 AE",
            "LDY -  A0 -  -  -  B4 -  BC -  A4 AC",
            "LSR 4A -  -  -  -  56 -  5E -  46 4E",
            "ORA -  09 -  01 11 15 -  1D 19 05 0D",
            "ROL 2A -  -  -  -  36 -  3E -  26 2E",
            "ROR 6A -  -  -  -  76 -  7E -  66 6E",
            "SBC -  E9 -  E1 F1 F5 -  FD F9 E5 ED",
            "STA -  -  -  81 91 95 -  9D 99 85 8D",
            "STX -  -  -  -  -  -  96 -  -  86 8E",
            "STY -  -  -  -  -  94 -  -  -  84 8C",
        };
        /// <summary>
        /// Pairs of mnemonic and hex opcode, split by addopcodes.
        /// </summary>
        const string branches = "BCC 90 BCS B0 BEQ F0 BMI 30 BNE D0 BPL 10 BVC 50 BVS 70";
        const string implied = "BRK 00 CLC 18 CLD D8 CLI 58 CLV B8 DEX CA DEY 88 INX E8 INY C8 NOP EA PHA 48 PHP 08 PLA 68 " +
            "PLP 28 RTI 40 RTS 60 SEC 38 SED F8 SEI 78 TAX AA TAY A8 TSX BA TXA 8A TXS 9A TYA 98";

        readonly string directory, mainName;
        readonly string[] mainLines;
        /// <summary>
        /// Maps a label name, case-sensitive, to the head of a chain of Labels with that name, one
        /// per scope, joined through link.
        /// </summary>
        readonly Dictionary<string, Label> labels = new Dictionary<string, Label>();
        readonly Dictionary<string, Label> reserved = new Dictionary<string, Label>();
        /// <summary>
        /// Caches of INCLUDE lines and INCBIN bytes by full path, kept across passes so every pass
        /// sees the same content.
        /// </summary>
        readonly Dictionary<string, string[]> sources = new Dictionary<string, string[]>();
        readonly Dictionary<string, byte[]> binaries = new Dictionary<string, byte[]>();
        /// <summary>
        /// Filled only on the last pass and keyed by name, so a = value set twice keeps the later
        /// value.
        /// </summary>
        readonly Dictionary<string, Symbol> symbols = new Dictionary<string, Symbol>();
        readonly List<int> parents = new List<int>(); // the enclosing scope of each scope
        readonly bool[] skipline = new bool[IFNESTS], ifdone = new bool[IFNESTS];
        MemoryStream outStream;
        /// <summary>
        /// addr is the current address, filepos the offset in the output (it stops while nooutput
        /// is set), and scope an index into parents.
        /// </summary>
        int pass, addr, filepos, scope, defaultfiller, iflevel, insidemacro, includes, enumaddr;
        /// <summary>
        /// dependant is set by getvalue when an expression used a label not yet known, and is
        /// cleared by evalnext.
        /// </summary>
        bool lastchance, needanotherpass, dependant, nooutput;
        string errmsg, curname;
        Label makemacro;
        LinkItem macrotail;
        int reptdepth, reptcount;
        List<string> reptlines;
        List<int> reptlinenos;

        /// <summary>
        /// Reads the source; fileName names it in errors and INCLUDE/INCBIN paths are taken relative to it inside directory.
        /// </summary>
        public Assembler(Stream source, string fileName, string directory) {
            // The whole source is read once so that every pass replays the same lines. The tables
            // are parsed into reserved names, each opcode row giving only the forms it has.
            this.directory = directory ?? "";
            mainName = fileName;
            mainLines = readlines(new StreamReader(source));
            foreach (string row in opcodeTable) {
                string[] cells = row.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var ops = new List<Op>();
                for (int i = 1; i < cells.Length; i++) {
                    // A dash means there is no such form; column i maps to optypes member i - 1
                    // because cell 0 is the mnemonic.
                    if (cells[i] != "-") ops.Add(new Op { code = Convert.ToByte(cells[i], 16), type = (optypes)(i - 1) });
                }
                addreserved(cells[0], opcode, ops.ToArray());
            }
            addopcodes(branches, optypes.REL);
            addopcodes(implied, optypes.IMP);
            adddirectives();
        }

        /// <summary>
        /// Holds at most one entry for each line processed on the last pass, plus one for a block
        /// left open at the end.
        /// </summary>
        public List<Error> Errors { get; } = new List<Error>();

        /// <summary>The global labels and = values of the source, valid after Assemble.</summary>
        public ICollection<Symbol> Labels { get { return symbols.Values; } }

        /// <summary>Assembles the source and, when there is no error, writes the binary to output.</summary>
        public bool Assemble(Stream output) {
            outStream = new MemoryStream();
            // lastchance is decided at the start of a pass from the request left by the pass
            // before, so pass 1 is never last, and a source with no forward reference ends after
            // pass 2.
            while (!lastchance) {
                pass++;
                lastchance = pass == MAXPASSES || (pass > 1 && !needanotherpass);
                needanotherpass = false;
                iflevel = 0;
                skipline[0] = ifdone[0] = false;
                // Scope 0 is global and its own parent; scope 1 is the first top-level scope, a
                // child of 0.
                parents.Clear();
                parents.Add(0);
                parents.Add(0);
                scope = 1;
                // Labels survive from the previous pass and only the per-pass state is reset, so a
                // label's old value serves forward references until it is defined again.
                addr = NOORIGIN;
                filepos = defaultfiller = insidemacro = includes = reptdepth = 0;
                nooutput = false;
                makemacro = null;
                processfile(mainLines, mainName);
                // An unclosed block is reported once, at the last line of the main source, and
                // only on the final pass.
                string open = iflevel > 0 ? "Missing ENDIF." : makemacro != null ? "Missing ENDM." :
                    reptdepth > 0 ? "Missing ENDR." : nooutput ? "Missing ENDE." : null;
                if (open != null && lastchance) Errors.Add(new Error(mainName, mainLines.Length, open));
            }
            // outStream holds only the last pass's bytes; nothing reaches output when any error
            // was recorded.
            if (Errors.Count > 0) return false;
            outStream.WriteTo(output);
            return true;
        }

        /// <summary>
        /// A later name replaces an earlier one.
        /// </summary>
        void addreserved(string name, icfn func, Op[] ops) {
            reserved[name] = new Label { name = pChar.FromString(name), type = labeltypes.RESERVED, func = func, opcodes = ops };
        }

        void addopcodes(string list, optypes type) {
            string[] cells = list.Split(' ');
            for (int i = 0; i < cells.Length; i += 2) {
                addreserved(cells[i], opcode, new[] { new Op { code = Convert.ToByte(cells[i + 1], 16), type = type } });
            }
        }

        static string[] readlines(TextReader reader) {
            var lines = new List<string>();
            for (string line; (line = reader.ReadLine()) != null; ) lines.Add(line);
            return lines.ToArray();
        }

        /// <summary>
        /// Line numbers are one-based. curname and errmsg are restored so that the INCLUDE line
        /// that called this resumes with its own file and error state.
        /// </summary>
        void processfile(string[] lines, string name) {
            string olderr = errmsg, oldname = curname;
            curname = name;
            for (int i = 0; i < lines.Length; i++) processline(lines[i], name, i + 1);
            curname = oldname;
            errmsg = olderr;
        }

        /// <summary>
        /// Order matters: an open MACRO or REPT takes raw lines first, then skipped IF regions drop
        /// every line except conditional words, which still run so nesting is tracked.
        /// </summary>
        void processline(string src, string errsrc, int errline) {
            errmsg = null;
            if (makemacro != null) {
                collectmacro(src);
                return;
            }
            if (reptdepth > 0) {
                collectrept(src, errsrc, errline);
                return;
            }
            string first = firstword(src);
            if (skipline[iflevel] && Array.IndexOf(ifwords, first) < 0) return;
            // A MACRO line is not expanded, so its name and parameters are not replaced by EQU
            // text.
            pChar s = pChar.FromString(expandline(src, first == "MACRO", 0));
            if (errmsg == null) {
                // A reserved word or macro at the start is the instruction. Otherwise the first
                // word is a name: followed by = it is a value, by EQU an equate, and otherwise a
                // label at the current address, which may be followed by an instruction, as in
                // loop: dex.
                Label p = getreserved(ref s);
                if (p == null) {
                    string name = getlabel(ref s);
                    if (name != null) {
                        if (s.Value == ':') s++;
                        skipws(ref s);
                        // t peeks at the next word so that s stays put when that word is not EQU.
                        pChar t = s;
                        if (s.Value == '=') {
                            s++;
                            equal(name, ref s);
                        }
                        else if (string.Equals(getlabel(ref t), "EQU", StringComparison.OrdinalIgnoreCase)) {
                            s = t;
                            equ(name, ref s);
                        }
                        else {
                            addlabel(name);
                            p = getreserved(ref s);
                        }
                    }
                }
                if (p != null && p.type == labeltypes.MACRO) expandmacro(p, ref s, errsrc, errline);
                else if (p != null) p.func(p, ref s);
                skipws(ref s);
                // Anything left unread is an error: Illegal instruction when no handler ran, else
                // Extra characters.
                if (errmsg == null && s.Value != '\0') errmsg = p == null ? "Illegal instruction." : "Extra characters on line.";
            }
            // Errors from earlier passes are dropped, because forward references make them
            // temporary.
            if (errmsg != null && lastchance) Errors.Add(new Error(errsrc, errline, errmsg));
        }

        /// <summary>Strips the comment and puts each EQU's text in place of its name.</summary>
        string expandline(string src, bool noexpand, int depth) {
            // Each level of EQU text is expanded again, so the limit stops an equate that refers
            // back to itself.
            if (depth > 16) {
                errmsg = errmsg ?? "Recursive EQU not allowed.";
                return "";
            }
            var sb = new StringBuilder();
            string prev = null;
            for (int i = 0, j; i < src.Length; i = j) {
                char c = src[i];
                j = i + 1;
                // Everything after a ; outside quotes is dropped, and quoted text is copied whole,
                // so a ; or a name inside it is kept.
                if (c == ';') break;
                if (c == '"' || c == '\'') {
                    while (j < src.Length && src[j] != c) j++;
                    j = Math.Min(j + 1, src.Length);
                }
                else if (iswordchar(c) || c == '$' || c == '%') {
                    while (j < src.Length && iswordchar(src[j])) j++;
                    string word = src.Substring(i, j - i);
                    // Only words that can start a label are looked up, so $FF and %1010 are copied
                    // as they are. The word after IFDEF or IFNDEF is kept so that the test sees
                    // the name itself.
                    Label p = noexpand || !islabelstart(c) || prev == "IFDEF" || prev == "IFNDEF" ? null : findlabel(word);
                    prev = word.TrimStart('.').ToUpperInvariant();
                    // Text is substituted, not a value: with n EQU 1+2, n*2 becomes 1+2*2. A name
                    // followed by EQU is left alone so that the equate can be defined.
                    if (p != null && p.type == labeltypes.EQUATE && firstword(src.Substring(j)) != "EQU") {
                        sb.Append(expandline(p.line.buffer.ToString(), false, depth + 1));
                        continue;
                    }
                }
                sb.Append(src, i, j - i);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Leading blanks and dots are skipped and the word is uppercased so it compares with
        /// directive names; a line with no word at its start gives an empty string.
        /// </summary>
        static string firstword(string src) {
            int i = 0, j;
            while (i < src.Length && (src[i] == ' ' || src[i] == '\t')) i++;
            for (j = i; j < src.Length && iswordchar(src[j]); j++) { }
            return src.Substring(i, j - i).TrimStart('.').ToUpperInvariant();
        }

        static bool iswordchar(char c) {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '.';
        }

        static bool islabelstart(char c) {
            return char.IsLetter(c) || c == '_' || c == '@' || c == '.';
        }

        /// <summary>
        /// OR-ing with 0x20 lowercases ASCII letters, so A-F and a-f give 10-15; any other
        /// character gives -1.
        /// </summary>
        static int hexval(char c) {
            return c >= '0' && c <= '9' ? c - '0' : (c | 0x20) >= 'a' && (c | 0x20) <= 'f' ? (c | 0x20) - 'a' + 10 : -1;
        }

        static void skipws(ref pChar s) {
            while (s.Value == ' ' || s.Value == '\t') s++;
        }

        static pChar toend(pChar s) {
            return s + s.ToString().Length;
        }

        /// <summary>
        /// Labels may contain dots and @, but must start with a letter, _, @ or a dot.
        /// </summary>
        static string getlabel(ref pChar s) {
            skipws(ref s);
            if (!islabelstart(s.Value)) return null;
            pChar start = s;
            while (iswordchar(s.Value)) s++;
            return new string(start.Buffer, start.Index, s - start);
        }

        /// <summary>Reads a directive, mnemonic or macro name, or leaves s where it was.</summary>
        Label getreserved(ref pChar s) {
            // Directives and mnemonics match in any case and with a leading dot; macros are found
            // as labels in the visible scopes, with the spelling of their definition.
            pChar start = s;
            string word = getlabel(ref s);
            Label p = null;
            if (word != null && !reserved.TryGetValue(word.TrimStart('.').ToUpperInvariant(), out p)) {
                p = findlabel(word);
                if (p != null && p.type != labeltypes.MACRO) p = null;
            }
            if (p == null) s = start;
            return p;
        }

        /// <summary>
        /// Scope numbers are indexes into parents, which only grows during a pass.
        /// </summary>
        int newscope(int parent) {
            parents.Add(parent);
            return parents.Count - 1;
        }

        /// <summary>Finds the label visible from the current scope: a local one of this scope or an enclosing one, else a global one.</summary>
        Label findlabel(string name) {
            // Walks from the current scope up through parents, and scope 0 is checked last and
            // ends the walk. An @label in scope 3 is found from scope 3 or from a REPT round whose
            // parent chain reaches 3, but not from a sibling scope.
            Label head;
            if (!labels.TryGetValue(name, out head)) return null;
            for (int sc = scope; ; sc = parents[sc]) {
                for (Label p = head; p != null; p = p.link) {
                    if (p.scope == sc) return p;
                }
                if (sc == 0) return null;
            }
        }

        /// <summary>Gets the label to define in this pass, or null (and an error) when it is already defined.</summary>
        Label definelabel(string name, labeltypes type, bool local) {
            // Each name keeps at most one Label per scope. A Label from an earlier pass is reused,
            // so its old value stays readable until this definition sets it. Redefining a name
            // with another type, or twice in one pass, fails; = values may be set any number of
            // times.
            int sc = local ? scope : 0;
            Label head, p;
            labels.TryGetValue(name, out head);
            for (p = head; p != null && p.scope != sc; p = p.link) { }
            if (p == null) {
                p = new Label { name = pChar.FromString(name), type = type, scope = sc, link = head };
                labels[name] = p;
            }
            else if (p.type != type || (p.pass == pass && type != labeltypes.VALUE)) {
                errmsg = errmsg ?? "Label already defined.";
                return null;
            }
            p.pass = pass;
            return p;
        }

        /// <summary>A label read in this pass before it was set again needs another pass when its value changes.</summary>
        void setvalue(Label p, int value, bool known) {
            // used is set by getvalue when this pass read the label before reaching this
            // definition, that is, it read the earlier pass's value. If that value changes,
            // whatever read it may be wrong, so another pass runs.
            if (p.used && p.value != value) needanotherpass = true;
            p.used = false;
            p.value = value;
            // line doubles as the known flag: getvalue treats a label with a null line as unknown.
            p.line = known ? LinkItem.MagicalPointer1 : null;
        }

        void addlabel(string name) {
            // @-names and every label made inside a macro or REPT body go in the current scope. A
            // global label opens a new scope, so the @labels after it are separate from those
            // before it.
            bool local = name[0] == '@' || insidemacro > 0;
            Label p = definelabel(name, labeltypes.LABEL, local);
            if (!local) scope = newscope(0);
            if (p == null) return;
            setvalue(p, addr, addr >= 0);
            // Only global labels with a known address reach the symbol table, and inside ENUM
            // their offset is -1 because nothing is written there.
            if (lastchance && !local && addr >= 0) symbols[name] = new Symbol(name, addr, nooutput ? -1 : filepos);
        }

        void equal(string name, ref pChar s) {
            // The expression is read before definelabel, so x = x + 1 sees the value x had before.
            int value = evalnext(ref s);
            Label p = definelabel(name, labeltypes.VALUE, name[0] == '@');
            if (p == null) return;
            setvalue(p, value, !dependant);
            if (lastchance && name[0] != '@') symbols[name] = new Symbol(name, value, -1);
        }

        /// <summary>
        /// The text after EQU is kept raw for expandline to substitute, and the rest of the line is
        /// consumed so no extra-characters error follows.
        /// </summary>
        void equ(string name, ref pChar s) {
            skipws(ref s);
            string text = s.ToString().Trim();
            s = toend(s);
            Label p = definelabel(name, labeltypes.EQUATE, name[0] == '@');
            if (p != null) p.line = new LinkItem(pChar.FromString(text));
        }

        /// <summary>
        /// Clears dependant so each top-level expression reports only its own unknown labels;
        /// nested calls to eval keep the flag.
        /// </summary>
        int evalnext(ref pChar s) {
            dependant = false;
            return eval(ref s, prectypes.WHOLEEXP);
        }

        /// <summary>Evaluates operators that bind tighter than precedence; dependant is set when a label is not known yet.</summary>
        int eval(ref pChar s, prectypes precedence) {
            // Precedence climbing: after one operand, an operator ranked above the current level
            // takes the right side with its own rank as the level, and one not above it is put
            // back for the caller. Equal ranks so group from the left: 8-2-1 gives (8-2)-1 = 5.
            skipws(ref s);
            char unary = s.Value;
            int ret;
            if (unary == '(') {
                s++;
                ret = eval(ref s, prectypes.WHOLEEXP);
                skipws(ref s);
                if (s.Value == ')') s++;
                else errmsg = errmsg ?? "Incomplete expression.";
            }
            else if ("-+~!<>".IndexOf(unary) >= 0) {
                s++;
                ret = eval(ref s, prectypes.UNARY);
                // The operand is read at the UNARY level. < takes the low byte and > the high
                // byte, so <$1234 is $34 and >$1234 is $12; ! turns zero into 1 and anything else
                // into 0.
                ret = unary == '-' ? -ret : unary == '~' ? ~ret : unary == '!' ? (ret == 0 ? 1 : 0) :
                    unary == '<' ? ret & 0xFF : unary == '>' ? (ret >> 8) & 0xFF : ret;
            }
            else ret = getvalue(ref s);
            while (true) {
                pChar start = s;
                operators op = getoperator(ref s);
                if (prec[(int)op] <= precedence) {
                    s = start;
                    return ret;
                }
                int val2 = eval(ref s, prec[(int)op]);
                // Once a label was unknown the arithmetic is skipped; the result only has to keep
                // the pass going, and dependant tells callers not to trust it.
                if (!dependant) ret = calc(op, ret, val2);
            }
        }

        int calc(operators op, int a, int b) {
            switch (op) {
                case operators.EQUAL: return a == b ? 1 : 0;
                case operators.NOTEQUAL: return a != b ? 1 : 0;
                case operators.GREATER: return a > b ? 1 : 0;
                case operators.GREATEREQ: return a >= b ? 1 : 0;
                case operators.LESS: return a < b ? 1 : 0;
                case operators.LESSEQ: return a <= b ? 1 : 0;
                case operators.PLUS: return a + b;
                case operators.MINUS: return a - b;
                case operators.MUL: return a * b;
                case operators.AND: return a & b;
                case operators.XOR: return a ^ b;
                case operators.OR: return a | b;
                case operators.ANDAND: return a != 0 && b != 0 ? 1 : 0;
                case operators.OROR: return a != 0 || b != 0 ? 1 : 0;
                case operators.LEFTSHIFT: return a << b;
                case operators.RIGHTSHIFT: return a >> b;
            }
            // DIV and MOD fall through the switch to this check, so a division or remainder by
            // zero gives 0 and an error.
            if (b == 0) {
                errmsg = errmsg ?? "Divide by zero.";
                return 0;
            }
            return op == operators.DIV ? a / b : a % b;
        }

        static operators getoperator(ref pChar s) {
            skipws(ref s);
            for (int i = 0; i < opnames.Length && s.Value != '\0'; i++) {
                string name = opnames[i];
                if (s.Value == name[0] && (name.Length == 1 || s[1] == name[1])) {
                    s += name.Length;
                    return opvalues[i];
                }
            }
            return operators.NOOP;
        }

        /// <summary>Reads a number ($hex, %binary, decimal, 'c'), $ for the current address, or a label.</summary>
        int getvalue(ref pChar s) {
            skipws(ref s);
            char c = s.Value;
            int ret = 0;
            // A $ not followed by a hex digit stands for the current address, which is negative
            // before the first ORG.
            if (c == '$' && hexval(s[1]) < 0) {
                s++;
                return addr;
            }
            if (c == '$' || c == '%' || char.IsDigit(c)) {
                int radix = c == '$' ? 16 : c == '%' ? 2 : 10;
                if (radix != 10) s++;
                pChar start = s;
                // Every letter and digit is taken as part of the number, so a bad digit, as in
                // %102 or 12G, is an error rather than the end of the number; a prefix with no
                // digits is an error too.
                for (; char.IsLetterOrDigit(s.Value); s++) {
                    int digit = hexval(s.Value);
                    if (digit < 0 || digit >= radix) errmsg = errmsg ?? "Illegal number.";
                    ret = ret * radix + digit;
                }
                if (s == start) errmsg = errmsg ?? "Illegal number.";
                return ret;
            }
            if (c == '\'' || c == '"') {
                s++;
                // 'A' gives 65, and the closing quote is required.
                ret = s.Value;
                if (ret != 0) s++;
                if (ret != 0 && s.Value == c) s++;
                else errmsg = errmsg ?? "Incomplete expression.";
                return ret;
            }
            string name = getlabel(ref s);
            if (name == null) {
                errmsg = errmsg ?? "Incomplete expression.";
                return 0;
            }
            Label p = findlabel(name);
            // An unknown label counts as 0 and asks for another pass; the error is raised only on
            // the last pass, when nothing more can become known.
            if (p == null || p.line == null) {
                dependant = needanotherpass = true;
                if (lastchance) errmsg = errmsg ?? "Unknown label '" + name + "'.";
                return 0;
            }
            // Marks that this pass used the value from an earlier pass, so setvalue can ask for
            // another pass if the definition changes it.
            if (p.pass != pass) p.used = true;
            if (p.type == labeltypes.LABEL || p.type == labeltypes.VALUE) return p.value;
            errmsg = errmsg ?? "Can't use '" + name + "' in an expression.";
            return 0;
        }

        /// <summary>Tries the mnemonic's forms in order: the first whose syntax fits the operand, a zero-page one only when the value is known and fits.</summary>
        void opcode(Label id, ref pChar next) {
            // Zero-page forms come before absolute ones in the table, so the first fit picks the
            // short form: LDA $10 gives A5 10, LDA $1234 passes over the zero-page form and gives
            // AD 34 12, and a still-unknown label gets the 3-byte absolute form.
            string olderr = errmsg, fberr = null;
            Op fallback = default(Op);
            bool hasfallback = false, fbdependant = false;
            pChar fbnext = next;
            int fbval = 0;
            for (p<Op> op = id.opcodes; op.IsValid; op++) {
                optypes type = op.Value.type;
                pChar s = next;
                int val = 0;
                errmsg = null;
                dependant = false;
                skipws(ref s);
                // For the accumulator form an A operand is optional, so ASL and ASL A both fit.
                if (type == optypes.ACC && (s.Value | 0x20) == 'a' && !iswordchar(s[1])) s++;
                if (type != optypes.ACC && type != optypes.IMP) {
                    char head = type == optypes.IMM ? '#' : type >= optypes.IND && type <= optypes.INDY ? '(' : '\0';
                    // Forms that need # or ( are passed over when it is missing; the operand is
                    // read again from next for each form.
                    if (head != '\0' && s.Value != head) continue;
                    if (head != '\0') s++;
                    val = eval(ref s, prectypes.WHOLEEXP);
                    if (!matchtail(ref s, optail[(int)type])) continue;
                }
                skipws(ref s);
                if (s.Value != '\0') continue;
                // A zero-page form is set aside when the value is unknown or outside 0..255, so a
                // later absolute form can take the operand.
                if ((type == optypes.ZP || type == optypes.ZPX || type == optypes.ZPY) && (dependant || val < 0 || val > 255)) {
                    if (!hasfallback) {
                        hasfallback = true;
                        fallback = op.Value;
                        fbnext = s;
                        fbval = val;
                        fberr = errmsg;
                        fbdependant = dependant;
                    }
                    continue;
                }
                next = s;
                emit(op.Value, val);
                // An error already on the line keeps priority over any error raised while
                // encoding.
                errmsg = olderr ?? errmsg;
                return;
            }
            if (!hasfallback) {
                errmsg = olderr ?? "Illegal instruction.";
                return;
            }
            // Only a zero-page form fits the syntax (e.g. STX z,Y): it is used anyway.
            next = fbnext;
            errmsg = fberr;
            dependant = fbdependant;
            emit(fallback, fbval);
            errmsg = olderr ?? errmsg;
        }

        static bool matchtail(ref pChar s, string tail) {
            foreach (char c in tail) {
                skipws(ref s);
                if (char.ToUpperInvariant(s.Value) != c) return false;
                s++;
            }
            return true;
        }

        void emit(Op op, int val) {
            optypes type = op.type;
            // IND and the absolute forms take 3 bytes, ACC and IMP take 1, and all others take 2.
            int size = type == optypes.ACC || type == optypes.IMP ? 1 :
                type == optypes.IND || type == optypes.ABSX || type == optypes.ABSY || type == optypes.ABS ? 3 : 2;
            if (type == optypes.REL) {
                // A branch offset counts from the address after its 2 bytes, so BNE $8010 at $8000
                // stores $0E.
                val -= addr + 2;
                if (!dependant && (val < -128 || val > 127)) errmsg = errmsg ?? "Branch out of range.";
            }
            else if (!dependant && size > 1 && (val < (type == optypes.IMM ? -128 : 0) || val > (size == 3 ? 0xFFFF : 0xFF))) {
                errmsg = errmsg ?? "Value out of range.";
            }
            // IMM allows -128..255, the other 2-byte forms 0..255 and 3-byte forms 0..65535, and
            // unknown values go unchecked. Operand bytes are written low first, and size cuts off
            // the unused ones.
            output(new[] { op.code, (byte)val, (byte)(val >> 8) }, 0, size);
        }

        void output(byte[] data, int offset, int count) {
            // The range check applies only once addr is known.
            if (addr >= 0 && addr + count > 0x10000) errmsg = errmsg ?? "PC out of range.";
            if (!nooutput) {
                // Bytes are kept only on the last pass, but addr and filepos advance in every pass
                // so labels get the same values; inside ENUM only addr moves.
                if (lastchance) outStream.Write(data, offset, count);
                filepos += count;
            }
            addr += count;
        }
    }
}
