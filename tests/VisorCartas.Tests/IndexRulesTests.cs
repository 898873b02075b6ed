/*
 * Exercises XmlIndex and the chart model around it. It covers the encrypted zip round trip,
 * parsing packs, groups and charts from XML, splitting pack folder names by a format string, and
 * pack type names. It also checks chart status derived from file presence against the index date.
 * Indexes are built in memory with TestSource owners, and file-based cases work inside a
 * disposable TestLayout folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using VisorCartas.Charts;
using VisorCartas.Sources;
using Xunit;

namespace VisorCartas.Tests
{
    public class IndexRulesTests
    {
        /// <summary>
        /// Links index and source in both directions, so code holding either one can reach the
        /// other.
        /// </summary>
        private static XmlIndex newIndex(ChartsSource source)
        {
            XmlIndex index = new XmlIndex();
            index.Source = source;
            source.Index = index;
            return index;
        }

        private static XmlIndex read(string xml)
        {
            XmlIndex index = newIndex(new TestSource());
            index.loadFile(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            return index;
        }

        [Fact]
        public void EncryptedZipIndexReadsBackOnlyWithItsKey()
        {
            using (TestLayout layout = new TestLayout())
            {
                TestSource source = new TestSource();
                source.Name = "Aena";
                ChartsPack pack = new ChartsPack("AD", "./AD", ChartsPack.PackType.Routes);
                // The ? and & in the URL check that escaping survives the encrypted round trip.
                pack.Charts.Add(new Chart("LEMD ADC") { Url = "http://cartas.local/a?x=1&y=2" });
                newIndex(source).ChartPacks.Add(pack);
                string file = Path.Combine(layout.Root, "index.dat");
                source.Index.writeToZipEncryptedFile(file, "567");

                XmlIndex loaded = newIndex(new TestSource());
                loaded.loadZipEncryptedFile(file, "567");
                Chart chart = loaded.ChartPacks.Single().Charts.Single();
                Assert.Equal("LEMD ADC", chart.Name);
                Assert.Equal("http://cartas.local/a?x=1&y=2", chart.Url);

                // A different key must not read the file back.
                Assert.ThrowsAny<Exception>(() => newIndex(new TestSource()).loadZipEncryptedFile(file, "890"));
            }
        }

        [Fact]
        public void XmlIndexReadsGroupsAndCharts()
        {
            // g is a group and c a chart, each with n as its name and u as its URL; the pack type
            // is given by its Spanish label.
            XmlIndex index = read("<index source='S' date='x'>"
                + "<pack name='P' type='Helipuertos' path='p' visible='false'>"
                + "<g n='AD'><c n='LEMD/ADC' u='u1'/><g n='SID'><c n='S1' u='u2'/></g></g><c n='Suelta' u='a&amp;b'/>"
                + "</pack></index>");

            ChartsPack pack = index.ChartPacks.Single();
            Assert.Equal(ChartsPack.PackType.Heliports, pack.Type);
            Assert.False(pack.Visible);
            // With no format attribute the pack reports "Rutas/Otros".
            Assert.Equal("Rutas/Otros", pack.Format);
            // Loose charts come before groups, whatever their order in the XML.
            Assert.Equal(new[] { "Suelta", "AD" }, pack.Charts.Select(c => c.Name));
            Assert.Equal("a&b", pack.Charts[0].Url);
            Chart group = pack.Charts[1];
            Assert.Equal("LEMD-ADC", group.getCharts()[0].Name);
            // The slash in LEMD/ADC turns into a hyphen, and the file name adds .pdf.
            Assert.Equal("LEMD-ADC.pdf", group.getCharts()[0].File);
            Assert.Equal("S1", group.getCharts()[1].getCharts().Single().Name);
            // Nested groups keep a Parent link to the group that holds them.
            Assert.Same(group, group.getCharts()[1].Parent);
        }

        [Fact]
        public void PackFormatParsesBothOrdersAndSkipsFoldersWithoutTheSeparator()
        {
            using (TestLayout layout = new TestLayout())
            {
                layout.Dir("p", "Madrid Barajas_LEMD");
                layout.Dir("p", "Sin");
                ChartsPack pack = new ChartsPack("P", "./p", ChartsPack.PackType.Airports);
                pack.Source = new TestSource { SourcePath = layout.Root };
                // The format names the parts of a folder name in order: description, separator _,
                // then ICAO. So Madrid Barajas_LEMD gives the name Madrid Barajas and the ICAO
                // LEMD.
                pack.Format = "Descripción_ICAO";
                Assert.True(pack.isValid());

                // Sin has no separator and is skipped, leaving one airport.
                Airport airport = Assert.Single(pack.getAirports());
                Assert.Equal("LEMD", airport.Icao);
                Assert.Equal("Madrid Barajas", airport.Name);
                Assert.Equal("_", pack.getFormatSeparator());
                Assert.Equal("Descripción", pack.getFormatFirstPart());
                pack.Format = "ICAO - Descripción";
                // The parts swap with the order, and the separator may be several characters.
                Assert.Equal(new[] { "ICAO", " - ", "Descripción" }, new[] { pack.getFormatFirstPart(), pack.getFormatSeparator(), pack.getFormatSecondPart() });
            }
        }

        [Fact]
        public void UnknownPackTypeIsRefused()
        {
            Exception e = Assert.ThrowsAny<Exception>(() => ChartsPack.getPackType("Mapas"));
            Assert.Equal("Tipo de paquete 'Mapas' no es correcto", e.Message);
        }

        [Fact]
        public void ChartStatusComparesTheFileWithTheIndexDate()
        {
            using (TestLayout layout = new TestLayout())
            {
                XmlIndex index = newIndex(new TestSource());
                ChartsPack pack = new ChartsPack("P", Path.Combine(layout.Root, "AD"), ChartsPack.PackType.Routes);
                pack.Source = index.Source;
                Chart group = new Chart("LEMD");
                group.Pack = pack;
                Chart chart = new Chart("ADC") { File = "ADC.pdf", Pack = pack };
                group.addChart(chart);
                pack.Charts.Add(group);

                index.CreationDate = DateTime.Now.AddDays(-1);
                chart.updateStatus();
                // The index dates from yesterday and the file is missing, so the status is New.
                Assert.Equal(ChartStatus.New, chart.ChartStatus);

                layout.File("", "AD", "LEMD", "ADC.pdf");
                chart.updateStatus();
                // The file now exists and is newer than the index, so it is Updated, and the group
                // takes the same status.
                Assert.Equal(ChartStatus.Updated, chart.ChartStatus);
                Assert.Equal(ChartStatus.Updated, group.ChartStatus);

                index.CreationDate = DateTime.Now.AddDays(1);
                // With the index dated tomorrow the file is older than it, and pack.updateStatus
                // carries the new status down to the chart: Old.
                pack.updateStatus();
                Assert.Equal(ChartStatus.Old, chart.ChartStatus);
            }
        }
    }
}
