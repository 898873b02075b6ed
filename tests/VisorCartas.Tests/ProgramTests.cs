/*
 * Tests license validation against a local license server on loopback, and the XML round trip of
 * the configuration. The license test starts one server per result code, points a new
 * LicenseController at it and returns the LicenseException it throws. The config test saves a
 * Config into a temp folder, reads it into a new object, then loads a partial file over that
 * object. It changes static URLs on Config and restores them in a finally block, because those
 * fields are shared by every test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using VisorCartas.controllers;
using VisorCartas.License;
using Xunit;

namespace VisorCartas.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Valida contra el servidor de licencias sustituto, que responde siempre con el código dado.
        /// </summary>
        private static LicenseException validateAgainst(int resultCode)
        {
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // the license server can bind that port number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            LicenseServer.LicenseServer server = new LicenseServer.LicenseServer(port, resultCode);
            try
            {
                LicenseController controller = new LicenseController();
                controller.Config = new Config();
                controller.LicenseManager = new LicenseManager();
                // The port here must match the one the server was given.
                controller.LicenseManager.ServerUrl = "http://127.0.0.1:" + port;
                controller.LicenseManager.Email = "piloto@correo.example";
                controller.LicenseManager.CurrentDevice.Name = "Portátil";
                // A validation that returns normally fails the test; the caught exception is
                // returned for the caller to inspect.
                return Assert.Throws<LicenseException>(() => controller.validateLicense());
            }
            finally
            {
                // Stopping in finally frees the port even when the assertion fails.
                server.Stop();
            }
        }

        [Fact]
        public void RefusedLicenceEndsInALicenseExceptionForEachBranch()
        {
            // Codes -1, -2 and -3 each reach their own message, and -9 must land on the generic
            // message while ErrorCode still carries -9.
            LicenseException expired = validateAgainst(-1);
            Assert.Equal(-1, expired.ErrorCode);
            Assert.StartsWith("Su licencia ha caducado.", expired.Message);

            LicenseException deviceRefused = validateAgainst(-2);
            Assert.Equal(-2, deviceRefused.ErrorCode);
            Assert.Equal("Se ha superado el número máximo de dispositivos para la licencia.", deviceRefused.Message);

            LicenseException trialRefused = validateAgainst(-3);
            Assert.Equal(-3, trialRefused.ErrorCode);
            Assert.Equal("Licencia rechazada por el servidor de pruebas (/licenses/createTrialLicense).", trialRefused.Message);

            LicenseException other = validateAgainst(-9);
            Assert.Equal(-9, other.ErrorCode);
            Assert.StartsWith("Error validando la licencia.", other.Message);
        }

        [Fact]
        public void ConfigRoundTripsThroughXmlConfig()
        {
            string restServiceUrl = Config.REST_SERVICE_URL, newUpdateUrl = Config.NEW_UPDATE_URL;
            using (TestLayout layout = new TestLayout())
            {
                try
                {
                    string file = Path.Combine(layout.Root, "config.xml");
                    Config config = new Config();
                    // The mixed-case email is expected back in lower case, so saving or loading
                    // lowercases it.
                    config.Email = "Piloto@Correo.example";
                    config.DeviceName = "Portátil";
                    config.WindowPosX = 10;
                    config.WindowHeight = 700;
                    config.WindowState = FormWindowState.Maximized;
                    config.AlternateSplitWidth = 321;
                    config.AirportListViewColumnIcaoWidth = 77;
                    config.LastCheckDate = new DateTime(2026, 12, 1, 10, 30, 0);
                    // The static URL is set only while saving and reset before loading, so the
                    // check below shows it was read back from the file.
                    Config.REST_SERVICE_URL = "http://127.0.0.1:8765";
                    new XmlConfig().saveConfig(config, file);
                    Config.REST_SERVICE_URL = restServiceUrl;

                    Config loaded = new Config();
                    new XmlConfig().loadConfig(loaded, file);
                    Assert.Equal(new object[] { "piloto@correo.example", "Portátil", 10, 700, FormWindowState.Maximized, 321, 77, new DateTime(2026, 12, 1, 10, 30, 0) },
                        new object[] { loaded.Email, loaded.DeviceName, loaded.WindowPosX, loaded.WindowHeight, loaded.WindowState, loaded.AlternateSplitWidth, loaded.AirportListViewColumnIcaoWidth, loaded.LastCheckDate });
                    Assert.Equal("http://127.0.0.1:8765", Config.REST_SERVICE_URL);

                    // A file holding only an email leaves the missing fields as they were:
                    // NEW_UPDATE_URL keeps its static value and AlternateSplitWidth keeps 321.
                    File.WriteAllText(file, "<config><email>a@b.example</email></config>");
                    new XmlConfig().loadConfig(loaded, file);
                    Assert.Equal(newUpdateUrl, Config.NEW_UPDATE_URL);
                    Assert.Equal(321, loaded.AlternateSplitWidth);
                }
                finally
                {
                    Config.REST_SERVICE_URL = restServiceUrl;
                    Config.NEW_UPDATE_URL = newUpdateUrl;
                }
            }
        }
    }
}
