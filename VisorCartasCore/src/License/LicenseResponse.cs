/*
 * Serialisable reply to a license request, holding a result code, the HTTP status code, a message
 * and, when present, a License. ToString joins the two codes and the message as key=value pairs
 * separated by semicolons and leaves the license out.
 */
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace VisorCartas.License
{
    [DataContract]
    public class LicenseResponse
    {
        [DataMember]
        private int resultCode;
        
        [DataMember]
        private int responseHttpCode;
 
        [DataMember]
        private string message;

        [DataMember]
        private License license;

        [DataMember]
        public int ResultCode
        {
            get { return resultCode; }
            set { resultCode = value; }
        }

        [DataMember]
        public int ResponseHttpCode
        {
            get { return responseHttpCode; }
            set { responseHttpCode = value; }
        }

        [DataMember]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        [DataMember]
        public License License
        {
            get { return license; }
            set { license = value; }
        }

        /// <summary>
        /// For result code 0, HTTP 200 and message OK, this gives
        /// resultCode=0;responseHttpCode=200;message=OK.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("resultCode=");
            sb.Append(ResultCode);
            sb.Append(";responseHttpCode=");
            sb.Append(ResponseHttpCode);
            sb.Append(";message=");
            sb.Append(Message);

            return sb.ToString();
        }
    }
}
