using System;
using System.IO;
using System.Reflection;
using VisorCartas.License;

namespace VisorCartas.Sources
{
    class IndexLoader
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Ubicación de las cartas
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Ruta de la aplicación
        /// </summary>
        public string AppPath { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public IndexLoader()
        {
            AppPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Efectuar la carga inicial
        /// </summary>
        /// <param name="type">Clase de la fuente</param>
        /// <returns>La fuente cargada</returns>
        public ChartsIndex LoadIndex(string type)
        {
            log.Debug("Buscando clase '" + type + "'...");

            ChartsIndex index = null;

            //Efectúo la búsqueda en la ruta indicada
            index = LoadIndex(SourcePath, type);

            //Si no se encuentra, efectúo la búsqueda en la ruta de la aplicación
            if (index == null)
                index = LoadIndex(AppPath, type);

            log.Debug("Clase '" + type + "' buscada.");

            return index;
        }

        /// <summary>
        /// Efectuar la carga
        /// </summary>
        /// <param name="type">Clase de la fuente</param>
        /// <returns>La fuente cargada</returns>
        private ChartsIndex LoadIndex(string path, string type)
        {
            ChartsIndex index = null;

            if (path == null || type == null)
                return index;

            string[] assemblies = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);

            foreach (var item in assemblies)
            {
                try
                {
                    Assembly a = Assembly.LoadFrom(item);
                    Type objType = a.GetType(type);

                    if (objType != null && objType.IsClass && !objType.IsAbstract)
                    {
                        log.Debug("Cargando " + item + "->" + objType.FullName);
                        index = (ChartsIndex)Activator.CreateInstance(objType);
                        index.Type = type;
                        log.Debug("Carga completada");
                        break;
                    }
                }
                catch (Exception e)
                {
                    log.Warn("Error cargando índice: " + e.Message, e);
                }
            }

            return index;
        }
    }
}
