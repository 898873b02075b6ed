namespace Updates
{
    /// <summary>
    /// Versión de un paquete o de un elemento de actualización.
    /// </summary>
    public interface IVersion
    {
        bool isNewerThan(IVersion other);

        bool isEqual(IVersion other);

        IVersion Clone();
    }
}
