/*
 * Enumerations for the assembler: expression operators, seek origins, operand addressing modes,
 * expression precedence levels and kinds of symbol-table entry.
 */
namespace Asm6 {
    enum operators {
        NOOP,
        EQUAL,
        NOTEQUAL,
        GREATER,
        GREATEREQ,
        LESS,
        LESSEQ,
        PLUS,
        MINUS,
        MUL,
        DIV,
        MOD,
        AND,
        XOR,
        OR,
        ANDAND,
        OROR,
        LEFTSHIFT,
        RIGHTSHIFT
    };

    enum SEEK {
        SET,
        CUR,
        END
    }

    /// <summary>
    /// Backed by byte, so each addressing mode takes a value from 0 to 12 in declaration order.
    /// </summary>
    public enum optypes : byte {
        ACC,
        IMM,
        IND,
        INDX,
        INDY,
        ZPX,
        ZPY,
        ABSX,
        ABSY,
        ZP,
        ABS,
        REL,
        IMP
    };

    enum prectypes {
        WHOLEEXP, ORORP, ANDANDP, ORP, XORP, ANDP,
        EQCOMPARE, COMPARE, SHIFT, PLUSMINUS, MULDIV, UNARY
    };

    public enum labeltypes {
        LABEL,
        VALUE,
        EQUATE,
        MACRO,
        RESERVED
    }
}
