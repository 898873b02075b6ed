/*
 * Turns LicenseManager responses into license outcomes for the launcher. validateLicense stores
 * the license when the result code is non-negative and otherwise branches on the negative code.
 * Depending on the code it adds this device to the license, creates a trial license or prompts
 * through FormEmailLicense, and most branches end by throwing a LicenseException that carries a
 * user-facing CustomMessage. askUserInformation collects the first-run email and device name and
 * saves them to Config. Config and LicenseManager must be assigned before validation or first-run
 * prompting.
 */
using System;
using VisorCartas.License;
using Updates;
using System.Windows.Forms;
using log4net;

namespace VisorCartas.controllers {
	public class LicenseController {
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public enum LicenseResult { ValidLicense, InactiveLicense, LicenseCreated, UnknownResult, TimedoutLicense, LicenseError }

		private LicenseManager licenseManager;
		private Config config;

		public Config Config {
			get { return config; }
			set { config = value; }
		}
		public LicenseManager LicenseManager {
			get { return licenseManager; }
			set { licenseManager = value; }
		}

		/// <summary>
		/// Asks for this device to be added to the license; on a non-negative code the given
		/// license becomes the current one. Otherwise the response code picks the message of the
		/// LicenseException built from that response: -1 means the license was not found, -2 that
		/// the device limit was reached, and any other code gives a generic error with the server
		/// message.
		/// </summary>
		private void addThisDeviceToLicense(License.License license) {
			log.Info("Se intenta añadir el dispositivo a la licencia activa.");
			LicenseResponse addDeviceResponse = LicenseManager.addDeviceToLicense();
			LicenseException aLicenseException = new LicenseException(addDeviceResponse);
			if(addDeviceResponse != null && addDeviceResponse.ResultCode >= 0) {
				log.Info("LicenseResponseCode: " + addDeviceResponse.ResultCode + ", Message: " + addDeviceResponse.Message);
				LicenseManager.License = license;
				return;
			} else {
				switch(addDeviceResponse.ResultCode) {
					case -1:
						log.Info("Licencia no encontrada.");
						aLicenseException.CustomMessage = "No se ha encontrado la licencia. Por favor renueve su licencia entrando en " + Config.APP_WEBPAGE;
						throw aLicenseException;
					case -2:
						log.Error("Error asignando el dispositivo a la licencia: " + addDeviceResponse.ResultCode + ", Message: " + addDeviceResponse.Message);
						aLicenseException.CustomMessage = "Se ha superado el número máximo de dispositivos para la licencia.";
						throw aLicenseException;
					default:
						log.Error("Error asignando el dispositivo a la licencia: " + addDeviceResponse.ResultCode + ", Message: " + addDeviceResponse.Message);
						aLicenseException.CustomMessage = "Error asignando el dispositivo a la licencia: " + addDeviceResponse.Message + ". Si cree que se trata de un error, por favor, póngase en contacto con el soporte.";
						throw aLicenseException;
				}
			}
		}

		/// <summary>
		/// Returns ValidLicense when the response code is non-negative, and UnknownResult after a
		/// device has been added under code -2. Every other outcome leaves by throwing a
		/// LicenseException.
		/// </summary>
		public LicenseResult validateLicense() {
			LicenseResult licenseResult = LicenseResult.UnknownResult;
			LicenseResponse validateLicenseResponse = LicenseManager.validateLicense();
			if(validateLicenseResponse != null && validateLicenseResponse.ResultCode >= 0) { // Licencia Válida
				LicenseManager.License = validateLicenseResponse.License;
				// The server-side name of this device, found by the local device key, replaces the
				// name in Config when the two differ.
				Device currentDevice = validateLicenseResponse.License.getDeviceByKey(licenseManager.CurrentDevice.Key);
				if(!Config.DeviceName.Equals(currentDevice.Name)) {
					Config.DeviceName = currentDevice.Name;
				}
				log.Info("La licencia es válida.");
				licenseResult = LicenseResult.ValidLicense;
			} else {
				LicenseException aLicenseException = new LicenseException(validateLicenseResponse);
				switch(validateLicenseResponse.ResultCode) {
					case -1:
						log.Info("Licencia caducada.");
						aLicenseException.CustomMessage = "Su licencia ha caducado. Por favor renueve su licencia entrando en " + Config.APP_WEBPAGE;
						licenseResult = LicenseResult.TimedoutLicense;
						throw aLicenseException;
					case -2:
						log.Info("Licencia correcta, pero no para el dispositivo.");
						// Code -2 means the license is valid but does not include this device. Its
						// data is copied into the current license object before the device is
						// named and added.
						LicenseManager.License.copyFrom(validateLicenseResponse.License);
						// A device without a name must be named first. Closing the dialog with
						// anything other than OK aborts with a LicenseException.
						if(String.IsNullOrEmpty(LicenseManager.CurrentDevice.Name)) {
							FormEmailLicense f = new FormEmailLicense();
							f.LicenseController = this;
							f.setDescription("Está ejecutando el programa desde un nuevo dispositivo. Introduzca un nombre para identificar el dispositivo (ejemplo: Ordenador de sobremesa, portátil,...).");
							f.setNewDeviceMode();
							DialogResult result = f.ShowDialog();
							if(result == DialogResult.OK) {
								LicenseManager.CurrentDevice.Name = f.getDeviceName();
								Config.DeviceName = f.getDeviceName();
							} else {
								licenseResult = LicenseResult.LicenseError;
								aLicenseException.CustomMessage = "Para poder utilizar este programa es necesario que le dé un nombre al dispositivo.";
								throw aLicenseException;
							}
						}
						addThisDeviceToLicense(validateLicenseResponse.License);
						break;
					case -3:
						log.Info("Licencia no encontrada, se procede a obtener una de prueba.");
						// Code -3 means no license exists, so a trial license is requested.
						LicenseResponse createLicenseResponse = LicenseManager.createTrialLicense();
						if(createLicenseResponse != null && createLicenseResponse.ResultCode >= 0) {
							LicenseManager.License = createLicenseResponse.License;
							log.Info("LicenseResponseCode: " + validateLicenseResponse.ResultCode + ", Message: " + validateLicenseResponse.Message);
							MessageBox.Show("Se le ha creado una licencia de prueba. En breve recibirá un correo indicando las instrucciones para activar la licencia y poder utilizar el programa.", "Licencia de prueba", MessageBoxButtons.OK, MessageBoxIcon.Information);
							licenseResult = LicenseResult.LicenseCreated;
							// Even a trial that was created ends in a LicenseException, so startup
							// does not continue after the information message.
							throw new LicenseException(createLicenseResponse);
						}
						licenseResult = LicenseResult.LicenseError;
						throw new LicenseException(createLicenseResponse);
					case -4: // No está activada la licencia, se avisa
						log.Error("La licencia no está activa");
						LicenseManager.License = validateLicenseResponse.License;
						// The form opens in waiting-activation mode with the saved email and
						// device name. If it comes back in NewInstallationMode, the new details
						// are saved and the user is told to restart; otherwise the
						// inactive-license message is thrown.
						FormEmailLicense fe = new FormEmailLicense();
						fe.LicenseController = this;
						fe.setDescription("Su licencia no está activa. Debe haber recibido un correo con instrucciones para activarla. Compruebe que la dirección de correo es correcta y que no tiene el mensaje en la carpeta de correo no deseado de su buzón.\n" +
							" Si la dirección de correo no es correcta puede cambiarla ahora y volver a enviarla.");
						fe.setWaitingActivationMode(Config.Email, Config.DeviceName);
						fe.ShowDialog();
						if(fe.FormMode == FormEmailLicense.FormModeType.NewInstallationMode) {
							Config.Email = fe.getEmail();
							Config.DeviceName = fe.getDeviceName();
							LicenseManager.Email = Config.Email;
							LicenseManager.CurrentDevice.Name = fe.getDeviceName();
							Config.saveConfiguration();
							aLicenseException.CustomMessage = "Por favor, vuelva a iniciar el programa para validar los nuevos datos introducidos.";
							throw aLicenseException;
						} else {
							aLicenseException.CustomMessage = "Su licencia no está activa. Debe haber recibido un correo con instrucciones para activarla. Si no es así, por favor póngase en contacto con el soporte: " + Config.SUPPORT_WEBPAGE;
							licenseResult = LicenseResult.InactiveLicense;
							throw aLicenseException;
						}
					// Any other negative code is logged with its server message and reported to
					// the user with a generic message.
					default:
						log.Error("Error validando la licencia: " + validateLicenseResponse.ResultCode + ":" + validateLicenseResponse.Message);
						aLicenseException.CustomMessage = "Error validando la licencia. Vuelva a intentarlo más tarde o póngase en contacto con el soporte.";
						licenseResult = LicenseResult.LicenseError;
						throw aLicenseException;
				}
			}
			return licenseResult;
		}

		/// <summary>
		/// Cancelling the dialog throws a plain Exception rather than a LicenseException. On OK,
		/// the email and device name go into both Config and LicenseManager, and the configuration
		/// is saved, so later launches skip this prompt.
		/// </summary>
		public void askUserInformation() {
			log.Info("Es la primera vez que se inicia la aplicación y se solicita una dirección de email.");

			FormEmailLicense f = new FormEmailLicense();
			f.LicenseController = this;
			f.setNewInstallationMode();
			DialogResult result = f.ShowDialog();
			if(DialogResult.OK != result) {
				throw new Exception("Para poder utilizar este programa es necesario que introduzca una dirección de correo electrónico.");
			}
			this.Config.Email = f.getEmail();
			this.Config.DeviceName = f.getDeviceName();
			LicenseManager.Email = this.Config.Email;
			LicenseManager.CurrentDevice.Name = f.getDeviceName();
			this.Config.saveConfiguration();
		}

		/// <summary>
		/// Requests another activation email and reports the result only in a message box. Failures
		/// are logged with the code and message, or with a note that no response arrived, and are
		/// not thrown.
		/// </summary>
		public void sendLicenseActivation() {
			LicenseResponse createLicenseResponse = licenseManager.sendLicenseActivation();
			if(createLicenseResponse != null && createLicenseResponse.ResultCode >= 0) {
				MessageBox.Show("El correo de activación ha sido solicitado. Por favor, espere unos minutos y siga las instrucciones que le hemos enviado", "Activación de licencia", MessageBoxButtons.OK, MessageBoxIcon.Information);
			} else {
				log.Error("LicenseController.sendLicenseActivation: " + (createLicenseResponse != null ? createLicenseResponse.ResultCode + ":" + createLicenseResponse.Message : "No se ha recibido el response"));
				MessageBox.Show("Ha ocurrido un error solicitando el envío de la activación. Vuelta a intentarlo más tarde.", "Activación de licencia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
