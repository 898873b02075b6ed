using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using VisorCartas.License;

namespace VisorCartas.Sources
{
    public class SourcesLoader
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Ruta de las fuentes
        /// </summary>
        public string SourcesPath { get; set; }

        readonly string interfaceName = "VisorCartas.Sources.IChartsSource";

        private LicenseManager licenseManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="licenseManager">Realiza al gestión de licencia de la fuente</param>
        public SourcesLoader(LicenseManager licenseManager)
        {
            this.licenseManager = licenseManager;
        }

        /// <summary>
        /// Efectuar la carga de las fuentes
        /// </summary>
        /// <returns>Las fuentes cargadas</returns>
        public List<IChartsSource> LoadSources()
        {
            var sourcesList = new List<IChartsSource>();

            log.Info("Buscando fuentes en '" + SourcesPath + "'...");
            string[] directories = Directory.GetDirectories(SourcesPath);

            foreach (var item in directories)
            {
                IChartsSource source = LoadSource(item);
                if (source != null)
                {
                    sourcesList.Add(source);
                }
            }

            log.Info("Búsqueda de fuentes finalizada.");
            return sourcesList;
        }

        /// <summary>
        /// Efectuar la carga de la fuente
        /// </summary>
        /// <param name="path">Ruta de búsqueda</param>
        /// <returns>La fuente cargada</returns>
        private IChartsSource LoadSource(string path)
        {
            IChartsSource source = null;

            var assemblies = Directory.GetFiles(path, "*.dll", SearchOption.TopDirectoryOnly);
            foreach (var item in assemblies)
            {
                try
                {
                    Assembly a = Assembly.LoadFrom(item);

                    foreach (Type objType in a.GetTypes())
                    {
                        if (objType.IsClass && !objType.IsAbstract &&
                            objType.GetInterface(interfaceName) != null)
                        {
                            log.Info("Cargando fuente " + item + "->" + objType.FullName);
                            source = (IChartsSource)Activator.CreateInstance(objType);
                            if (item.LastIndexOf(Path.DirectorySeparatorChar) > -1)
                            {
                                source.SourcePath = item.Substring(0, item.LastIndexOf(Path.DirectorySeparatorChar));
                            }
                            source.LicenseManager = licenseManager;
                            source.loadSourceConfig();
                            source.loadSourceIndex();
                            log.Info("Fuente cargada.");
                            break;
                        }
                    }
                    if (source != null) break;
                }
                catch (Exception e)
                {
                    log.Warn("Error cargando fuente:" + e.ToString(), e);
                    // Una biblioteca que no se puede cargar se salta; un fallo de la propia fuente
                    // al leer su configuración o su índice sigue llegando al llamador.
                    if (source != null) throw e;
                }

            }
            return source;
        }
    }
}
