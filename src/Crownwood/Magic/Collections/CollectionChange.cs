namespace Crownwood.Magic.Collections
{
    /// <summary>
    /// Event signatures for clear/change notifications.
    /// </summary>
    public delegate void CollectionChange(int index, object value);
    /// <summary>
    /// Carries no arguments, unlike CollectionChange with its index and value.
    /// </summary>
    public delegate void CollectionClear();

}
