/*
 * Sends one HTTP request per MakeRequest call to EndPoint plus a path and returns the response
 * body as text. Headers from each response shape the next request. A returned Authorization value
 * replaces the stored one, and a Challenge value is turned into Digest with Secret; both are sent
 * on the following call. HTTP failures caught while reading the response are not thrown but
 * returned as a JSON object with resultCode -999, a message and responseHttpCode.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Text;

namespace VisorCartas.License
{
    public class RestClient
    {
        public string EndPoint { get; set; }
        public HttpVerb Method { get; set; }
        public string ContentType { get; set; }
        public string PostData { get; set; }
        public string Authorization { get; set; }
        /// <summary>
        /// Secret must be set by the caller. Challenge is written only from responses, and Digest
        /// holds Encryption.encrypt of Challenge with Secret, ready for the next request.
        /// </summary>
        public string Challenge { get; set; }
        public string Digest { get; set; }
        public string Secret { get; set; }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every constructor sets ContentType to application/json; this one also leaves EndPoint
        /// empty, so EndPoint must be assigned before MakeRequest.
        /// </summary>
        public RestClient()
        {
            EndPoint = "";
            Method = HttpVerb.GET;
            ContentType = "application/json";
            PostData = "";
        }

        public RestClient(string endpoint)
        {
            EndPoint = endpoint;
            Method = HttpVerb.GET;
            ContentType = "application/json";
            PostData = "";
        }

        public RestClient(string endpoint, HttpVerb method)
        {
            EndPoint = endpoint;
            Method = method;
            ContentType = "application/json";
            PostData = "";
        }

        public RestClient(string endpoint, HttpVerb method, string postData)
        {
            EndPoint = endpoint;
            Method = method;
            ContentType = "application/json";
            PostData = postData;
        }

        /// <summary>
        /// Realiza la petición y devuelve el resutaldo devuelto por el servicio
        /// </summary>
        /// <returns></returns>
        public string MakeRequest()
        {
            // Requests EndPoint itself, with no path appended.
            return MakeRequest("");
        }

        /// <summary>
        /// Realiza la petición y devuelve el resutaldo devuelto por el servicio
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public string MakeRequest(string parameters)
        {
            // The URL is plain concatenation, so parameters must carry any separator EndPoint
            // lacks, as in "/licenses/validate?...".
            var request = (HttpWebRequest)WebRequest.Create(EndPoint + parameters);

            request.Method = Method.ToString();
            // Stays zero unless a body is written below, so requests without a body declare an
            // empty content.
            request.ContentLength = 0;
            request.ContentType = ContentType;
            if (!string.IsNullOrEmpty(Authorization))
            {
                request.Headers["Authorization"] = Authorization;
            }

            if (!string.IsNullOrEmpty(Digest))
            {
                request.Headers["Digest"] = Digest;
            }

            // A body is written only for POST and PUT; with other verbs a non-empty PostData is
            // ignored. ContentLength is the ISO-8859-1 byte count and must be set before the
            // stream opens. Opening the stream sits outside the try below, so a failure there
            // reaches the caller as a WebException instead of JSON error text.
            if (!string.IsNullOrEmpty(PostData))
            {
                if (Method == HttpVerb.POST || Method == HttpVerb.PUT)
                {
                    byte[] content = Encoding.GetEncoding("iso-8859-1").GetBytes(PostData);
                    request.ContentLength = content.Length;

                    using (var otherStream = request.GetRequestStream())
                    {
                        otherStream.Write(content, 0, content.Length);
                    }
                }
            }

            var responseValue = string.Empty;
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();

                // A returned Authorization header overwrites the stored value, which is then sent
                // with every later request until it is replaced again.
                if (response.Headers.AllKeys.Contains("Authorization"))
                {
                    this.Authorization = response.Headers["Authorization"];
                }
                // Digest is recomputed even on success, but it is only sent with the next call,
                // not this one.
                if (response.Headers.AllKeys.Contains("Challenge"))
                {
                    Challenge = response.Headers["Challenge"];
                    if (!string.IsNullOrEmpty(Secret))
                    {
                        Digest = Encryption.encrypt(Challenge, Secret);
                    }
                    else
                    {
                        log.Error("Se ha recibido un error 401 con cabecera Challenge pero se ha seteado la clave privada");
                    }

                }
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                        using (var reader = new StreamReader(responseStream))
                        {
                            responseValue = reader.ReadToEnd();
                        }
                }
            }
            catch (WebException ex)
            {
                // ex.Response is null when no HTTP response arrived, such as on a timeout; that
                // case reports responseHttpCode 0.
                HttpWebResponse exResponse = (HttpWebResponse)ex.Response;
                // On a 401 with Challenge and a Secret, Digest is stored, yet the caller still
                // receives an error result and must repeat the request to send the digest.
                if (exResponse != null && exResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    if (exResponse.Headers.AllKeys.Contains("Challenge"))
                    {
                        Challenge = exResponse.Headers["Challenge"];
                        if (!String.IsNullOrEmpty(Secret))
                        {
                            this.Digest = Encryption.encrypt(Challenge, Secret);
                            log.Error("Se ha recibido un error 401 con cabecera Challenge.");
                            // Doubled braces are literal in String.Format, so this yields
                            // {"resultCode":-999, "message":"...", "responseHttpCode":401}.
                            responseValue = String.Format("{{\"resultCode\":{0}, \"message\":\"{1}\", \"responseHttpCode\":{2}}}", -999, "Se ha recibido un error 401 con cabecera Challenge.", (int)exResponse.StatusCode);
                        }
                        else
                        {

                            log.Error("Se ha recibido un error 401 con cabecera Challenge pero se ha seteado la clave privada");
                            responseValue = String.Format("{{\"resultCode\":{0}, \"message\":\"{1}\", \"responseHttpCode\":{2}}}", -999, "Se ha recibido un error 401 con cabecera Challenge pero se ha seteado la clave privada", (int)exResponse.StatusCode);
                        }

                    }
                    else
                    {
                        log.Error("Se ha recibido un error 401, sin cabecera Challenge");
                        responseValue = String.Format("{{\"resultCode\":{0}, \"message\":\"{1}\", \"responseHttpCode\":{2}}}", -999, "Se ha recibido un error 401, sin cabecera Challenge", (int)exResponse.StatusCode);
                    }

                }
                else if (exResponse != null)
                {
                    log.Error("Error realizando llamada al servicio. HttpErrorCode: " + exResponse.StatusCode);
                    // For a 404, the message ends with "HttpErrorCode: NotFound", the enum name,
                    // while responseHttpCode carries the number 404.
                    responseValue = String.Format("{{\"resultCode\":{0}, \"message\":\"{1}\", \"responseHttpCode\":{2}}}", -999, "Error realizando llamada a servicio Rest: " + EndPoint + parameters + ". HttpErrorCode: " + exResponse.StatusCode, (int)exResponse.StatusCode);
                }
                else
                {
                    log.Error("Error realizando llamada al servicio. Error: " + ex.Message);
                    responseValue = String.Format("{{\"resultCode\":{0}, \"message\":\"{1}\", \"responseHttpCode\":{2}}}", -999, "Error realizando llamada a servicio Rest: " + EndPoint + parameters + ". Error: " + ex.Message, 0);
                }
            }
            finally
            {
                // Closes the response obtained in the try; it stays null when GetResponse threw.
                if (response != null)
                    response.Close();
            }

            return responseValue;
        }
    }
}
