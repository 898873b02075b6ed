/*
 * Parses a line-based text index into a tree of Chart objects under one root, wraps that tree in a
 * single ChartsPack added to ChartPacks, and writes it back in the same format. The first line is
 * skipped on reading and holds the root name on writing. Lines starting with ";" open a category
 * or a "category/zone"; any other line is "url<TAB>file", a leaf under the latest category or
 * zone.
 */
using System;
using VisorCartas.Charts;
using System.IO;
using log4net;

namespace VisorCartas.Sources.Aena
{
    public class AenaTxtIndex : ChartsIndex
    {
        /// <summary>
        /// Set by each loadFile call; writeToFile writes its name as the header line, or an empty
        /// line if nothing was loaded.
        /// </summary>
        Chart rootChart;

        /// <summary>
        /// Lee el índice desde el fichero comprimido y cifrado de la fuente.
        /// </summary>
        public override void loadFile(Stream sr)
        {
            using (StreamReader reader = new StreamReader(sr, System.Text.Encoding.Default))
            {
                loadFile(reader);
            }
        }

        /// <summary>
        /// Carga el índice plano de una fuente de sólo texto plano
        /// </summary>
        /// <param name="sr"></param>
        public override void loadFile(StreamReader sr)
        {
            string line = null;
            int lineNumber = 1;
            string category = "";
            string zone = "";
            // Entry lines that appear before any header attach to this placeholder, which is never
            // added to the tree.
            Chart currentCategoryChart = new Chart();
            rootChart = new Chart("");
            rootChart.Name = "Aena";
            // El árbol leído se entrega al índice como un paquete de la carpeta de la fuente.
            ChartsPack pack = new ChartsPack(rootChart.Name, ".", ChartsPack.PackType.Routes);
            pack.Source = Source;

            // Salta la primera línea
            sr.ReadLine();

            try
            {
                while ((line = sr.ReadLine()) != null)
                {
                    lineNumber++;
                    if (line.StartsWith(";"))
                    {
                        if (line.IndexOf("/") > -1)
                        {
                            // Splits at the first slash after skipping "; ": in "; AD/LEMD" the
                            // slash is at 4, giving category "AD" (Substring(2, 2)) and zone
                            // "LEMD" (Substring(5, 4)); any later slashes in the zone become "-".
                            category = line.Substring(2, line.IndexOf("/") - 2);
                            zone = line.Substring(line.IndexOf("/") + 1, line.Length - line.IndexOf("/") - 1);
                            zone = zone.Replace("\t", "");
                            // Las barras separan directorios en windows
                            zone = zone.Replace("/", "-");

                            Chart zoneChart = new Chart(zone);
                            zoneChart.Pack = pack;
                            zoneChart.Path = category + "\\" + zone;

                            // If the current chart's parent has this category's name, the current
                            // chart is an earlier zone; stepping up makes the new zone its sibling
                            // rather than its child.
                            if (currentCategoryChart.Parent != null && currentCategoryChart.Parent.Name.Equals(category))
                            {
                                currentCategoryChart = currentCategoryChart.Parent;
                            }
                            currentCategoryChart.addChart(zoneChart);

                            currentCategoryChart = zoneChart;
                        }
                        else
                        {
                            // A header without a slash starts a new category directly under the
                            // root and clears the zone, so its entries get a path like "AD\".
                            category = line.Substring(2, line.Length - 2);
                            zone = "";
                            currentCategoryChart = new Chart(category);
                            currentCategoryChart.Pack = pack;
                            currentCategoryChart.Path = category;
                            rootChart.addChart(currentCategoryChart);
                        }

                    }
                    else
                    {
                        // Entry lines must contain a tab; otherwise the error is rethrown below
                        // with the line number.
                        if (line.IndexOf("\t") < 0)
                        {
                            throw new Exception("No se ha encontrado el tabulador");
                        }
                        string url = line.Substring(0, line.IndexOf("\t"));
                        if (line.Length - line.IndexOf("\t") - 1 < 0)
                        {
                            throw new Exception("No tiene el formato esperado");
                        }
                        // Takes everything after the first tab, drops further tabs and turns
                        // slashes into "-": "u1<TAB>A/B.pdf" gives url "u1" and file "A-B.pdf".
                        string file = line.Substring(line.IndexOf("\t") + 1, line.Length - line.IndexOf("\t") - 1);
                        file = file.Replace("\t", "");
                        // Las barras separan directorios en windows
                        file = file.Replace("/", "-");
                        Chart chart = new Chart(file);
                        chart.Path = category + "\\" + zone;
                        chart.File = file;
                        chart.Url = url;
                        chart.Pack = pack;
                        currentCategoryChart.addChart(chart);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the original message survives; its type and stack trace are dropped.
                throw new Exception("Línea " + lineNumber + " :" + (line == null ? "" : line) + ". Excepción: " + ex.Message);
            }
            // Only the root's direct children, the categories, become the pack's charts; each load
            // appends another pack without clearing earlier ones.
            pack.Charts.AddRange(rootChart.getCharts() ?? new System.Collections.Generic.List<Chart>());
            ChartPacks.Add(pack);
        }

        /// <summary>
        /// Escribe el índice en el formato de texto que lee loadFile, para que la fuente lo guarde
        /// comprimido y cifrado.
        /// </summary>
        public override void writeToFile(Stream stream)
        {
            using (StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.Default))
            {
                sw.WriteLine(rootChart == null ? "" : rootChart.Name);
                foreach (ChartsPack pack in ChartPacks)
                {
                    foreach (Chart category in pack.Charts)
                    {
                        writeToFile(sw, category.Name, category);
                    }
                }
            }
        }

        /// <summary>
        /// Children with non-null getCharts recurse under "header/name", and the others become
        /// "url&lt;TAB&gt;file" lines; loadFile splits headers with several slashes only at the
        /// first, turning the rest into "-".
        /// </summary>
        private void writeToFile(StreamWriter sw, string header, Chart folder)
        {
            sw.WriteLine("; " + header);
            foreach (Chart chart in folder.getCharts() ?? new System.Collections.Generic.List<Chart>())
            {
                if (chart.getCharts() != null)
                {
                    writeToFile(sw, header + "/" + chart.Name, chart);
                }
                else
                {
                    sw.WriteLine(chart.Url + "\t" + chart.File);
                }
            }
        }


    }
}
