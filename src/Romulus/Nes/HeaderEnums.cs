namespace Romulus.Nes
{
    public enum Mirroring
    {
        Horizontal,
        Vertical,
        FourScreen,
    }

    /// <summary>TV system; the order matches the header editor's combo box items.</summary>
    public enum PalMode
    {
        NTSC = 0,
        Dual = 1,
        PAL = 2,
        Dual2 = 3,
    }

    /// <summary>iNES mapper numbers. Underscores in a name are shown as spaces.</summary>
    public enum MapperType : byte
    {
        NROM = 0,
        MMC1 = 1,
        UNROM = 2,
        CNROM = 3,
        MMC3 = 4,
        MMC5 = 5,
        FFE_F4xxx = 6,
        AOROM = 7,
        FFE_F3xxx = 8,
        MMC2 = 9,
        MMC4 = 10,
        Color_Dreams = 11,
        CPROM = 13,
        FFE_F8xxx = 17,
        Jaleco_SS8806 = 18,
        Namco_163 = 19,
        Konami_VRC4 = 21,
        Konami_VRC2a = 22,
        Konami_VRC2b = 23,
        Konami_VRC6 = 24,
        Irem_G101 = 32,
        Taito_TC0190 = 33,
        BNROM = 34,
        Tengen_RAMBO1 = 64,
        Irem_H3001 = 65,
        GNROM = 66,
        Sunsoft_3 = 67,
        Sunsoft_4 = 68,
        Sunsoft_FME7 = 69,
        Camerica = 71,
        Konami_VRC7 = 85,
    }
}
