/*
 * Runs the launcher's startup sequence on a BackgroundWorker thread: it checks for updates,
 * validates the license, loads chart sources and synchronizes them with local folders. Each stage
 * reports its status through ReportProgress with a CurrentThreadState. The outcome is left in
 * DoWorkEventArgs.Result as Continue, Restart or Abort. A failed update check or a failed
 * synchronization is shown to the user but does not stop the sequence, while license or
 * source-loading failures abort it. UpdateManager, Config, LicenseManager and ChartsManager must
 * be set before start is called.
 */
using System;
using System.ComponentModel;
using Updates;
using VisorCartas.License;
using LicenseManager = VisorCartas.License.LicenseManager;
using System.Windows.Forms;
using log4net;

namespace VisorCartas.controllers {
	public class FormLauncherController {
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public enum LauncherControllerResult { Continue, Restart, Abort }

		public UpdateManager UpdateManager { get; set; }
		private LicenseManager licenseManager;
		private Config config;
		private ChartsManager chartsManager;
		private LicenseController licenseController;

		/// <summary>
		/// The Config and LicenseManager setters also pass the value to the inner LicenseController
		/// that the constructor creates. They must be assigned through these properties for license
		/// validation to see them.
		/// </summary>
		public Config Config {
			get { return config; }
			set { config = value; licenseController.Config = value; }
		}
		public LicenseManager LicenseManager {
			get { return licenseManager; }
			set { licenseManager = value; licenseController.LicenseManager = value; }
		}
		public ChartsManager ChartsManager {
			get { return chartsManager; }
			set { chartsManager = value; }
		}

		public FormLauncherController() {
			licenseController = new LicenseController();
		}

		public void start(BackgroundWorker worker, DoWorkEventArgs workEventArgs) {
			CurrentThreadState currentThreadState = new CurrentThreadState();

			// Actualización
			UpdateManager.UpdateResult updateResult = UpdateManager.UpdateResult.NONE;
			try {
				updateResult = UpdateManager.DoUpdate();
			} catch(Exception ex) {
				log.Error("Error descargando/instalando actualizaciones: " + ex.Message, ex);
				MessageBox.Show("No se ha podido comprobar si hay actualizaciones. Inténtelo más tarde y si el error persiste póngase en contacto con el soporte.", "Error comprobando actualizaciones", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// Only RESTART ends the run here; every other update result continues to the license
			// step.
			if(updateResult == UpdateManager.UpdateResult.RESTART) {
				log.Info("Se reinicia el programa para aplicar las actualizaciones");
				workEventArgs.Result = LauncherControllerResult.Restart;
				return;
			}

			// Licencia
			try {
				manageLicense(worker, workEventArgs);
			} catch(License.LicenseException licenseException) {
				// Only a negative ErrorCode is reported and logged here. A LicenseException with
				// any other code still aborts, but without a message from this method.
				if(licenseException.ErrorCode < 0) {
					currentThreadState.currentItemName = "Error validando la licencia.";
					currentThreadState.currentItemDescription = licenseException.Message;
					worker.ReportProgress(0, currentThreadState);
					log.Error("Ha ocurrido un error validando la licencia: " + licenseException.Message, licenseException);
					MessageBox.Show(licenseException.Message, "Error validando la licencia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				workEventArgs.Result = LauncherControllerResult.Abort;
				return;
			} catch(Exception ex) {
				currentThreadState.currentItemName = "Error validando la licencia.";
				currentThreadState.currentItemDescription = ex.Message;
				worker.ReportProgress(0, currentThreadState);
				log.Error("Ha ocurrido un error validando la licencia: " + ex.Message, ex);
				MessageBox.Show("Ha ocurrido un error validando la licencia: " + ex.Message, "Error validando la licencia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				workEventArgs.Result = LauncherControllerResult.Abort;
				return;
			}

			// Cargar Fuentes
			try {
				currentThreadState.currentItemName = "Cargando fuentes...";
				currentThreadState.currentItemDescription = "Cargando fuentes...";
				worker.ReportProgress(0, currentThreadState);
				log.Info("Cargando fuentes...");
				this.ChartsManager.loadChartsSources(LicenseManager);
				log.Info("Carga de fuentes finalizada.");
			} catch(Exception e) {
				log.Error("Error cargando las fuentes", e);
				MessageBox.Show("Error: " + e.Message, "Error cargando las fuentes", MessageBoxButtons.OK, MessageBoxIcon.Error);
				workEventArgs.Result = LauncherControllerResult.Abort;
				return;
			}
			try { // sincronizar no es vital así que no se fuerza una salida del programa en caso de error
				currentThreadState.currentItemName = "Sincronizando fuentes con las cartas locales...";
				currentThreadState.currentItemDescription = "Sincronizando fuentes con las cartas locales...";
				worker.ReportProgress(0, currentThreadState);
				System.Threading.Thread.Sleep(500);
				this.ChartsManager.synchronizeSources();
			} catch(Exception ex) {
				log.Error("No se ha podido sincronizar el índice con las carpetas locales: " + ex.Message, ex);
				MessageBox.Show("No se ha podido sincronizar el índice con las carpetas locales: " + ex.Message, "Error sincronizando", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Reached only when updates, license and source loading got through. A synchronization
			// error does not prevent it.
			workEventArgs.Result = LauncherControllerResult.Continue;
		}

		/// <summary>
		/// Sets the product id and the stored email on LicenseManager before validating. With no
		/// saved email, the user is first asked for an email and a device name. Exceptions from
		/// either step propagate to start, which maps them to Abort.
		/// </summary>
		private void manageLicense(BackgroundWorker worker, DoWorkEventArgs e) {
			CurrentThreadState currentThreadState = new CurrentThreadState();

			// Licencia
			LicenseManager.ProductId = Config.PRODUCT_ID;
			LicenseManager.Email = this.Config.Email;
			currentThreadState.currentItemName = "Validando licencia...";
			currentThreadState.currentItemDescription = "Validando licencia...";
			worker.ReportProgress(0, currentThreadState);
			System.Threading.Thread.Sleep(500);
			log.Info("Validando licencia...");

			if(String.IsNullOrEmpty(this.Config.Email)) {// Si no he guardado ningún email es por que es la primera vez que se ejecuta la aplicación
				licenseController.askUserInformation();
			}
			licenseController.validateLicense();
		}
	}
}
