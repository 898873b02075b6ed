/*
 * A chart source whose packs are neither fixed nor downloadable.
 */
namespace VisorCartas.Sources.Local
{
    /// <summary>
    /// Fuente local
    /// </summary>
    internal class LocalSource : ChartsSource
    {
        public LocalSource()
        {
            // Both flags are switched off when the source is constructed.
            FixedPacks = false;
            Downloadable = false;
        }
    }
}
