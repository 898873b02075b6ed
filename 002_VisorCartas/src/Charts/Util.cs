using System;

namespace VisorCartas.Charts
{
    public class Util
    {
        public static String encode(String url)
        {
            return url.Replace("&", "&amp;");
        }
    }
}
