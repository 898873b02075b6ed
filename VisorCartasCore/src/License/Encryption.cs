/*
 * Provides static helpers over strings: xorString applies a repeating key character by character,
 * and encrypt returns the Base64 HMAC-SHA256 of an input keyed by a secret. Key is a plain stored
 * value that the static methods do not read.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace VisorCartas.License
{
    class Encryption
    {
        private String key;

        public string Key
        {
          get
          {
            return key;
          }
          set
          {
            key = value;
          }
        }

        /// <summary>
        /// The output has the same length as the input, and applying it twice with the same key
        /// gives back the input.
        /// </summary>
        public static String xorString(String input, String key)
        {
            StringBuilder builder = new StringBuilder();

            for(int i = 0; i < input.Length; i++){
                builder.Append((char)(input[i] ^ key[i % key.Length]));
            }

            String result = builder.ToString();
            return result;
        }

        private static byte[] hmacSHA256(String data, String key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(key)))
            {
                return hmac.ComputeHash(Encoding.ASCII.GetBytes(data));
            }
        }
        public static String encrypt(String input, String secret)
        {
            // A null secret is treated as empty. Both strings are read as ASCII, and the 32-byte
            // hash becomes 44 Base64 characters.
            secret = (secret == null ? "" : secret);
            ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            Byte[] textBytes = encoding.GetBytes(secret);
            Byte[] messageBytes = encoding.GetBytes(input);

            using (HMACSHA256 hmacSHA256 = new HMACSHA256(textBytes))
            {

                Byte[] hashmessage = hmacSHA256.ComputeHash(messageBytes);
                return Convert.ToBase64String(hashmessage);
            }
        }
    }
}
