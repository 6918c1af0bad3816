namespace SolteLio
{
    /// <summary>
    /// Mapper documentation texts, one static string property per mapper, named "_" and the mapper
    /// number in three digits (_004). HeaderEditor finds them by reflection.
    /// </summary>
    class MapperDocs
    {
    }
}
