/*
 * Starts the chart viewer. It configures log4net, loads the saved settings and builds the license
 * and chart managers. It hands them, with an update manager, to the launcher window's controller,
 * then runs that window's message loop. Each manager is created once here and shared by reference,
 * so the controller and the update manager see the same license state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net.Config;
using Updates;
using VisorCartas.controllers;
using VisorCartas.License;

namespace VisorCartas
{
    static class Program
    {
        /// <summary>
        /// Arranque: registro, configuración, gestores y ventana de inicio.
        /// </summary>
        [STAThread]
        static void Main()
        {
            XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Config config = new Config();
            config.loadConfiguration();
            LicenseManager licenseManager = new LicenseManager();
            // Read after loadConfiguration, since XmlConfig.loadConfig can overwrite this static
            // address.
            licenseManager.ServerUrl = Config.REST_SERVICE_URL;
            licenseManager.CurrentDevice.Name = config.DeviceName;
            ChartsManager chartsManager = new ChartsManager();
            chartsManager.ChartsPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Config.CHARTS_PATH);

            FormLauncher launcher = new FormLauncher();
            FormLauncherController controller = new FormLauncherController();
            controller.UpdateManager = new UpdateManager(launcher);
            controller.UpdateManager.LicenseManager = licenseManager;
            controller.Config = config;
            controller.LicenseManager = licenseManager;
            controller.ChartsManager = chartsManager;
            launcher.Controller = controller;
            Application.Run(launcher);
        }
    }
}
