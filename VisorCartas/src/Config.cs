/*
 * Holds the viewer's settings in one object: window geometry, splitter and column widths, user
 * email and device name, plus static application-wide values such as file names and service
 * addresses. Setters record edits in a single ConfigurationChanged flag, and most of them raise it
 * only when the value really differs. loadConfiguration fills the object from CONFIG_FILE through
 * XmlConfig and then clears the flag, and saveConfiguration writes the object back through
 * XmlConfig. The constructor also sets the shared static comparator and starts the last check date
 * at the current time.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using VisorCartas.Charts;


namespace VisorCartas
{
    public class Config
    {
        /// <summary>
        /// Logger named after the Config type, used when loading the configuration fails.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Public static and not readonly, so any code can reassign these shared values at run
        /// time; every instance sees the same values.
        /// </summary>
        public static  string CHARTS_PATH = "cartas";

        public static  string EXEC = "VisorCartas.exe";
        public static  string VERSION = "Versión: 2.0";
        public static  string PRODUCT_ID = "1";
        public static  string APP_TEXT = "Visualizador de Cartas de Navegación";
        public static  string APP_COPYRIGHT = "(c) 2016 Northwind Labs";
        /// <summary>
        /// Format with three slots: the verb ({0}), the day count ({1}) and the noun ({2}), filled
        /// by getRemainingDaysString.
        /// </summary>
        public static  string REMAINING_DAYS_TEXT = "{0} {1} {2} de uso.";
        public static  string APP_WEBPAGE = "http://northwindlabs.example";
        public static  string SUPPORT_WEBPAGE = "http://support.northwindlabs.example";
        /// <summary>
        /// Passed as given, with no directory, to both XmlConfig.saveConfig and
        /// XmlConfig.loadConfig.
        /// </summary>
        public static  string CONFIG_FILE = "config.xml";
        public static  string REST_SERVICE_URL = "http://northwindlabs.example/visorcartas/services/v2";
        public static  string APP_HELP_PAGE = "http://northwindlabs.example/visorcartas/v2/help/help.html";
        public  static  string  NEW_UPDATE_URL = "http://northwindlabs.example/visorcartas/v2/update2.0.xml";
        private string appPath = "";
        private string email;
        private string deviceName;       
        private int airportListViewColumnIcaoWidth = 60;
        private int airportSplitWidth = 200;
        private int routesSplitWidth = 200;
        private int departureSplitWidth = 200;
        private int windowPosX;
        private FormWindowState windowState;
        private int windowWidth = 500;
        private int windowPosY;
        private int windowHeight = 500;        
        /// <summary>
        /// Starts at 14 and is read and written through Period.
        /// </summary>
        private int _period = 14;
        private DateTime _lastCheckDate;
        private int destinationSplitWidth = 200;
        private int alternateSplitWidth = 200;
        private string updateFileName;                        
        private string updateUrl;
        /// <summary>
        /// Static and shared by all instances, yet each Config constructor replaces it with a new
        /// comparator.
        /// </summary>
        public static  VisorCartas.Charts.AlphanumComparatorFast comparator;

        /// <summary>
        /// Dirty flag raised by the setters below and cleared by the constructor and after a
        /// successful load.
        /// </summary>
        private bool configurationChanged;


        public string Email
        {
            get
            {
                return email;
            }
            // A non-null email is stored in lower case and null is stored as is. The flag is
            // raised even when the new value equals the old one.
            set
            {
                if (value != null)
                {
                    email = value.ToLower();
                } else
                {
                    email = value;
                }
                configurationChanged = true;
            }
        }
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            // Raises the flag on every assignment, even with an unchanged value.
            set
            {
                deviceName = value;
                configurationChanged = true;
            }
        }
        public int WindowPosX
        {
            get
            {
                return windowPosX;
            }
            // Raises the flag only when the value differs. WindowPosY, the size properties, the
            // split widths, the ICAO column width and LastCheckDate follow the same pattern.
            set
            {
                if (windowPosX != value)
                {
                    windowPosX = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public FormWindowState WindowState
        {
            get
            {
                return windowState;
            }
            // Unlike its neighbours, this setter does not touch ConfigurationChanged, so a new
            // state alone does not mark the configuration as changed. Period and UpdateFileName
            // behave the same way.
            set
            {
                windowState = value;
            }
        }
        public int WindowPosY
        {
            get
            {
                return windowPosY;
            }
            set
            {
                if (windowPosY != value)
                {
                    windowPosY = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int WindowWidth
        {
            get
            {
                return windowWidth;
            }
            set
            {
                if (windowWidth != value)
                {
                    windowWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int WindowHeight
        {
            get
            {
                return windowHeight;
            }
            set
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }
        public DateTime LastCheckDate
        {
            get
            {
                return _lastCheckDate;
            }
            set
            {
                if (_lastCheckDate != value)
                {
                    _lastCheckDate = value;
                    ConfigurationChanged = true;
                }
            }
        }        
        public int DepartureSplitWidth
        {
            get
            {
                return departureSplitWidth;
            }
            set
            {
                if (departureSplitWidth != value)
                {
                    departureSplitWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int DestinationSplitWidth
        {
            get
            {
                return destinationSplitWidth;
            }
            set
            {
                if (destinationSplitWidth != value)
                {
                    destinationSplitWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int AlternateSplitWidth
        {
            get
            {
                return alternateSplitWidth;
            }
            set
            {
                if (alternateSplitWidth != value)
                {
                    alternateSplitWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int AirportListViewColumnIcaoWidth
        {
            get
            {
                return airportListViewColumnIcaoWidth;
            }
            set
            {
                if (airportListViewColumnIcaoWidth != value)
                {
                    airportListViewColumnIcaoWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int RoutesSplitWidth
        {
            get
            {
                return routesSplitWidth;
            }
            set
            {
                if (routesSplitWidth != value)
                {
                    routesSplitWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public int AirportSplitWidth
        {
            get
            {
                return airportSplitWidth;
            }
            set
            {
                if (airportSplitWidth != value)
                {
                    airportSplitWidth = value;
                    ConfigurationChanged = true;
                }
            }
        }
        public string UpdateFileName
        {
            get
            {
                return updateFileName;
            }
            set
            {                 
                updateFileName = value;
            }
        }
        public bool ConfigurationChanged
        {
            get
            {
                return configurationChanged;
            }
            set
            {
                configurationChanged = value;
            }
        }
        public string AppPath
        {
            get
            {
                return appPath;
            }
            set
            {
                // The static string.Equals accepts null on either side, so moving from or to a
                // null path still counts as a change.
                if (!string.Equals(value, appPath))
                {
                    appPath = value;
                    ConfigurationChanged = true;
                }
            }
        }
        
        public Config()
        {
            // Clears the flag. The field assignment below skips the LastCheckDate setter, so
            // building the object leaves it unchanged.
            ConfigurationChanged = false;
            // Reassigns the static comparator, which replaces any comparator created by an earlier
            // Config.
            comparator = new AlphanumComparatorFast();
            _lastCheckDate = DateTime.Now;
        }
        /// <summary>
        /// Picks the singular or plural Spanish words from the count. For example, 1 gives "Queda 1
        /// día de uso." and 5 gives "Quedan 5 días de uso.", while 0 and negative counts take the
        /// plural forms.
        /// </summary>
        public string getRemainingDaysString(DateTime date)
        {
            int remainingDays = getRemainingDays(date);
            return String.Format(Config.REMAINING_DAYS_TEXT, (remainingDays == 1 ? "Queda" : "Quedan"), remainingDays, (remainingDays == 1 ? "día" : "días"));
        }
        /// <summary>
        /// Counts whole days until date and adds one, so any remaining part of a day counts as a
        /// full day. A date 3 days and 5 hours ahead gives 3 + 1 = 4. A date 10 hours past gives 0
        /// + 1 = 1, because TimeSpan.Days truncates toward zero, and 30 hours past gives -1 + 1 =
        /// 0.
        /// </summary>
        public int getRemainingDays(DateTime date)
        {
            int remainingDays = 0;
            try
            {
                remainingDays = date.Subtract(DateTime.Now).Days + 1;
            }
            catch (Exception e)
            {
                // On an error the user sees a message box and the method returns 0.
                MessageBox.Show("Error calculando fecha:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return remainingDays;
        }
        /// <summary>
        /// Returns a fixed executable name and does not query the system.
        /// </summary>
        public static string getDefaultBrowser()
        {
            return "iexplore.exe";
        }
        /// <summary>
        /// Hands the whole object to XmlConfig. The flag is not cleared here, so callers that track
        /// saves must reset ConfigurationChanged themselves.
        /// </summary>
        public void saveConfiguration()
        {
            XmlConfig config = new XmlConfig();
            config.saveConfig(this, Config.CONFIG_FILE);
        }
        public void loadConfiguration()
        {
            try
            {
                // Sets the application folder from the executable's location before reading the
                // file. It writes the field directly, so the AppPath setter does not raise the
                // flag.
                String loc = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                if (loc != null)
                {
                    appPath = loc;
                }

                XmlConfig config = new XmlConfig();
                config.loadConfig(this, Config.CONFIG_FILE);
                // Clearing the flag after the load makes the values just read count as unchanged,
                // whatever the load did to the flag. If loading throws, this line is skipped and
                // the flag keeps its earlier value.
                ConfigurationChanged = false;
            }
            catch (Exception e)
            {
                // Failures are logged with the exception and shown to the user but not rethrown.
                // Settings read before the failure keep their loaded values, and the rest keep
                // their defaults.
                log.Error("Error cargando configuracion: "+e.Message,e);
                MessageBox.Show("Error cargando configuracion:" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
