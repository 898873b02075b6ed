using System;

namespace VisorCartas.Charts
{
    public class Util
    {
        public static String encode(String url)
        {
            // Escapa &, <, >, comillas y apóstrofos, para que el valor quepa en un atributo XML.
            return System.Security.SecurityElement.Escape(url);
        }
    }
}
