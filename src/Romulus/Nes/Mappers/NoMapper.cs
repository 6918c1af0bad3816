namespace Romulus.Nes.Mappers
{
    /// <summary>Stands for a ROM without known bank switching.</summary>
    public class NoMapper
    {
    }
}
