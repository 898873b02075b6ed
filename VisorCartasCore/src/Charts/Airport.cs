using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace VisorCartas.Charts
{
    /// <summary>
    /// Airport of a pack whose chart list is built lazily from the PDF files and subfolders under
    /// ChartsPath.
    /// </summary>
    public class Airport
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pack al que pertenece el aeropuerto.
        /// </summary>
        public ChartsPack Pack { get; set; }
        protected string country;
        protected string icao;
        protected string name;
        protected string chartsPath;
        protected List<Chart> charts;

        public static AlphanumComparatorFast comparator;

        public Airport()
        {
            comparator = new AlphanumComparatorFast();
        }

        /// <summary>
        /// Constructor que crea un objeto aeropuerto con su pack, país, código icao y nombre.
        /// </summary>
        public Airport(ChartsPack pack, string country, string icao, string name)
            : this()
        {
            Pack = pack;
            this.country = country;
            this.icao = icao;
            this.name = name;
        }

        /// <summary>
        /// País de pertenencia del aeropuerto.
        /// </summary>
        public string Country
        {
            get { return country; }
            set { country = value; }
        }
        /// <summary>
        /// Código ICAO del aeropuerto.
        /// </summary>
        public string Icao
        {
            get { return icao; }
            set { icao = value; }
        }
        /// <summary>
        /// Nombre del aeropuerto.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Ruta de los ficheros pdf del aeropuerto.
        /// </summary>
        public string ChartsPath
        {
            get { return chartsPath; }
            set { chartsPath = value; }
        }
        
        /// <summary>
        /// Devuelve la lista de cartas del aeropuerto. La primera vez se cargan los ficheros pdf
        /// y los subdirectorios de la ruta del aeropuerto, y la lista se ordena.
        /// </summary>
        public List<Chart> getCharts()
        {
            // The list is built once and cached, so later changes to ChartsPath or to the folder
            // contents are not picked up.
            if (charts == null)
            {
                // Built in a local list and cached only once loaded, so if reading the folder
                // throws, a later call tries again.
                List<Chart> charts = new List<Chart>();

                // Se cargan las cartas del aeropuerto
                if ((this.ChartsPath != null) && !(this.ChartsPath.Equals("")))
                {
                    // Reached only with a non-empty path. If no path is set, an empty list is
                    // cached. A folder that does not exist makes GetFiles throw.
                    DirectoryInfo airportDir = new DirectoryInfo(this.ChartsPath);
                    // Se cargan los ficheros de cartas de la ruta del aeropuerto
                    foreach (FileInfo file in airportDir.GetFiles("*.pdf"))
                    {
                        Chart chart = new Chart(Path.GetFileNameWithoutExtension(file.Name), file.DirectoryName, file.Name);
                        chart.Airport = this;
                        chart.Pack = Pack;
                        charts.Add(chart);
                    }

                    // Se cargan los subdirectorios de cartas de la ruta del aeropuerto
                    foreach (DirectoryInfo dir in airportDir.GetDirectories())
                    {
                        // Each subfolder becomes a node chart that holds its own contents, loaded
                        // recursively to any depth.
                        Chart subdirChart = new Chart(dir.Name);
                        subdirChart.Airport = this;
                        subdirChart.Pack = Pack;
                        charts.Add(subdirChart);

                        // Se cargan las cartas de cada subdirectorio de cartas del aeropuerto
                        subdirChart.addCharts(getCharts(dir));
                    }

                }

                // Ordena las cartas
                if ((charts != null) && (charts.Count > 0))
                {
                    // Files and folders are sorted together, so the order in which they were added
                    // does not matter.
                    charts.Sort(comparator);
                }
                this.charts = charts;

            }
            return charts;

        }
        /// <summary>
        /// Devuelve la lista de cartas contenidas en un directorio.
        /// </summary>
        /// <param name="directory">El objeto DirectoryInfo que representa el directorio del que se cargarán las cartas.</param>
        /// <returns>Un lista de objetos con las cartas encontradas en el directorio representado por directory.</returns>
        private List<Chart> getCharts(DirectoryInfo directory)
        {
            // This local list does not touch the cached field of the same name.
            List<Chart> charts = new List<Chart>();

            // Se cargan los subdirectorios
            foreach (DirectoryInfo d in directory.EnumerateDirectories())
            {
                Chart chart = new Chart(d.Name);
                chart.FullPath = directory.FullName;
                chart.Airport = this;
                chart.Pack = this.Pack;
                charts.Add(chart);

                // Recursion ends at folders with no subfolders. Each level is sorted on its own.
                chart.addCharts(getCharts(d));
            }

            // Se cargan los ficheros de cartas
            foreach (FileInfo f in directory.EnumerateFiles("*.pdf"))
            {
                Chart chart = new Chart(Path.GetFileNameWithoutExtension(f.Name), f.DirectoryName, f.Name);
                chart.Pack = this.Pack;
                chart.Airport = this;
                chart.Path = f.Directory.FullName;

                charts.Add(chart);
            }

            charts.Sort(comparator);

            return charts;
        }
    }

}
