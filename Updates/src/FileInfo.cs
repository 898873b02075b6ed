using System;

namespace Updates
{
    /// <summary>
    /// Fichero a descargar: su URL, el nombre y la carpeta donde se guarda, y un objeto asociado.
    /// </summary>
    public class FileInfo
    {
        public String Url { get; set; }
        public String Name { get; set; }
        public String LocalPath { get; set; }
        public Object Tag { get; set; }
        public long Size { get; set; }
        public long DownloadedSize { get; set; }

        public FileInfo(String url, String name, String localPath, Object tag)
        {
            Url = url;
            Name = name;
            LocalPath = localPath;
            Tag = tag;
        }
    }
}
