namespace CarControl.DataStorage
{
    public interface IIdentifiable<out T>
    {
        /// <summary>
        /// T is covariant, so a typed entity can be read as identifiable of a base type.
        /// </summary>
        T Id { get; }
    }
}
