/*
 * Checks how the Aena source reads its index: an encrypted, gzip-compressed file keyed by the
 * license, and a tab-separated text form of that index. Each test builds a throwaway folder tree
 * with TestLayout, loads a ChartsManager over its cartas folder with a license id and inspects the
 * single source found. Files are written with the key of license 5, so loading with 6 must fail.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using VisorCartas.Charts;
using VisorCartas.License;
using VisorCartas.Sources;
using VisorCartas.Sources.Aena;
using Xunit;

namespace VisorCartas.Tests
{
    public class AenaSourceTests
    {
        /// <summary>
        /// The license id decides the key that loadChartsSources gets for encrypted indexes.
        /// </summary>
        private static ChartsManager loadManager(TestLayout layout, int licenseId)
        {
            ChartsManager manager = new ChartsManager();
            manager.ChartsPath = Path.Combine(layout.Root, "cartas");
            manager.loadChartsSources(TestLayout.Licensed(licenseId));
            return manager;
        }

        private static ChartsSource load(TestLayout layout, int licenseId)
        {
            return (ChartsSource)loadManager(layout, licenseId).Sources.Single();
        }

        /// <summary>
        /// Índice de Aena con un paquete AD, comprimido y cifrado con la clave de la licencia 5.
        /// </summary>
        private static void writeIndex(TestLayout layout)
        {
            TestSource writer = new TestSource();
            writer.Index = new XmlIndex();
            writer.Index.Source = writer;
            writer.Index.ChartPacks.Add(new ChartsPack("AD", "./AD", ChartsPack.PackType.Airports));
            // Written where the Aena source looks for its index, with the key of license 5.
            writer.Index.writeToZipEncryptedFile(Path.Combine(layout.Root, "cartas", "sources", "Aena", "indexAena.dat"), TestLayout.Licensed(5).generateEncryptionKey());
        }

        private static TestLayout layOut()
        {
            TestLayout layout = new TestLayout();
            layout.Source("Aena");
            layout.File("<package key='Aena' version='1.0.0' description='d'></package>", "cartas", "sources", "Aena", "updateAena.xml");
            return layout;
        }

        [Fact]
        public void AenaSourceLoadsItsEncryptedIndexWithTheLicenceKey()
        {
            using (TestLayout layout = layOut())
            {
                // Before any index file exists the source still loads, with no packs.
                Assert.Empty(load(layout, 5).Index.ChartPacks);

                writeIndex(layout);

                ChartsSource source = load(layout, 5);
                Assert.Equal("Aena", source.Name);
                Assert.True(source.Downloadable);
                Assert.Equal("AD", source.Index.ChartPacks.Single().Name);
                // License 6 yields another key, so decrypting fails with an error whose message
                // contains "corrupto".
                Exception e = Assert.ThrowsAny<Exception>(() => load(layout, 6));
                Assert.Contains("corrupto", e.Message);
            }
        }

        [Fact]
        public void SavedAenaIndexStaysEncrypted()
        {
            using (TestLayout layout = layOut())
            {
                writeIndex(layout);
                ChartsManager manager = loadManager(layout, 5);
                ((ChartsSource)manager.Sources.Single()).Index.ChartPacks.Single().Visible = false;
                manager.saveConfiguration();

                // Finding the hidden flag after reloading with license 5 shows the saved index is
                // still read through the keyed, compressed path.
                Assert.False(load(layout, 5).Index.ChartPacks.Single().Visible);
            }
        }

        private static AenaTxtIndex readTxt(string text)
        {
            AenaTxtIndex index = new AenaTxtIndex();
            // Reads plain text, without the compression and encryption the source file has.
            index.loadFile(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            return index;
        }

        [Fact]
        public void AenaTxtIndexLoadsFromTheEncryptedFileAndItsChartsResolveUnderTheSource()
        {
            using (TestLayout layout = layOut())
            {
                // source.xml tells the Aena source to read indexAena.dat with AenaTxtIndex.
                string dir = layout.File("<source name='Aena' active='True'><index name='indexAena.dat' type='VisorCartas.Sources.Aena.AenaTxtIndex'/></source>", "cartas", "sources", "Aena", "source.xml");
                dir = Path.GetDirectoryName(dir);
                // Bytes pass through EncryptedStream first and then GZipStream, so the file holds
                // compressed ciphertext. Disposing from the inside out flushes both layers before
                // the file closes.
                using (FileStream fs = new FileStream(Path.Combine(dir, "indexAena.dat"), FileMode.Create))
                using (GZipStream gs = new GZipStream(fs, CompressionMode.Compress))
                using (EncryptedStream es = new EncryptedStream(gs, TestLayout.Licensed(5).generateEncryptionKey()))
                {
                    // The first line is a header. A "; AD" line opens a category, "; AD/LEMD
                    // Madrid" a group inside it, and each URL, tab, name line adds a chart to the
                    // last group.
                    byte[] text = Encoding.Default.GetBytes("cabecera\n; AD\n; AD/LEMD Madrid\nhttp://a/1.pdf\tLEMD/ADC\nhttp://a/2.pdf\tLEMD PDC\n; AD/LEBL\nhttp://a/3.pdf\tLEBL ADC\n");
                    es.Write(text, 0, text.Length);
                }
                ChartsManager manager = loadManager(layout, 5);

                Chart category = ((ChartsSource)manager.Sources.Single()).Index.ChartPacks.Single().Charts.Single();
                Assert.Equal("AD", category.Name);
                Assert.Equal(new[] { "LEMD Madrid", "LEBL" }, category.getCharts().Select(z => z.Name));
                Chart chart = category.getCharts()[0].getCharts()[0];
                // The name LEMD/ADC becomes the file name LEMD-ADC, the slash replaced by a
                // hyphen.
                Assert.Equal("LEMD-ADC", chart.File);
                Assert.Equal("http://a/1.pdf", chart.Url);
                layout.File("pdf", "cartas", "sources", "Aena", "Aena", "AD", "LEMD Madrid", "LEMD-ADC");
                // The chart resolves under the source folder as Aena/AD/LEMD Madrid/LEMD-ADC, the
                // category and group names becoming folders.
                Assert.Equal(Path.Combine(dir, "Aena", "AD", "LEMD Madrid", "LEMD-ADC"), Path.GetFullPath(Path.Combine(chart.FullPath, chart.File)));
                Assert.Equal("Aena", manager.getRoutesCharts(true).Single().Name);
                manager.synchronizeSources();
                // With the file created above in place, synchronizing marks the chart Updated.
                Assert.Equal(ChartStatus.Updated, chart.ChartStatus);

                ((ChartsSource)manager.Sources.Single()).Index.ChartPacks.Single().Visible = false;
                manager.saveConfiguration();
                // After saving, a fresh load still reads the text index, with chart order and URLs
                // intact.
                category = ((ChartsSource)loadManager(layout, 5).Sources.Single()).Index.ChartPacks.Single().Charts.Single();
                Assert.Equal(new[] { "LEMD-ADC", "LEMD PDC" }, category.getCharts()[0].getCharts().Select(c => c.File));
                Assert.Equal("http://a/3.pdf", category.getCharts()[1].getCharts().Single().Url);
            }
        }

        [Fact]
        public void AenaTxtIndexNamesTheLineWithoutATab()
        {
            Exception e = Assert.ThrowsAny<Exception>(() => readTxt("cabecera\n; AD\nsin tabulador\n"));
            Assert.StartsWith("Línea 3 :sin tabulador.", e.Message);
        }
    }
}
