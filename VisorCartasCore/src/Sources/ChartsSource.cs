using System;
using System.IO;
using log4net;
using System.Reflection;
using VisorCartas.Charts;
using System.Xml;
using VisorCartas.License;

namespace VisorCartas.Sources
{
    /// <summary>
    /// Implementa la clase para representar una fuente de cartas, que cuenta con sus propios 
    /// archivos de índice, etc. Cada índice distinto de fuente de cartas tendrá que derivar de esta
    /// clase.
    /// </summary>
    public abstract class ChartsSource : IChartsSource
    {
        /// <summary>
        /// Nombre del archivo de configuración de la fuente de cartas. En la ruta donde radica la fuente.
        /// </summary>
        private static String CONFIG_FILE = "source.xml";
        /// <summary>
        /// The logger is named after the declaring type, found by reflection, so log settings for
        /// this class apply to every derived source.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger
                                               (MethodBase.GetCurrentMethod().DeclaringType);

        protected String name;
        protected String description;
        protected LicenseManager licenseManager;
        /// <summary>
        /// Public and static, so one comparator is shared by every source; nothing here assigns it,
        /// so it stays null until set elsewhere.
        /// </summary>
        public static AlphanumComparatorFast comparator;
        private Boolean configurationChanged;

        private ChartsIndex index;


        public string SourcePath { get; set; }
        public string IndexFileName { get; set; }
        public string ImageName { get; set; }
        public bool FixedPacks { get; set; }
        public bool Downloadable { get; set; }
        public bool Updatable { get; set; }
        protected bool active { get; set; }
        public string UpdateUrl { get; set; }
        public string LocalUpdateFile { get; set; }

        /// <summary>
        /// Indica si el gestor de la configuración de las fuentes de cartas debe volver a guardar la configuración.
        /// </summary>
        public event EventHandler SourceChanged;

        public LicenseManager LicenseManager
        {
            get { return licenseManager; }
            set { licenseManager = value; }
        }

        /// <summary>
        /// Estado actual de si la configuración ha variado con respecto a lo guardado en disco.
        /// Su valor se modifica mediante la invocación al método fireSourceChanged.
        /// </summary>
        public Boolean ConfigurationChanged
        {
            // Setting this directly does not raise SourceChanged; only fireSourceChangedEvent does
            // both.
            get { return configurationChanged; }
            set { configurationChanged = value; }
        }

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                // Every assignment, even of the same value, marks the configuration as changed and
                // raises SourceChanged.
                name = value;
                fireSourceChangedEvent();
            }
        }

        public String Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                fireSourceChangedEvent();
            }
        }

        public Boolean Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
                fireSourceChangedEvent();
            }
        }

        public ChartsIndex Index
        {
            get
            {
                return index;

            }
            set
            {
                // Unlike Name or Active, assigning the index does not raise SourceChanged.
                index = value;
            }
        }


        public ChartsSource() {
            // Defaults only; loadConfig never reads these three flags from source.xml, so derived
            // sources must set them.
            FixedPacks = true;  // Por defecto asumimos que los packs son fijos, no se pueden añadir
            Downloadable = false; // Por defecto no se puede descargar.
            Updatable = false; // por defecto no se puede actualizar.
        }

        public virtual void loadSourceConfig()
        {
            // With no SourcePath the method does nothing and the current settings stay as they
            // are.
            if (SourcePath != null)
            {
                StreamReader sr = null;
                try
                {
                    // No encoding is given, so the reader detects a byte order mark and otherwise
                    // reads UTF-8, which matches what saveSourceConfig writes.
                    sr = new StreamReader(Path.Combine(SourcePath, CONFIG_FILE));
                    String xml = sr.ReadToEnd();
                    loadConfig(xml);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (sr != null)
                    {
                        try
                        {
                            sr.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        public virtual void saveSourceConfig() {
            StreamWriter sw = null;
            try
            {
                // Overwrites source.xml completely; false means no append.
                sw = new StreamWriter(Path.Combine(SourcePath, CONFIG_FILE), false, System.Text.Encoding.UTF8);
                saveConfig(sw);
                // The early Close flushes before the index is saved, and the second Close in
                // finally has no effect on a closed writer.
                sw.Close();
            }
            catch (Exception e)
            {
                // Errors are logged and then rethrown, so callers still see the failure and the
                // index is not saved.
                log.Error("Error guardando source.xml:"+e.Message,e);
                throw e;
            }
            finally
            {
                if (sw != null)
                {
                    try
                    {
                        sw.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // The index is written only after the config has been saved, and only if that save
            // threw nothing.
            saveSourceIndex();
        }

        /// <summary>
        /// Guarda el índice de la fuente de cartas, si éste es válido (no es null).
        /// </summary>
        protected virtual void saveSourceIndex()
        {
            if (this.Index != null)
            {
                StreamWriter sw = null;
                try
                {
                    // IndexFileName comes from the name attribute of the index node in loadConfig;
                    // if it is null, Path.Combine throws.
                    sw = new StreamWriter(Path.Combine(SourcePath, this.IndexFileName), false, System.Text.Encoding.UTF8);
                    // Goes to the StreamWriter overload; index types that do not override it throw
                    // NotImplementedException here.
                    Index.writeToFile(sw);
                    sw.Close();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (sw != null)
                    {
                        try
                        {
                            sw.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        protected virtual void saveConfig(StreamWriter sw)
        {
            // Values are escaped, so an apostrophe, less-than sign or ampersand in a name,
            // description or URL reads back through loadConfig.
            sw.Write("<source name='" + Util.encode(this.Name) + "'");
            if (this.Description != null)
            {
                sw.Write(" description='" + Util.encode(this.Description) + "'");
            }
            // Boolean.ToString writes True or False, which Boolean.Parse in loadConfig reads back.
            sw.Write(" active='" + this.Active + "'");
            if (this.ImageName != null)
            {
                sw.Write(" image='" + Util.encode(this.ImageName) + "'");
            }
            sw.WriteLine(">");
            // The update element is written only when there is a non-empty URL and a local file,
            // so a source with just one of them loses it on the next save.
            if (UpdateUrl != null && !UpdateUrl.Equals("") && LocalUpdateFile != null)
            {
                sw.Write("<update localFile='" + Util.encode(LocalUpdateFile) + "'");
                sw.WriteLine(" url='" + Util.encode(UpdateUrl) + "'/>");
            }
            if (Index != null)
            {
                sw.WriteLine("<index name='" + Util.encode(Index.Name) + "' type='" + Index.Type + "'/>");
            }
            sw.WriteLine("</source>");
        }

        /// <summary>
        /// Implementa la carga de la configuración de las fuentes de cartas.
        /// </summary>
        /// <returns>La propia instancia de fuente de cartas modificada.</returns>
        protected virtual ChartsSource loadConfig(String xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);
            // coger nodo fuente
            XmlNode sourceNode = xmlDoc.DocumentElement.SelectSingleNode("/source");
            // nombre de la fuente
            this.name = sourceNode.Attributes["name"].Value;
            // descripcion
            if (sourceNode.Attributes["description"] != null)
            {
                this.description = sourceNode.Attributes["description"].Value;
            }
            else
            {
                // This placeholder is saved as the real description on the next saveSourceConfig.
                this.description = "- No se ha encontrado descripción -";
            }
            // coger imagen por defecto de la fuente
            if (sourceNode.Attributes["image"] != null)
            {
                this.ImageName = sourceNode.Attributes["image"].Value;
            }
            // coger si la fuente está activa
            if (sourceNode.Attributes["active"] != null)
            {
                // Writes the field, not the property, so loading does not raise SourceChanged; the
                // same holds for name and description.
                this.active = Boolean.Parse(sourceNode.Attributes["active"].Value);
            }

            // Esta sección podría no existir
            XmlNode updateNode = xmlDoc.DocumentElement.SelectSingleNode("/source/update");
            if (updateNode != null)
            {
                // Leyendo la URL de descarga de la actualización
                if (updateNode.Attributes["url"] != null)
                {
                    UpdateUrl = updateNode.Attributes["url"].Value;
                }
                // Leyendo la ruta de instalación de la actualización
                if (updateNode.Attributes["localFile"] != null)
                {
                    LocalUpdateFile = updateNode.Attributes["localFile"].Value;
                }

            }

            // coger nodo de índice
            XmlNode indexNode = xmlDoc.DocumentElement.SelectSingleNode("/source/index");
            if (indexNode != null)
            {
                // coger tipo de índice
                String tipo = indexNode.Attributes["type"].Value;
                // cargarlo mediante el gestor de índices disponibles en el sistema
                IndexLoader carga = new IndexLoader();
                carga.SourcePath = this.SourcePath;
                // An unknown type gives null, and the exception below then stops the load.
                ChartsIndex cIndex = carga.LoadIndex(tipo);
                if (cIndex != null)
                {
                    // coger nombre de índice y asignarle en el objeto índice
                    String indiceName = indexNode.Attributes["name"].Value;
                    cIndex.Name = indiceName;
                    // asignar los paquetes en sí mismo
                    IndexFileName = indiceName;
                    // asociar el índice a esta misma fuente de cartas
                    cIndex.Source = this;
                    // asignar el índice a esta carta
                    Index = cIndex;
                }
                else
                {
                    // en caso contrario, lanzar excepción
                    throw new Exception("No se ha encontrado el índice: " + tipo);
                }
            }

            return this;
        }

        public virtual void generateIndex()
        {
            throw new NotImplementedException("ChartsSource.generateIndex not implemented");
        }

        public virtual void loadSourceIndex()
        {
            log.Info("Cargando índice de la fuente...");
            // A missing licence stops the load before any file is opened.
            if(this.LicenseManager == null || this.LicenseManager.License == null)
            {
                throw new Exception("No se ha encontrado la licencia al cargar la fuente.");
            }

            // - Cargar índice en sí mismo.
            if (this.SourcePath != null && Index != null  && Index.Name != null)
            {
                // Reads a plain text file with the system ANSI code page, while saveSourceIndex
                // writes UTF-8.
                Index.loadFile(Path.Combine(this.SourcePath, Index.Name));
            }

            log.Info("Índice de la fuente cargado.");

        }

        #region Gestión de eventos para actualización
        /// <summary>
        /// Invoca el manejador de eventos para indicar que se ha modificado la configuración
        /// de alguna propiedad de la fuente de cartas. De este modo se puede skippear la 
        /// recarga de las propiedades de la fuente cuando no ha habido ninguna actualización
        /// en sus atributos.
        /// </summary>
        public void fireSourceChangedEvent()
        {
            this.ConfigurationChanged = true;
            // The handler is read twice, so a subscriber removed on another thread between the
            // check and the call could cause a null call.
            if (SourceChanged != null)
            {
                SourceChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
