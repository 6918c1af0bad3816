/*
 * Handlers for the asm6 directives, each registered by name in the reserved table and called by
 * processline with s just past the directive word. They move the address and emit bytes through
 * output, read expressions with evalnext, and share the assembler's pass state: the IF level
 * arrays, the macro being collected, the REPT buffers, the saved ENUM address and the INCLUDE and
 * INCBIN caches. MACRO and REPT only start collecting. processline then hands the following lines
 * to collectmacro or collectrept until the closing word, and the stored body is later run through
 * processline again.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Asm6 {
    public partial class Assembler {
        /// <summary>
        /// Names are stored uppercase, and getreserved uppercases the word and strips leading dots
        /// before the lookup, so db, DB and .db all reach the same handler. ENDM and ENDR only
        /// arrive here when no block is open, because collectmacro and collectrept consume the
        /// closing words first.
        /// </summary>
        void adddirectives() {
            addreserved("ORG", org, null);
            addreserved("BASE", (Label id, ref pChar s) => addr = evalnext(ref s), null);
            addreserved("PAD", pad, null);
            addreserved("ALIGN", align, null);
            addreserved("FILLVALUE", (Label id, ref pChar s) => defaultfiller = evalnext(ref s), null);
            addreserved("DB", db, null);
            addreserved("BYTE", db, null);
            addreserved("DW", dw, null);
            addreserved("WORD", dw, null);
            addreserved("DSB", dsb, null);
            addreserved("DSW", dsw, null);
            addreserved("HEX", hex, null);
            addreserved("INCBIN", incbin, null);
            addreserved("INCLUDE", include, null);
            foreach (string word in ifwords) addreserved(word, conditional, null);
            addreserved("MACRO", macro, null);
            addreserved("ENDM", (Label id, ref pChar s) => errmsg = "ENDM without MACRO.", null);
            addreserved("REPT", rept, null);
            addreserved("ENDR", (Label id, ref pChar s) => errmsg = "ENDR without REPT.", null);
            addreserved("ENUM", enumdir, null);
            addreserved("ENDE", ende, null);
            addreserved("ERROR", error, null);
        }

        /// <summary>
        /// When no comma follows, s is left after any whitespace, so callers can test for an
        /// optional operand and carry on.
        /// </summary>
        static bool comma(ref pChar s) {
            skipws(ref s);
            if (s.Value != ',') return false;
            s++;
            return true;
        }

        /// <summary>Sets the address the first time, then pads up to it like PAD.</summary>
        void org(Label id, ref pChar s) {
            // addr starts each pass negative, so the first ORG sets it and any later one fills up
            // to the target; a target below addr gives a negative count, which fill rejects.
            if (addr >= 0) pad(id, ref s);
            else addr = evalnext(ref s);
        }

        /// <summary>
        /// Example: at $8010, PAD $8020 writes 16 filler bytes. Before any ORG the address is far
        /// below zero, so the count exceeds the limit and is reported.
        /// </summary>
        void pad(Label id, ref pChar s) {
            int target = evalnext(ref s);
            fill(target - addr, 1, ref s);
        }

        /// <summary>
        /// Counts the bytes up to the next multiple of n. At $8005 with ALIGN 4, 32773 % 4 = 1 and
        /// (4 - 1) % 4 = 3; an aligned address gives (4 - 0) % 4 = 0. A zero or negative n becomes
        /// -1, so fill reports it out of range.
        /// </summary>
        void align(Label id, ref pChar s) {
            int n = evalnext(ref s);
            fill(n > 0 ? (n - addr % n) % n : -1, 1, ref s);
        }

        void dsb(Label id, ref pChar s) {
            fill(evalnext(ref s), 1, ref s);
        }

        void dsw(Label id, ref pChar s) {
            fill(evalnext(ref s), 2, ref s);
        }

        /// <summary>Writes count items of size bytes, of the value after a comma or else the FILLVALUE.</summary>
        void fill(int count, int size, ref pChar s) {
            // The optional value is read before the range check, so the operand is consumed even
            // when the count is rejected. Counts above 0x10000 items are refused.
            int value = comma(ref s) ? evalnext(ref s) : defaultfiller;
            if (count < 0 || count > 0x10000) {
                errmsg = errmsg ?? "Value out of range.";
                return;
            }
            var data = new byte[count * size];
            // Each item is written little-endian: DSW 2,$1234 gives 34 12 34 12, and DSB keeps
            // only the low byte of the value.
            for (int i = 0; i < data.Length; i++) data[i] = (byte)(value >> (8 * (i % size)));
            output(data, 0, data.Length);
        }

        void db(Label id, ref pChar s) {
            data(ref s, 1);
        }

        void dw(Label id, ref pChar s) {
            data(ref s, 2);
        }

        /// <summary>
        /// Items are separated by commas. In DB, a double-quoted string emits the low byte of each
        /// character; in DW it is read as an expression, which getvalue takes as a one-character
        /// constant.
        /// </summary>
        void data(ref pChar s, int size) {
            do {
                skipws(ref s);
                if (size == 1 && s.Value == '"') {
                    for (s++; s.Value != '"' && s.Value != '\0'; s++) output(new[] { (byte)s.Value }, 0, 1);
                    if (s.Value == '"') s++;
                    else errmsg = errmsg ?? "Incomplete expression.";
                    continue;
                }
                int val = evalnext(ref s);
                // Accepts signed or unsigned forms (-128..255 for bytes, -32768..65535 for words),
                // and skips the check while a label is still unknown. The value is written low
                // byte first, and DB takes only that byte.
                if (!dependant && (val < (size == 1 ? -128 : -32768) || val > (size == 1 ? 0xFF : 0xFFFF))) errmsg = errmsg ?? "Value out of range.";
                output(new[] { (byte)val, (byte)(val >> 8) }, 0, size);
            } while (comma(ref s));
        }

        /// <summary>
        /// Digits come in pairs, with whitespace allowed only between pairs: HEX 0A 1B2C emits 0A
        /// 1B 2C. A dangling digit stops the directive after the bytes before it are already
        /// output.
        /// </summary>
        void hex(Label id, ref pChar s) {
            skipws(ref s);
            if (hexval(s.Value) < 0) errmsg = "Incomplete expression.";
            while (hexval(s.Value) >= 0) {
                if (hexval(s[1]) < 0) {
                    errmsg = errmsg ?? "Odd number of hex digits.";
                    return;
                }
                output(new[] { (byte)(hexval(s.Value) * 16 + hexval(s[1])) }, 0, 1);
                s += 2;
                skipws(ref s);
            }
        }

        /// <summary>Reads a file name, quoted or not, and gives its path relative to the directory: the including file's folder joined with it.</summary>
        string getfilename(ref pChar s) {
            skipws(ref s);
            // A quoted name runs to the matching quote and may hold spaces; an unquoted one ends
            // at a comma, space or tab.
            char quote = s.Value == '"' || s.Value == '\'' ? s.Value : '\0';
            if (quote != '\0') s++;
            var name = new StringBuilder();
            for (; s.Value != '\0' && (quote != '\0' ? s.Value != quote : s.Value != ',' && s.Value != ' ' && s.Value != '\t'); s++) name.Append(s.Value);
            if (quote != '\0' && s.Value == quote) s++;
            // curname is the file being processed now, so a nested INCLUDE resolves beside the
            // file that contains it, not beside the main source.
            return Path.Combine(Path.GetDirectoryName(curname) ?? "", name.ToString().Replace('\\', '/'));
        }

        void incbin(Label id, ref pChar s) {
            string name = getfilename(ref s);
            int offset = comma(ref s) ? evalnext(ref s) : 0;
            int size = comma(ref s) ? evalnext(ref s) : -1;
            string path = Path.Combine(directory, name);
            byte[] data;
            // Contents are cached by full path, so later passes reuse the bytes read in the first.
            // A missing file that was never cached leaves data null.
            if (!binaries.TryGetValue(path, out data) && File.Exists(path)) {
                using (var file = new FILE(File.OpenRead(path), FileAccess.Read, false)) {
                    var buffer = new MemoryStream();
                    file.stream.CopyTo(buffer);
                    binaries[path] = data = buffer.ToArray();
                }
            }
            if (data == null) {
                errmsg = "Can't open file '" + name + "'.";
                return;
            }
            // With a 100-byte file, INCBIN f,10 takes 90 bytes, and INCBIN f,10,95 needs 105 and
            // is out of range. An offset past the end makes the default size negative, which is
            // also rejected.
            if (size < 0) size = data.Length - offset;
            if (offset < 0 || size < 0 || offset + size > data.Length) errmsg = errmsg ?? "Value out of range.";
            else output(data, offset, size);
        }

        void include(Label id, ref pChar s) {
            string name = getfilename(ref s);
            string path = Path.Combine(directory, name);
            string[] lines;
            // Lines are cached by path like INCBIN data, so each pass replays the same text.
            if (!sources.TryGetValue(path, out lines) && File.Exists(path)) {
                using (var file = new FILE(File.OpenRead(path), FileAccess.Read, true)) sources[path] = lines = readlines(file.reader);
            }
            if (lines == null) errmsg = "Can't open file '" + name + "'.";
            else if (includes > 16) errmsg = "Too many nested INCLUDEs.";
            else {
                // The depth is checked before it grows, so at most 17 INCLUDEs can be open at
                // once, which also ends a file that includes itself. processfile gets the relative
                // name, which becomes curname for errors and nested paths.
                includes++;
                processfile(lines, name);
                includes--;
            }
        }

        /// <summary>IF, ELSEIF, ELSE, ENDIF, IFDEF, IFNDEF. ifdone marks a level where a branch was taken (or whose parent is skipped).</summary>
        void conditional(Label id, ref pChar s) {
            // id.name holds the uppercase word given to addreserved, so the string tests below
            // match whatever spelling the source used.
            string word = id.name.ToString();
            if (word.StartsWith("IF")) {
                if (iflevel == IFNESTS - 1) {
                    errmsg = "Too many nested IFs.";
                    return;
                }
                // A new level starts as already done when its parent is skipped, so no branch
                // inside it can run. Level 0 is the code outside any IF.
                iflevel++;
                ifdone[iflevel] = skipline[iflevel - 1];
            }
            else if (iflevel == 0) {
                errmsg = word + " without IF.";
                return;
            }
            if (word == "ENDIF") {
                iflevel--;
                return;
            }
            // Trace of IF 0 / ELSEIF 1 / ELSE / ENDIF: IF skips and leaves ifdone false; ELSEIF
            // takes its branch and sets ifdone; ELSE finds ifdone set and skips; ENDIF pops. An
            // ELSE after no taken branch runs, since skipline copies the false ifdone. The rest of
            // the line is dropped, so the expression of an ELSEIF that cannot run is ignored.
            if (word == "ELSE" || ifdone[iflevel]) {
                skipline[iflevel] = ifdone[iflevel];
                ifdone[iflevel] = true;
                s = toend(s);
                return;
            }
            bool taken;
            // A condition that uses a still-unknown label counts as false in that pass.
            if (word == "IF" || word == "ELSEIF") taken = evalnext(ref s) != 0 && !dependant;
            else {
                string name = getlabel(ref s);
                Label p = name == null ? null : findlabel(name);
                if (name == null) errmsg = "Illegal instruction.";
                // A label counts as defined only if this pass already reached its definition, so
                // IFDEF before the label is false even though an earlier pass saw it. A missing
                // name, besides the error, makes IFDEF false and IFNDEF true.
                taken = (p != null && p.pass == pass) == (word == "IFDEF");
            }
            skipline[iflevel] = !taken;
            ifdone[iflevel] = taken;
        }

        /// <summary>Starts a macro: its line chain holds the parameter names, a Null separator, then the body lines up to ENDM.</summary>
        void macro(Label id, ref pChar s) {
            // processline passed this line unexpanded, so the parameter names are not replaced by
            // EQU text. A name that is missing or cannot be defined still gets a throwaway Label,
            // so the body is collected and dropped up to ENDM instead of being assembled.
            string name = getlabel(ref s);
            Label p = name == null ? null : definelabel(name, labeltypes.MACRO, false);
            if (name == null) errmsg = "Illegal instruction.";
            makemacro = p ?? new Label();
            // Each pass defines the macro again, so its chain is rebuilt from scratch.
            makemacro.line = macrotail = null;
            for (string param; (param = getlabel(ref s)) != null; comma(ref s)) appendmacro(pChar.FromString(param));
            appendmacro(pChar.Null);
        }

        /// <summary>
        /// macrotail keeps the last item so each append is direct; the first append sets the head
        /// in makemacro.line.
        /// </summary>
        void appendmacro(pChar text) {
            var item = new LinkItem(text);
            if (macrotail == null) makemacro.line = item;
            else macrotail.next = item;
            macrotail = item;
        }

        /// <summary>
        /// Called for every line while makemacro is set, before IF skipping and EQU expansion, so
        /// the body is stored raw and expanded at each call. The first line whose first word is
        /// ENDM ends the definition; every other line, a MACRO among them, is stored as body.
        /// </summary>
        void collectmacro(string src) {
            if (firstword(src) == "ENDM") makemacro = null;
            else appendmacro(pChar.FromString(src));
        }

        /// <summary>Runs the body in a scope of its own, each parameter an EQU of its argument.</summary>
        void expandmacro(Label m, ref pChar s, string errsrc, int errline) {
            var args = new List<string>();
            // insidemacro also counts REPT rounds, so this limit covers any mix of the two.
            if (insidemacro > 16) {
                errmsg = "Recursive MACRO not allowed.";
                return;
            }
            string rest = s.ToString();
            s = toend(s);
            int depth = 0, start = 0;
            // Splits the rest of the line at commas outside parentheses and quotes; the loop runs
            // one past the end with a virtual comma so the last argument is kept. Example:
            // foo(1,2), 'a,b', 3 gives three arguments, and an empty rest still gives one empty
            // argument.
            for (int i = 0; i <= rest.Length; i++) {
                char c = i < rest.Length ? rest[i] : ',';
                if (c == '"' || c == '\'') i = rest.IndexOf(c, i + 1) < 0 ? rest.Length - 1 : rest.IndexOf(c, i + 1);
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) {
                    args.Add(rest.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            string olderr = errmsg;
            int oldscope = scope;
            // Parameters and body labels live in a fresh scope whose parent is global, so the
            // caller's @labels are not visible inside.
            scope = newscope(0);
            insidemacro++;
            LinkItem line = m.line;
            // Each parameter becomes a local EQU of the matching argument text, or of empty text
            // when too few were passed; the loop ends at the separator that macro appended.
            for (int i = 0; line != null && line.buffer.IsSomething; line = line.next, i++) {
                Label p = definelabel(line.buffer.ToString(), labeltypes.EQUATE, true);
                if (p != null) p.line = new LinkItem(pChar.FromString(i < args.Count ? args[i] : ""));
            }
            // Body lines report their errors at the invoking line's file and number.
            for (line = line?.next; line != null; line = line.next) processline(line.buffer.ToString(), errsrc, errline);
            insidemacro--;
            scope = oldscope;
            // The body's lines recorded their own errors, so restoring errmsg leaves the invoking
            // line's state as before; s was moved to the end, so the arguments don't count as
            // extra characters.
            errmsg = olderr;
        }

        void rept(Label id, ref pChar s) {
            // Setting reptdepth makes processline hand the following lines to collectrept; a count
            // of zero or less never runs the body.
            reptcount = evalnext(ref s);
            reptdepth = 1;
            reptlines = new List<string>();
            reptlinenos = new List<int>();
        }

        /// <summary>Gathers lines up to the matching ENDR, then runs them reptcount times, each time in a new scope.</summary>
        void collectrept(string src, string errsrc, int errline) {
            string word = firstword(src);
            // Nested REPT lines are counted so that only the matching ENDR closes the block; inner
            // REPT and ENDR lines stay in the body.
            if (word == "REPT") reptdepth++;
            if (word != "ENDR" || --reptdepth > 0) {
                reptlines.Add(src);
                reptlinenos.Add(errline);
                return;
            }
            // The buffers are held in locals because a nested REPT run by the body replaces the
            // fields.
            List<string> lines = reptlines;
            List<int> linenos = reptlinenos;
            for (int n = reptcount; n > 0; n--) {
                int oldscope = scope;
                // Each round gets a child of the current scope, so outer labels stay visible,
                // while labels made in the body are local to that round because insidemacro makes
                // addlabel treat them as local.
                scope = newscope(scope);
                insidemacro++;
                for (int i = 0; i < lines.Count; i++) processline(lines[i], errsrc, linenos[i]);
                insidemacro--;
                scope = oldscope;
            }
        }

        void enumdir(Label id, ref pChar s) {
            // The address is saved only on entering, so a nested ENUM still returns to the address
            // before the first one. While nooutput is set, output advances addr but neither writes
            // nor moves filepos, and labels get no output offset.
            if (!nooutput) enumaddr = addr;
            addr = evalnext(ref s);
            nooutput = true;
        }

        void ende(Label id, ref pChar s) {
            if (!nooutput) {
                errmsg = "ENDE without ENUM.";
                return;
            }
            addr = enumaddr;
            nooutput = false;
        }

        /// <summary>
        /// The message goes through errmsg like any other error, so it is reported only on the
        /// final pass: ERROR "bad size" reports bad size, and an empty ERROR reports ERROR.
        /// </summary>
        void error(Label id, ref pChar s) {
            skipws(ref s);
            string text = s.ToString().Trim();
            s = toend(s);
            if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
            errmsg = text.Length > 0 ? text : "ERROR.";
        }
    }
}
