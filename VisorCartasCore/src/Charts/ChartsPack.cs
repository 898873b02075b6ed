/*
 * Describes one chart pack of a source: its name, folder path, type, visibility and a naming
 * format. It also turns the folder on disk into Airport or Chart objects. Setters for Visible,
 * Path, Name and Type notify the owning source and move a Saved pack to Modified, while Format
 * only notifies. getAirports splits each subfolder name using the separator taken from Format,
 * getCharts builds a sorted tree of folders and PDF files, and updateStatus walks the pack's
 * Charts list, asking each chart to check the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using System.Reflection;
using VisorCartas.Sources;

namespace VisorCartas.Charts
{
    public class ChartsPack
    {
        public string Key { get; set; }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /** Lista de tipos de paquetes */
        public static string[] PackTypeStrings = {"Aeropuertos", "Helipuertos", "Rutas/Otros" };
        /// <summary>
        /// The first three values index PackTypeStrings by their numeric value, and getPackType
        /// maps only those three labels back to a value.
        /// </summary>
        public enum PackType
        {
            Airports = 0,
            Heliports = 1,
            Routes = 2,
            PDFIndex = 3,
            PDFDirectory = 4
        }

        /// <summary>
        /// A New pack stays New through edits; only Saved turns into Modified when a tracked
        /// property changes.
        /// </summary>
        public enum StateType
        {
            New = 0,
            Modified = 1,
            Saved = 2
        }

        public StateType State { get; set; }
        public DateTime Date { get; set; }
        public ChartsSource Source { get; set; }
        private string format = "";
        private bool visible = true;
        private string path;
        private ChartsPack.PackType type;
        private string name;

        protected List<Chart> charts;
        public static AlphanumComparatorFast comparator;

        /// <summary>
        /// Visible is assigned before any Source exists, so no change event fires. State is still
        /// New at that point, so the Saved check does not change it either.
        /// </summary>
        public ChartsPack()
        {
            Visible = true;
            charts = new List<Chart>();
            State = StateType.New;
            comparator = new AlphanumComparatorFast();
        }
        public ChartsPack(string name, string path, PackType type) : this()
        {
            Name = name;
            Path = path;
            Type = type;
        }
        public ChartsPack(string name, string path, PackType type, bool visible) : this(name, path, type)
        {
            this.Visible = visible;
        }
        public ChartsPack(string key) : this()
        {
            Key = key;
        }

        public List<Chart> Charts
        {
            get
            {
                return charts;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }

            // Notifies the source, if there is one, and marks a saved pack as modified; a New or
            // already Modified pack keeps its state.
            set
            {
                visible = value;
                if (Source != null)
                {
                    Source.fireSourceChangedEvent();
                }
                if (State == StateType.Saved)
                {
                    State = StateType.Modified;
                }
            }
        }

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
                if (Source != null)
                {
                    Source.fireSourceChangedEvent();
                }
                if (State == StateType.Saved)
                {
                    State = StateType.Modified;
                }
            }
        }

        public string FullPath
        {
            get
            {
                if (Source != null && Source.SourcePath != null)
                {
                    // Path.Combine returns Path unchanged when it is rooted, so an absolute pack
                    // path ignores the source path.
                    return System.IO.Path.Combine(Source.SourcePath, Path);
                }
                return Path;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                if (Source != null)
                {
                    Source.fireSourceChangedEvent();
                }
                if (State == StateType.Saved)
                {
                    State = StateType.Modified;
                }
            }
        }

        public ChartsPack.PackType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
                if (Source != null)
                {
                    Source.fireSourceChangedEvent();
                }
                if (State == StateType.Saved)
                {
                    State = StateType.Modified;
                }
            }
        }

        public string Format
        {
            get
            {
                return format;
            }

            // Unlike the other setters, a format change notifies the source but leaves State as it
            // is.
            set
            {
                format = value;
                if (Source != null)
                {
                    Source.fireSourceChangedEvent();
                }
            }
        }

        /// <summary>
        /// Maps the type's numeric value to its label, so Heliports, value 1, yields Helipuertos.
        /// </summary>
        public string getStringType()
        {
            return PackTypeStrings[(int)Type];
        }

        /// <summary>
        /// True only when the folder at FullPath exists at the time of the call; nothing about its
        /// contents is checked.
        /// </summary>
        public bool isValid()
        {
            bool isValid = false;
            DirectoryInfo packDir = new DirectoryInfo(FullPath);
            if (packDir.Exists)
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Format gives the order of the ICAO code and the description in folder names; an empty
        /// Format gives empty parts.
        /// </summary>
        public string getFormatFirstPart()
        {
            string firstPart = "";
            if (!Format.Equals(""))
            {
                if (Format.StartsWith("ICAO"))
                {
                    firstPart = "ICAO";
                }
                else
                {
                    firstPart = "Descripción";
                }
            }
            return firstPart;
        }

        /// <summary>
        /// Takes the text between the two tokens. For ICAO - Descripción, IndexOf(Descripción) is
        /// 7, so Substring(4, 3) gives ' - '. For Descripción_ICAO, 11 is the length of Descripción
        /// and IndexOf(ICAO) is 12, which gives '_'.
        /// </summary>
        public string getFormatSeparator()
        {
            string separator = "";
            if (!Format.Equals(""))
            {
                if (Format.StartsWith("ICAO"))
                {
                    separator = Format.Substring(4, Format.IndexOf("Descripción") - 4);
                }
                else
                {
                    separator = Format.Substring(11, Format.IndexOf("ICAO") - 11);
                }
            }
            return separator;
        }

        public string getFormatSecondPart()
        {
            string secondPart = "";
            if (!Format.Equals(""))
            {
                if (Format.StartsWith("ICAO"))
                {
                    secondPart = "Descripción";
                }
                else
                {
                    secondPart = "ICAO";
                }
            }
            return secondPart;
        }

        /// <summary>
        /// Each subfolder becomes one Airport whose ChartsPath is that subfolder. Folders whose
        /// names do not fit Format are logged and left out of the returned list.
        /// </summary>
        public List<Airport> getAirports()
        {
            List<Airport> airports = new List<Airport>();
            DirectoryInfo dirObj = new DirectoryInfo(FullPath);
            if (dirObj.Exists)
            {
                List<String> errors = new List<String>();
                foreach (System.IO.DirectoryInfo subDir in dirObj.EnumerateDirectories())
                {
                    try
                    {
                        String folderName = subDir.Name;
                        String firstPart, separator, secondPart;
                        // With ICAO first, the split uses the first separator, so LEMD - Madrid
                        // gives LEMD and Madrid. With the description first it uses the last
                        // separator, so Madrid Barajas_LEMD with '_' gives LEMD and Madrid
                        // Barajas, and any separator inside the description stays in it.
                        if (Format.StartsWith("ICAO"))
                        {
                            separator = getFormatSeparator();
                            firstPart = folderName.Substring(0, folderName.IndexOf(separator));
                            secondPart = folderName.Substring(folderName.IndexOf(separator) + separator.Length, folderName.Length - firstPart.Length - separator.Length);
                        }
                        else
                        {
                            separator = getFormatSeparator();
                            secondPart = folderName.Substring(0, folderName.LastIndexOf(separator));
                            firstPart = folderName.Substring(folderName.LastIndexOf(separator) + separator.Length, folderName.Length - secondPart.Length - separator.Length);
                        }

                        // In both orders the ICAO part is passed before the description, each
                        // trimmed of surrounding spaces.
                        Airport airport = new Airport(this, "España", firstPart.Trim(), secondPart.Trim());
                        airport.ChartsPath = subDir.FullName;
                        airports.Add(airport);
                    }
                    catch (Exception ex)
                    {
                        String sPath = subDir.FullName;
                        // Long paths are cut to their last 25 characters behind an ellipsis for
                        // the message text.
                        if (sPath.Length > 25)
                        {
                            sPath = "..." + sPath.Substring(sPath.Length - 25, 25);
                        }
                        errors.Add("'" + sPath + "' no tiene el formato: " + Format);
                        log.Warn("No se ha podido cargar aeropuerto '" + subDir.Name + "': " + ex.Message, ex);
                    }
                }
                
            }
            return airports;
        }

        /// <summary>
        /// Returns an empty list when the folder is missing. The result is returned only and is not
        /// stored in Charts.
        /// </summary>
        public List<Chart> getCharts()
        {
            List<Chart> charts = new List<Chart>();
            DirectoryInfo dirObj = new DirectoryInfo(FullPath);
            if (dirObj.Exists)
            {
                charts = getCharts(dirObj);
            }
            return charts;
        }

        /// <summary>
        /// Subfolders become folder charts whose FullPath is the parent directory and whose
        /// children come from recursing into them. PDF files become leaf charts named without their
        /// extension. Each level is sorted with the alphanumeric comparator, so ADC 2 comes before
        /// ADC 10: the equal text chunks tie, and the shorter digit run 2 sorts first.
        /// </summary>
        private List<Chart> getCharts(DirectoryInfo directory)
        {
            List<Chart> charts = new List<Chart>();
            foreach (System.IO.DirectoryInfo subDir in directory.EnumerateDirectories())
            {
                Chart chart = new Chart(subDir.Name);
                chart.FullPath = directory.FullName;
                chart.Pack = this;
                charts.Add(chart);
                chart.addCharts(getCharts(subDir));
            }
            foreach (System.IO.FileInfo file in directory.EnumerateFiles("*.pdf"))
            {
                Chart chart = new Chart(System.IO.Path.GetFileNameWithoutExtension(file.Name), file.DirectoryName, file.Name);
                chart.Pack = this;
                chart.Path = file.Directory.FullName;
                charts.Add(chart);
            }
            charts.Sort(comparator);
            return charts;
        }

        /// <summary>
        /// Serialises the pack passed as the argument, which need not be this one, as a single
        /// self-closing element. Text values go through Util.encode, while Type and Visible are
        /// written as their enum and bool text, such as Airports and True.
        /// </summary>
        public string toXml(ChartsPack pack)
        {
            string xml = "<pack "
                + "name='" + Util.encode(pack.Name) + "' "
                + "type='" + pack.Type + "' "
                + "path='" + Util.encode(pack.Path) + "' "
                + "visible='" + pack.Visible + "' "
                + "format='" + Util.encode(pack.Format) + "'/>";
            return xml;
        }

        /// <summary>
        /// Matches the display labels exactly, case included, and throws for any other text.
        /// </summary>
        public static ChartsPack.PackType getPackType(string aType)
        {
            if (PackTypeStrings[0].Equals(aType))
            {
                return ChartsPack.PackType.Airports;
            }
            else if (PackTypeStrings[1].Equals(aType))
            {
                return ChartsPack.PackType.Heliports;
            }
            else if (PackTypeStrings[2].Equals(aType))
            {
                return ChartsPack.PackType.Routes;
            }
            throw new Exception("Tipo de paquete '" + aType + "' no es correcto");
        }

        public void updateStatus()
        {
            foreach (Chart chart in charts)
            {
                updateStatus(chart);
            }
        }

        /// <summary>
        /// Children of a folder whose directory is missing (status New) are not visited, because
        /// their files cannot exist either. Those children keep whatever status they had before.
        /// </summary>
        private void updateStatus(Chart chart)
        {
            chart.updateStatus();
            if (chart.getCharts() != null && chart.ChartStatus != ChartStatus.New)
            {
                foreach (Chart subChart in chart.getCharts())
                {
                    updateStatus(subChart);
                }
            }
        }
    }

}
