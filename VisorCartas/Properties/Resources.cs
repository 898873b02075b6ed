using System.Drawing;

namespace VisorCartas.Properties
{
    /// <summary>
    /// Recursos incrustados en el programa. plane_grey es una imagen en blanco que ocupa el lugar
    /// del dibujo original, que no está disponible.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap plane_grey
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("VisorCartas.Properties.plane_grey.png")); }
        }
    }
}
