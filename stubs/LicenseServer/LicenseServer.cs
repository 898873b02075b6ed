// Sustituto (stub) del servidor REST de licencias, que no se puede tener aquí: un programa pequeño
// que escucha en 127.0.0.1 y responde a todas las llamadas de LicenseManager (validate,
// createTrialLicense, addDeviceToLicense, sendLicenseActivation, changeUserEmail, getLicense) con
// una negativa: un LicenseResponse en JSON con un resultCode negativo y un mensaje. Con -2 (licencia
// de otro dispositivo) y -4 (licencia sin activar) la negativa lleva la licencia a la que se refiere
// (id 1, el correo y el producto de la petición, sin dispositivos, sin activar), nunca una válida.
// Uso: LicenseServer.exe PUERTO [CODIGO] (código por defecto -1).
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public class LicenseServer
    {
        private HttpListener listener = new HttpListener();
        private int resultCode;

        /// <summary>
        /// Empieza a atender en segundo plano; sólo se admiten códigos negativos.
        /// </summary>
        public LicenseServer(int port, int resultCode)
        {
            this.resultCode = (resultCode < 0 ? resultCode : -1);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string json = "{\"resultCode\":" + resultCode + ",\"responseHttpCode\":200,\"message\":\"Licencia rechazada por el servidor de pruebas ("
                    + context.Request.Url.AbsolutePath + ").\"";
                if (resultCode == -2 || resultCode == -4)
                {
                    int productId;
                    int.TryParse(context.Request.QueryString["productId"], out productId);
                    string email = (context.Request.QueryString["email"] ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
                    json += ",\"license\":{\"Id\":1,\"Email\":\"" + email + "\",\"ProductId\":" + productId + ",\"Devices\":[],\"Activated\":0}";
                }
                json += "}";
                byte[] body = Encoding.UTF8.GetBytes(json);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            new LicenseServer(port, args.Length > 1 ? int.Parse(args[1]) : -1);
            Console.WriteLine("Servidor de licencias de pruebas en http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
