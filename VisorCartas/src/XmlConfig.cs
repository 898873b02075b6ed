/*
 * Persists Config as a flat XML document. saveConfig writes one child element per setting under a
 * config root, and loadConfig walks the root's children and assigns each known name back. Both
 * methods also carry the two static service addresses, so a loaded address replaces the built-in
 * one for the whole process and is written again on the next save. Numbers and the window state
 * are stored as text and parsed on load, and the last check date uses a round-trip format.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace VisorCartas
{
    /// <summary>
    /// Guarda y lee en XML los ajustes de Config, un elemento por ajuste. Las entradas
    /// restServiceUrl y newUpdateUrl, si están, apuntan el servidor de licencias y el índice de
    /// actualizaciones a otra dirección; si no, quedan las del código.
    /// </summary>
    public class XmlConfig
    {
        /// <summary>
        /// Overwrites the file; disposing the writer at the end of the using block flushes and
        /// closes it.
        /// </summary>
        public void saveConfig(Config config, string file)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                writer.WriteStartElement("config");
                // Null strings are saved as empty elements, so they come back as empty strings,
                // not null.
                writer.WriteElementString("email", config.Email ?? "");
                writer.WriteElementString("deviceName", config.DeviceName ?? "");
                writer.WriteElementString("windowPosX", config.WindowPosX.ToString());
                writer.WriteElementString("windowPosY", config.WindowPosY.ToString());
                writer.WriteElementString("windowWidth", config.WindowWidth.ToString());
                writer.WriteElementString("windowHeight", config.WindowHeight.ToString());
                // Saved as the enum member name and rebuilt by Enum.Parse on load.
                writer.WriteElementString("windowState", config.WindowState.ToString());
                writer.WriteElementString("airportListViewColumnIcaoWidth", config.AirportListViewColumnIcaoWidth.ToString());
                writer.WriteElementString("airportSplitWidth", config.AirportSplitWidth.ToString());
                writer.WriteElementString("routesSplitWidth", config.RoutesSplitWidth.ToString());
                writer.WriteElementString("departureSplitWidth", config.DepartureSplitWidth.ToString());
                writer.WriteElementString("destinationSplitWidth", config.DestinationSplitWidth.ToString());
                writer.WriteElementString("alternateSplitWidth", config.AlternateSplitWidth.ToString());
                writer.WriteElementString("period", config.Period.ToString());
                // The round-trip format keeps the DateTimeKind, which loadConfig restores with
                // DateTimeStyles.RoundtripKind.
                writer.WriteElementString("lastCheckDate", config.LastCheckDate.ToString("o", CultureInfo.InvariantCulture));
                writer.WriteElementString("updateFileName", config.UpdateFileName ?? "");
                writer.WriteElementString("restServiceUrl", Config.REST_SERVICE_URL);
                writer.WriteElementString("newUpdateUrl", Config.NEW_UPDATE_URL);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Los ajustes que no están en el fichero conservan su valor.
        /// </summary>
        public void loadConfig(Config config, string file)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external entities named in the file are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.Load(file);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                string value = node.InnerText;
                // Unknown element names fall through and are ignored; a name given twice keeps its
                // last value.
                switch (node.Name)
                {
                    case "email": config.Email = value; break;
                    case "deviceName": config.DeviceName = value; break;
                    // Parsing uses the current culture, as ToString did on save. A malformed value
                    // throws and stops the loop, and settings read before it stay applied.
                    case "windowPosX": config.WindowPosX = int.Parse(value); break;
                    case "windowPosY": config.WindowPosY = int.Parse(value); break;
                    case "windowWidth": config.WindowWidth = int.Parse(value); break;
                    case "windowHeight": config.WindowHeight = int.Parse(value); break;
                    case "windowState": config.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), value); break;
                    case "airportListViewColumnIcaoWidth": config.AirportListViewColumnIcaoWidth = int.Parse(value); break;
                    case "airportSplitWidth": config.AirportSplitWidth = int.Parse(value); break;
                    case "routesSplitWidth": config.RoutesSplitWidth = int.Parse(value); break;
                    case "departureSplitWidth": config.DepartureSplitWidth = int.Parse(value); break;
                    case "destinationSplitWidth": config.DestinationSplitWidth = int.Parse(value); break;
                    case "alternateSplitWidth": config.AlternateSplitWidth = int.Parse(value); break;
                    case "period": config.Period = int.Parse(value); break;
                    case "lastCheckDate": config.LastCheckDate = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); break;
                    case "updateFileName": config.UpdateFileName = value; break;
                    // Assigns the static field, so every later reader of Config.REST_SERVICE_URL
                    // sees this address.
                    case "restServiceUrl": Config.REST_SERVICE_URL = value; break;
                    case "newUpdateUrl": Config.NEW_UPDATE_URL = value; break;
                }
            }
        }
    }
}
