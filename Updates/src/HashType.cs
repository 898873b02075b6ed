namespace Updates
{
    /// <summary>
    /// Algoritmo del resumen de un fichero; NONE no comprueba el fichero.
    /// </summary>
    public enum HashType
    {
        NONE,
        MD5,
        SHA1,
        SHA512
    }
}
