/*
 * Presents the Aena chart source, marked as fixed-pack, downloadable and updatable. On every index
 * load it first runs an update check through an UpdateManager built on itself, then reads the
 * index from the source folder with a key from LicenseManager. Saving writes the index back to the
 * same path with a newly generated key. The remaining properties feed the update machinery: a
 * display name, no icon or form, the source folder as application path, and the update index file
 * inside that folder.
 */
using System;
using System.Reflection;
using log4net;
using System.Drawing;
using VisorCartas.Charts;
using System.IO;
using Updates;
using log4net.Config;

namespace VisorCartas.Sources.Aena
{
    public class AenaSource : ChartsSource, IChartsUpdatableSource, IUpdatable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Null until doUpdate or updateIndex creates it; doUpdate replaces it on each call.
        /// </summary>
        private Updates.UpdateManager updateManager = null;

        private string updateFileName = "updateAena.xml";

        public AenaSource()
            : base()
        {
            name = "Aena";

            FixedPacks = true;
            Downloadable = true;
            Updatable = true;
        }


        /// <summary>
        /// Busca actualizaciones para la fuente
        /// </summary>
        private void doUpdate()
        {
            // A new manager is built on every load and given the current LicenseManager before the
            // check runs.
            updateManager = new UpdateManager(this);
            updateManager.LicenseManager = LicenseManager;

            log.Info("Buscando actualizaciones de la fuente de Aena...");
            updateManager.DoUpdate();
            log.Info("Búsqueda de actualizaciones terminada.");
        }

        /// <summary>
        /// Carga el fichero que contiene la lista de charts existentes
        /// </summary>
        public override void loadSourceIndex()
        {
            doUpdate();

            // If the folder, the index or its name is missing, nothing is read and no error is
            // raised.
            if (SourcePath != null && Index != null && Index.Name != null)
            {
                string key = LicenseManager.generateEncryptionKey();
                try
                {
                    // A missing index file only logs a warning and leaves the index as it was.
                    if (File.Exists(Path.Combine(SourcePath, Index.Name)))
                    {
                        Index.loadZipEncryptedFile(Path.Combine(SourcePath, Index.Name), key);
                    }
                    else
                    {
                        log.Warn("No se ha encontrado el índice de aena: " + Path.Combine(SourcePath, Index.Name));
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error cargando índice de Aena", ex);
                    // Any failure while reading is logged with its details, then replaced by a
                    // generic message that does not carry the original as inner exception.
                    throw new Exception("El índice de Aena está corrupto o no tiene una licencia válida para abrirlo.");
                }
            }
        }

        /// <summary>
        /// El índice se guarda comprimido y cifrado con la clave de la licencia, como lo lee
        /// loadSourceIndex.
        /// </summary>
        protected override void saveSourceIndex()
        {
            if (SourcePath != null && Index != null && Index.Name != null)
            {
                Index.writeToZipEncryptedFile(Path.Combine(SourcePath, Index.Name), LicenseManager.generateEncryptionKey());
            }
        }

        public void updateIndex()
        {
            // Only creates the manager when none exists; no update check runs here.
            if (updateManager == null)
            {
                updateManager = new UpdateManager(this);
            }
        }

        public string ApplicationName
        {
            get { return "Fuente de Aena"; }
        }

        public Icon ApplicationIcon
        {
            get { return null;  }
        }

        public string ApplicationUpdateIndexPath
        {
            get { return Path.Combine(SourcePath, updateFileName); }
        }

        public string ApplicationPath
        {
            get { return SourcePath; }
        }

        public System.Windows.Forms.Form Context
        {
            get { return null; }
        }
    }
}
