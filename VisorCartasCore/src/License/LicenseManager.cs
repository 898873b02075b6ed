/*
 * Talks to a license web service over REST and builds the identity this machine presents to it.
 * The constructor creates an empty License and derives the device key from the first Ethernet
 * adapter's physical address. It also creates one RestClient, which every request method reuses.
 * Each call sets that client's verb and body, appends its own path to ServerUrl, and turns the
 * JSON reply into a LicenseResponse through parseJsonInput. Email, ProductId, CurrentDevice and
 * License must be set before the calls that read them.
 */
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;

namespace VisorCartas.License
{
    /// <summary>
    /// Gestor de licencias mediante REST
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        protected string email;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        protected string productId;
        protected Device currentDevice;
        public Device CurrentDevice
        {
            get
            {
                return currentDevice;
            }
            set
            {
                currentDevice = value;
            }
        }
        /// <summary>
        /// Shared by all request methods, so its Method and PostData keep whatever the last call
        /// set; a GET issued after a POST still holds the old PostData, which RestClient ignores
        /// for GET.
        /// </summary>
        protected RestClient restClient;
        protected License license;
        public License License
        {
            get
            {
                return license;
            }
            set
            {
                license = value;
            }
        }

        public string ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        /// <summary>
        /// Reads and writes the RestClient's EndPoint directly; each request method appends its own
        /// path, starting with a slash, to this value as-is.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return restClient.EndPoint;
            }
            set
            {
                restClient.EndPoint = value;
            }
        }

        /// <summary>
        /// Reads through to the RestClient, which replaces the value whenever a response carries an
        /// Authorization header, so this returns the latest value the server sent, not only what
        /// was last assigned.
        /// </summary>
        public string Authorization
        {
            get
            {
                return restClient.Authorization;
            }
            set
            {
                restClient.Authorization = value;
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        public LicenseManager()
        {
            License = new License();
            // The key is computed once here; a later network change does not alter it unless
            // createCurrentDevice is called again and its result assigned.
            CurrentDevice = createCurrentDevice();
            restClient = new RestClient();
        }

        /// <summary>
        /// Crea el dispositivo actual
        /// </summary>
        /// <returns></returns>
        public Device createCurrentDevice()
        {
            Device device = new Device();
            // Only Key is set here; createTrialLicense and addDeviceToLicense also send
            // CurrentDevice.Name.
            device.Key = getDeviceId();

            return device;
        }

        /// <summary>
        /// Obtiene el identificador del dispositivo en función a la dirección física
        /// </summary>
        /// <returns></returns>
        private string getDeviceId()
        {
            string deviceId = string.Empty;
            try
            {
                // The first adapter in the system's listing whose type is Ethernet wins, and the
                // break below stops the search there; if none matches, deviceId keeps its initial
                // value.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                        nic.GetPhysicalAddress() != null)
                    {
                        string mac = nic.GetPhysicalAddress().ToString();
                        // A letter goes after every two address characters: a 12-character address
                        // such as 001A2B3C4D5E needs 5 letters and yields the 17-character key
                        // 00A1AB2BC3CD4DE5E, with the letters running A to E.
                        char[] dispositivoId = new char[mac.Length + 5];


                        int macIter = 0;
                        int dispositivoIdIter = 0;

                        // cont counts the address characters copied since the last letter; when it
                        // reaches 2, a letter is written instead and the count restarts, while
                        // letra advances from 'A'.
                        int cont = 0;
                        int letra = 'A';
                        while (dispositivoIdIter < dispositivoId.Length)
                        {
                            if (cont == 2)
                            {
                                dispositivoId[dispositivoIdIter] = (char)letra;
                                letra++;
                                cont = 0;
                            }
                            else
                            {
                                dispositivoId[dispositivoIdIter] = mac[macIter];
                                macIter++;
                                cont++;
                            }

                            dispositivoIdIter++;
                        }

                        deviceId = new string(dispositivoId);
                        break;
                    }
                }
            }
            catch (ManagementException)
            {
                deviceId = "NOID";
            }
            return deviceId;
        }

        /// <summary>
        /// Solicita la activación de la licencia
        /// </summary>
        /// <returns></returns>
        public LicenseResponse sendLicenseActivation()
        {
            if (this.License == null)
            {
                throw new Exception("La licencia es null al llamar a sendLicenseActivation");
            }

            string method = "/licenses/sendLicenseActivation";
            // The body is built by concatenation, so Id goes in as its decimal text between quotes
            // and reaches the server as a JSON string.
            string postData = "{\"licenseId\": \"" + License.Id + "\"}";
            restClient.Method = HttpVerb.POST;
            restClient.PostData = postData;

            // HTTP errors caught while reading the response come back from MakeRequest as JSON
            // with resultCode -999, which is parsed like any reply, so callers must inspect the
            // LicenseResponse.
            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Creacion de licencia temporal
        /// </summary>
        /// <returns></returns>
        public LicenseResponse createTrialLicense()
        {
            string method = "/licenses/createTrialLicense";
            // Needs no License, unlike the other POST calls, which read License.Id.
            string postData = "{\"email\": \"" + email + "\", \"deviceKey\": \"" + CurrentDevice.Key + "\",\"deviceName\": \"" + CurrentDevice.Name + "\",\"productId\": \"" + ProductId + "\"}";
            restClient.Method = HttpVerb.POST;
            restClient.PostData = postData;
            // Leo el resultado de la consulta
            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Añade un dispositivo a una licencia
        /// </summary>
        /// <returns></returns>
        public LicenseResponse addDeviceToLicense()
        {
            string method = "/licenses/addDeviceToLicense";
            string postData = "{\"licenseId\": \"" + License.Id + "\", \"deviceKey\": \"" + CurrentDevice.Key + "\",\"deviceName\": \"" + CurrentDevice.Name + "\"}";
            restClient.Method = HttpVerb.POST;
            restClient.PostData = postData;

            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Modificacion del mail de una licencia
        /// </summary>
        /// <param name="oldEmail"></param>
        /// <param name="newEmail"></param>
        /// <returns></returns>
        public LicenseResponse changeUserEmail(string oldEmail, string newEmail)
        {
            string method = "/licenses/changeUserEmail";
            string postData = "{\"userId\": \"" + License.UserId + "\", \"oldEmail\": \"" + oldEmail + "\",\"newEmail\": \"" + newEmail + "\"}";
            // The only PUT call; RestClient writes PostData as a body for PUT as well as POST.
            restClient.Method = HttpVerb.PUT;
            restClient.PostData = postData;

            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Parseo de los datos devueltos por el webservice
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        protected LicenseResponse parseJsonInput(string input)
        {
            LicenseResponse response = null;
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
            settings.DateTimeFormat = new DateTimeFormat("yyyy-MM-dd");

            var ds = new DataContractJsonSerializer(typeof(LicenseResponse), settings);
            // The text reaches the serializer as UTF-16 bytes in a memory stream; text that does
            // not deserialize as a LicenseResponse makes ReadObject throw to the caller.
            response = (LicenseResponse)ds.ReadObject(new MemoryStream(Encoding.Unicode.GetBytes(input)));

            return response;
        }

        /// <summary>
        /// Validacion de la licencia
        /// </summary>
        /// <returns></returns>
        public LicenseResponse validateLicense()
        {
            // Email, ProductId and the device key travel in the query string; no body is written
            // because the verb is GET.
            string method = "/licenses/validate?email=" + Email + "&productId=" + ProductId + "&deviceKey=" + CurrentDevice.Key;
            restClient.Method = HttpVerb.GET;
            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Obtiene la licencia
        /// </summary>
        public LicenseResponse getLicense()
        {
            string method = "/licenses/getLicense?email=" + Email + "&productId=" + ProductId;
            restClient.Method = HttpVerb.GET;
            string licenseResult = restClient.MakeRequest(method);
            return parseJsonInput(licenseResult);
        }

        /// <summary>
        /// Genera la clave de encriptación de la licencia
        /// </summary>
        /// <returns></returns>
        public string generateEncryptionKey()
        {
            string key = "";
            // Only a positive Id produces a key; zero or a negative Id throws.
            if (this.License.Id > 0)
            {
                int id1 = this.License.Id;
                int id2 = this.License.Id + 1;
                int id3 = this.License.Id + 2;
                // The key is the decimal text of Id, Id + 1 and Id + 2 joined together: Id 41
                // gives "414243", and Id 9 gives "91011".
                key = id1.ToString() + id2.ToString() + id3.ToString();
            }
            else
                throw new Exception("Error obteniendo la clave de la licencia");
            return key;
        }
    }
}
