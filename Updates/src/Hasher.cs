/*
 * Computes a lowercase hexadecimal digest of a file's contents with MD5, SHA1 or SHA512, chosen by
 * a HashType value. HashFile opens the file read-only, hashes the whole stream and passes the raw
 * bytes to MakeHashString for formatting.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Updates
{
    static class Hasher
    {

        internal static String HashFile(string filePath, HashType algorith)
        {
            switch (algorith)
            {
                case HashType.MD5:
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        return MakeHashString(MD5.Create().ComputeHash(stream));
                    
                case HashType.SHA1:
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        return MakeHashString(SHA1.Create().ComputeHash(stream));

                case HashType.SHA512:
                    using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        return MakeHashString(SHA512.Create().ComputeHash(stream));
                // Any other HashType value yields an empty string rather than an exception.
                default:
                    return "";
            }

            
        }

        private static String MakeHashString(byte[] hash)
        {
            // Each byte becomes two hex digits (0x0A gives "0a"), so the builder is sized to twice
            // the byte count.
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                sb.Append(b.ToString("X2").ToLower());
            return sb.ToString();                       
        }

    }
}
