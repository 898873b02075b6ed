using System;

namespace VisorCartas.Sources.Aena
{
    public class Util
    {
        // Convierte de un formato antiguo a otro para mantener compatibilidad con los indices antiguos 
        public static string decode(string url)
        {
            string ret = "";
            if (url != null)
            {
                if (url.StartsWith("/"))
                {
                    // Root-relative links from old indexes get the site host prepended.
                    url = "http://www.aena.es" + url;
                }
                // A null url gives an empty string.
                ret += url.Replace("&amp;", "&");
            }
            return ret;
        }

        // Convierte de un formato antiguo a otro para mantener compatibilidad con los indices antiguos
        public static string encode(string url)
        {
            // Unlike decode, a null url throws here.
            return url.Replace("&", "&amp;");
        }
    }
}
