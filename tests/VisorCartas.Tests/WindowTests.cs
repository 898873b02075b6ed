/*
 * Tests chart downloading, flight serialization and two WinForms views of chart packs. The
 * download tests build Chart trees in memory or point chart URLs at file URIs in a temp folder.
 * The form tests set a pack or source on a control and read back its fields and list rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VisorCartas.Charts;
using VisorCartas.Sources;
using Xunit;

namespace VisorCartas.Tests
{
    public class WindowTests
    {
        [Fact]
        public void DownloadListHasTheLeavesWithAUrlOnce()
        {
            ChartsPack pack = new ChartsPack("AD", "AD", ChartsPack.PackType.Airports);
            Chart folder = new Chart("LEMD") { Pack = pack };
            Chart adc = new Chart("ADC") { Url = "http://cartas.local/adc.pdf", File = "ADC.pdf", Pack = pack };
            folder.addChart(adc);
            folder.addChart(new Chart("Sin url") { File = "x.pdf", Pack = pack });
            Chart sub = new Chart("Salidas") { Pack = pack };
            sub.addChart(new Chart("SID") { Url = "http://cartas.local/sid.pdf", File = "SID.pdf", Pack = pack });
            folder.addChart(sub);

            // ADC is passed both directly and inside its folder, yet appears once; the leaf
            // without a URL and the folder nodes are left out, while SID is found one level
            // deeper.
            List<Chart> list = new ChartDownloader().generateDownloadList(new List<Chart> { folder, adc });

            Assert.Equal(new[] { "ADC", "SID" }, list.Select(c => c.Name));
        }

        [Fact]
        public void DownloadWarnsOnlyInTheBatchWithAFailedChart()
        {
            using (TestLayout layout = new TestLayout())
            {
                layout.File("pdf", "web", "adc.pdf");
                ChartsPack pack = new ChartsPack("AD", layout.Dir("AD"), ChartsPack.PackType.Routes);
                // File URIs avoid the network: adc.pdf exists in web/, pdc.pdf is never written,
                // so PDC fails.
                Chart adc = new Chart("ADC") { File = "ADC.pdf", Url = new Uri(Path.Combine(layout.Root, "web", "adc.pdf")).AbsoluteUri, Pack = pack };
                Chart missing = new Chart("PDC") { File = "PDC.pdf", Url = new Uri(Path.Combine(layout.Root, "web", "pdc.pdf")).AbsoluteUri, Pack = pack };
                // A WinForms synchronization context is installed on the test thread before the
                // downloader and its progress form are created.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                ChartDownloader downloader = new ChartDownloader();
                string last = null;
                // La ventana de progreso se cierra sola al acabar cada lote, tras anotar su último aviso.
                downloader.Completed += delegate
                {
                    Form form = Application.OpenForms.OfType<Updates.FormProgress>().Single();
                    last = (string)form.Controls.OfType<ListBox>().Single().Items.Cast<object>().Last();
                    // BeginInvoke queues the close rather than closing inside the event handler.
                    form.BeginInvoke((MethodInvoker)form.Close);
                };

                // The asserts right after the call read last, so the call returns only after
                // Completed has run; this batch holds the missing PDC and must end in the warning.
                downloader.downloadChartList(new List<Chart> { adc, missing });
                Assert.StartsWith("ATENCION!!", last);
                // A batch with only ADC ends in the normal message, so the warning does not carry
                // over, and the file lands in the pack folder under its File name.
                downloader.downloadChartList(new List<Chart> { adc });
                Assert.Equal("Descarga finalizada.", last);
                Assert.True(File.Exists(Path.Combine(layout.Root, "AD", "ADC.pdf")));
            }
        }

        [Fact]
        public void FlightSerializesThreeFieldsAndRefusesAMalformedLine()
        {
            Flight flight = new Flight();
            flight.Departure = new Airport(null, "España", "LEMD", "Madrid");
            flight.Alternate = new Airport(null, "España", "LEBL", "Barcelona");
            // The destination was never set, so its field is empty but still delimited, keeping
            // three fields.
            Assert.Equal("LEMD;;LEBL", flight.serialize());

            Flight read = new Flight();
            read.deserialize("LEMD;LEZL;LEBL");
            Assert.Equal(new[] { "LEMD", "LEZL", "LEBL" }, new[] { read.DepartureIcao, read.DestinationIcao, read.AlternateIcao });
            // Two fields are refused with this message, and the values read before remain, as
            // DestinationIcao shows.
            Exception e = Assert.ThrowsAny<Exception>(() => read.deserialize("LEMD;LEBL"));
            Assert.Equal("Formato incorrecto.", e.Message);
            Assert.Equal("LEZL", read.DestinationIcao);
        }

        [Fact]
        public void ChartsPackFormKeepsThePackFormatAndType()
        {
            ChartsPack pack = new ChartsPack("Helis", "/tmp", ChartsPack.PackType.Heliports, false);
            pack.Format = "Descripción_ICAO";
            using (FormChartsPack form = new FormChartsPack())
            {
                form.Pack = pack;
                Assert.Equal("Descripción_ICAO", form.getFormat());
                Assert.Equal(ChartsPack.PackType.Heliports, form.getPackType());
                Assert.Equal("Helis", form.tbName.Text);
                Assert.False(form.cbVisible.Checked);
            }
            using (FormChartsPack form = new FormChartsPack())
            {
                form.Pack = new ChartsPack("Rutas", "/tmp", ChartsPack.PackType.Routes) { Format = "Rutas/Otros" };
                // 'Rutas/Otros' is not kept as a format: getFormat returns 'ICAO - Descripción'
                // instead.
                Assert.Equal("ICAO - Descripción", form.getFormat());
                Assert.Equal("Rutas", form.tbName.Text);
            }
        }

        [Fact]
        public void SourcePanelListsThePacksWithTheirTypeText()
        {
            TestSource source = new TestSource();
            source.Index = new XmlIndex();
            source.Index.Source = source;
            source.Index.ChartPacks.Add(new ChartsPack("Aero", "/a", ChartsPack.PackType.Airports));
            source.Index.ChartPacks.Add(new ChartsPack("Rutas", "/r", ChartsPack.PackType.Routes, false));
            using (SourcePanel panel = new SourcePanel())
            {
                panel.Source = source;
                // Each row gives name, type text, a visibility mark ([X] when visible, [ ] when
                // created with false) and path; subitem 3 is left out of the comparison.
                Assert.Equal(new[] { "Aero|Aeropuertos|[X]|/a", "Rutas|Rutas/Otros|[ ]|/r" },
                    panel.packsListView.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Where((s, n) => n != 3).Select(s => s.Text))));
            }
        }
    }
}
