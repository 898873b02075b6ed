using System;

namespace Updates
{
    /// <summary>
    /// Elemento de un paquete de actualización: un fichero, de dónde se descarga y dónde se instala.
    /// </summary>
    public class Item
    {
        public String Key { get; set; }
        public IVersion Version { get; set; }
        /// <summary>
        /// Origen del fichero; una ruta relativa se toma respecto al índice de actualización.
        /// </summary>
        public String Url { get; set; }
        /// <summary>
        /// Destino del fichero, relativo a la ruta de la aplicación.
        /// </summary>
        public String Path { get; set; }
        public String Hash { get; set; }
        public HashType HashType { get; set; }
        /// <summary>
        /// Indica si hay que reiniciar el programa tras instalar el elemento.
        /// </summary>
        public bool Restart { get; set; }

        public Item()
        {
            HashType = HashType.NONE;
        }

        public Item(Item item)
        {
            copyFrom(item);
        }

        public void copyFrom(Item item)
        {
            Key = item.Key;
            Version = item.Version == null ? null : item.Version.Clone();
            Url = item.Url;
            Path = item.Path;
            Hash = item.Hash;
            HashType = item.HashType;
            Restart = item.Restart;
        }
    }
}
