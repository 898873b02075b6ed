/*
 * Checks the local source, whose index.xml lists packs by absolute folder path and whose charts
 * are the PDF files found there. Airports come from folder names split by the pack format, and
 * files and subfolders become charts and groups. The tests also save changed packs and read them
 * back with a new manager.
 */
using System.IO;
using System.Linq;
using VisorCartas.Charts;
using VisorCartas.Sources;
using Xunit;

namespace VisorCartas.Tests
{
    public class LocalSourceTests
    {
        private static ChartsManager load(TestLayout layout)
        {
            ChartsManager manager = new ChartsManager();
            manager.ChartsPath = Path.Combine(layout.Root, "cartas");
            manager.loadChartsSources(TestLayout.Licensed(5));
            return manager;
        }

        private static TestLayout layOut()
        {
            TestLayout layout = new TestLayout();
            layout.Source("Local");
            // The two numbered files check the sort: 2 must come before 10.
            layout.File("", "aero", "LEMD - Madrid", "10.pdf");
            layout.File("", "aero", "LEMD - Madrid", "2.pdf");
            layout.File("", "aero", "LEMD - Madrid", "Salidas", "SID 1.pdf");
            // No " - " separator, so this folder yields no airport.
            layout.Dir("aero", "Sin separador");
            layout.File("", "rutas", "ENR 1.pdf");
            layout.File("", "rutas", "Norte", "ENR 2.pdf");
            // Aero splits folder names as ICAO - Descripción; Rutas has an empty format and lists
            // its files and folders directly.
            layout.File("<index source='Local' date='01/01/2016 00:00:00'>\n"
                + "<pack name='Aero' type='Aeropuertos' path='" + Path.Combine(layout.Root, "aero") + "' visible='True' format='ICAO - Descripción'>\n</pack>\n"
                + "<pack name='Rutas' type='Rutas/Otros' path='" + Path.Combine(layout.Root, "rutas") + "' visible='True' format=''>\n</pack>\n"
                + "</index>\n", "cartas", "sources", "Local", "index.xml");
            return layout;
        }

        [Fact]
        public void LoadsAirportsRoutesAndChartsOfTheLocalSource()
        {
            using (TestLayout layout = layOut())
            {
                // A file in another source folder that is not an assembly does not stop the Local
                // source from loading.
                layout.File("no es una biblioteca", "cartas", "sources", "Rota", "Rota.dll");
                ChartsManager manager = load(layout);

                Airport airport = Assert.Single(manager.getAirports(true));
                Assert.Equal("LEMD", airport.Icao);
                Assert.Equal("Madrid", airport.Name);
                // Numbers sort by value, files come before folders, and the .pdf extension is
                // dropped from names.
                Assert.Equal(new[] { "2", "10", "Salidas" }, airport.getCharts().Select(c => c.Name));
                Assert.Equal("SID 1", airport.getCharts()[2].getCharts().Single().Name);
                Assert.Equal(new[] { "ENR 1", "Norte" }, manager.getRoutesCharts(true).Select(c => c.Name));
                Chart folder = manager.getRoutesCharts(true)[1];
                folder.updateStatus();
                // A folder of existing files reports Exists.
                Assert.Equal(ChartStatus.Exists, folder.ChartStatus);
                Assert.Empty(manager.getAirports(false));
            }
        }

        [Fact]
        public void SavedPacksReadBackOnANewLoad()
        {
            using (TestLayout layout = layOut())
            {
                ChartsManager manager = load(layout);
                ChartsSource source = (ChartsSource)manager.Sources.Single();
                source.Name = "Local d'Ana";
                // Quotes, apostrophes, angle brackets and ampersands check escaping in the saved
                // XML.
                source.Description = "Cartas <propias> & 'otras'";
                source.Index.ChartPacks[0].Visible = false;
                ChartsPack pack = new ChartsPack("Helis d'Ana", Path.Combine(layout.Root, "helis"), ChartsPack.PackType.Heliports);
                pack.Format = "Descripción_ICAO";
                source.Index.ChartPacks.Add(pack);
                source.fireSourceChangedEvent();
                manager.saveConfiguration();

                ChartsSource loaded = (ChartsSource)load(layout).Sources.Single();
                Assert.Equal("Local d'Ana", loaded.Name);
                Assert.Equal("Cartas <propias> & 'otras'", loaded.Description);
                // Pack order, type and visibility survive the save, with types read back as enum
                // names.
                Assert.Equal(new[] { "Aero|Airports|False", "Rutas|Routes|True", "Helis d'Ana|Heliports|True" },
                    loaded.Index.ChartPacks.Select(p => p.Name + "|" + p.Type + "|" + p.Visible));
                Assert.Equal("Descripción_ICAO", loaded.Index.ChartPacks[2].Format);
                // The absolute path of the new pack is kept as given.
                Assert.Equal(Path.Combine(layout.Root, "helis"), loaded.Index.ChartPacks[2].Path);
            }
        }
    }
}
