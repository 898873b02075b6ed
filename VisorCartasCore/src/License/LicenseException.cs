/*
 * Exception built from a license response. It keeps the response's result code as ErrorCode and
 * uses the response's message, unless CustomMessage is set later, in which case Message returns
 * that text instead.
 */
using System;

namespace VisorCartas.License
{
     public class LicenseException : Exception
    {
        private int errorCode;
        private string customMessage;

        public int ErrorCode
        {
            get {
                return errorCode;
            }
            set {
                errorCode = value;
            }

        }

        public string CustomMessage
        {
            get
            {
                return customMessage;
            }
            set
            {
                customMessage = value;
            }

        }
        public override string Message
        {
            get
            {
                if (customMessage != null)
                {
                    return customMessage;
                } 
                return base.Message;
            }
        }

        /// <summary>
        /// Reads response.Message and response.ResultCode, so response must not be null.
        /// </summary>
        public LicenseException(LicenseResponse response)
            : base(response.Message)
        {
            this.ErrorCode = response.ResultCode;
        }
    }
}
