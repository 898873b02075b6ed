using System.Drawing;
using System.Windows.Forms;

namespace Updates
{
    /// <summary>
    /// Lo que se actualiza con UpdateManager: el programa o una fuente de cartas.
    /// </summary>
    public interface IUpdatable
    {
        string ApplicationName { get; }

        Icon ApplicationIcon { get; }

        /// <summary>
        /// Índice de actualización: una URL o un fichero.
        /// </summary>
        string ApplicationUpdateIndexPath { get; }

        /// <summary>
        /// Carpeta donde se instalan los elementos y se guarda el paquete instalado.
        /// </summary>
        string ApplicationPath { get; }

        /// <summary>
        /// Ventana sobre la que se muestra el progreso; null para no mostrarlo.
        /// </summary>
        Form Context { get; }
    }
}
