/*
 * Holds the chart packs of one chart source and answers queries over them by pack type and
 * visibility, such as gathering all airports or route charts. The file-level write and load
 * methods only open the file and stack the layers: a plain text file, GZip compression, or GZip
 * plus an EncryptedStream keyed by the caller. They then hand the stream to the StreamWriter,
 * StreamReader or Stream overloads, which here throw NotImplementedException. A concrete index
 * type must therefore override the overloads that its callers reach.
 */
using System;
using System.IO;
using System.Collections.Generic;
using VisorCartas.Charts;
using System.IO.Compression;
using VisorCartas.License;

namespace VisorCartas.Sources
{
    public class ChartsIndex
    {
        /// <summary>
        /// Created empty by the constructor and never replaced, so the queries below never see a
        /// null list.
        /// </summary>
        protected List<ChartsPack> packs;

        public ChartsSource Source { get; set; }
        public String Version { get; set; }
        public DateTime CreationDate { get; set; }
        public String Name { get; set; }
        public String Type { get; set; }
        
        public ChartsIndex()
        {
            packs = new List<ChartsPack>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding or removing packs through it changes this
        /// index directly.
        /// </summary>
        public List<ChartsPack> ChartPacks
        {
            get
            {
                return packs;
            }
        }

        /// <summary>
        /// Chain is FileStream, then GZipStream, then writeToFile(Stream); FileMode.Create
        /// truncates any existing file before anything is written.
        /// </summary>
        public virtual void writeToZipFile(String file)
        {
            FileStream fs = null;
            GZipStream gs = null;
            try
            {
                fs = new FileStream(file, FileMode.Create);
                gs = new GZipStream(fs, CompressionMode.Compress);
                // The argument is typed as a Stream, so this binds to the Stream overload, not the
                // string or StreamWriter one.
                writeToFile(gs);
            }
            finally
            {
                // The GZip layer is closed before the FileStream so that its remaining compressed
                // output is written to the file while the file is still open.
                if (gs != null)
                {
                    gs.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    
        /// <summary>
        /// Writes uncompressed text in the system default encoding, the same encoding
        /// loadFile(String) reads with, and passes the writer to the StreamWriter overload.
        /// </summary>
        public virtual void writeToFile(String file)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(file, false, System.Text.Encoding.Default);
                writeToFile(sw);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (sw != null)
                {
                    try
                    {
                        // Errors from closing are swallowed so they cannot replace an exception
                        // already thrown by the write.
                        sw.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Método virtual que debe implementar cada cargador de índices para
        /// generar el archivo en formato de texto, compatible con ese método.
        /// </summary>
        public virtual void writeToFile(StreamWriter sw)
        {
            throw new NotImplementedException("writeToFile");
        }

        /// <summary>
        /// Método virtual que debe implementar cada cargador de índices para
        /// generar el archivo en un stream de texto.
        /// </summary>
        public virtual void writeToFile(Stream stream)
        {
            throw new NotImplementedException("writeToFile");
        }

        /// <summary>
        /// Bytes written by the override pass through the EncryptedStream, then GZip, then the
        /// file. If the override throws, the file has already been created and may be left empty or
        /// partial.
        /// </summary>
        public virtual void writeToZipEncryptedFile(String file, String key)
        {
            FileStream fs = null;
            GZipStream gs = null;
            EncryptedStream es = null;
            try
            {
                fs = new FileStream(file, FileMode.Create);
                gs = new GZipStream(fs, CompressionMode.Compress);
                es = new EncryptedStream(gs, key);
                writeToFile(es);
            }
            finally
            {
                // Layers are closed outermost first, so each wrapper can push its last data into
                // the stream beneath it before that stream closes.
                if (es != null)
                {
                    es.Close();
                }
                if (gs != null)
                {
                    gs.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Stacks the same layers in the same order as writeToZipEncryptedFile, with GZip set to
        /// decompress, and feeds the result to loadFile(Stream).
        /// </summary>
        public virtual void loadZipEncryptedFile(String file, String key)
        {
            FileStream fs = null;
            GZipStream gs = null;
            EncryptedStream es = null;
            try
            {
                // FileMode.Open throws if the file does not exist; nothing further is opened in
                // that case, and the finally block has nothing to close.
                fs = new FileStream(file, FileMode.Open);
                gs = new GZipStream(fs, CompressionMode.Decompress);
                es = new EncryptedStream(gs, key);
                loadFile(es);
            }
            finally
            {
                if (es != null)
                {
                    es.Close();
                }
                if (gs != null)
                {
                    gs.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Reverse of writeToZipFile: decompresses the file and gives the stream to
        /// loadFile(Stream), without any decryption layer.
        /// </summary>
        public virtual void loadZipFile(String file)
        {
            FileStream fs = null;
            GZipStream gs = null;
            try
            {
                fs = new FileStream(file, FileMode.Open);
                gs = new GZipStream(fs, CompressionMode.Decompress);
                loadFile(gs);
            }
            finally
            {
                if (gs != null)
                {
                    gs.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Plain-text counterpart of writeToFile(String), using the same default encoding, so a
        /// file it wrote reads back with the same characters.
        /// </summary>
        public virtual void loadFile(String file)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(file, System.Text.Encoding.Default);
                if (sr != null)
                {
                    loadFile(sr);
                }
            }
            finally
            {
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Método virtual que debe realizar la carga del índice desde
        /// una instancia de StreamReader.
        /// </summary>
        public virtual void loadFile(StreamReader sr)
        {
            throw new NotImplementedException("loadFile(StreamReader)");
        }

        /// <summary>
        /// Método virtual que debe realizar la carga del índice desde
        /// una instancia de Stream (para el caso de recarga de actualizaciones
        /// desde un fichero comprimido, mediante la clase GZipStream específicamente).
        /// </summary>
        public virtual void loadFile(Stream sr)
        {
            throw new NotImplementedException("loadFile(Stream)");
        }

        /// <summary>
        /// FindAll returns a new list; it is empty, not null, when no pack has the given type.
        /// </summary>
        public List<ChartsPack> getPacks(ChartsPack.PackType type)
        {
            return packs.FindAll(
                //Coged todos los que satisfagan el siguiente predicado...
                delegate(ChartsPack pack)
                {
                    return pack.Type == type;
                }
            );
        }

        /// <summary>
        /// Both the type and the visibility must match. For example, asking for Routes with false
        /// returns only hidden route packs.
        /// </summary>
        public List<ChartsPack> getPacks(ChartsPack.PackType type, Boolean visible)
        {
            return packs.FindAll(
                //Coged todos los que satisfagan el siguiente predicado...
                delegate(ChartsPack pack)
                {
                    return pack.Type == type && pack.Visible == visible;
                }
            );
        }

        public List<ChartsPack> getPacks(Boolean visible)
        {
            return packs.FindAll(
                //Coged todos los que satisfagan el siguiente predicado...
                delegate(ChartsPack pack)
                {
                    return pack.Visible == visible;
                }
            );
        }

        /// <summary>
        /// Airport packs are added first, then heliport packs, so airports come before heliports in
        /// the result. Visibility is ignored, and the same airport appears twice if two packs list
        /// it.
        /// </summary>
        public List<Airport> getAirports()
        {
            List<Airport> airports = new List<Airport>();
            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Airports))
            {
                airports.AddRange(pack.getAirports());
            }
            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Heliports))
            {
                airports.AddRange(pack.getAirports());
            }
            return airports;
        }

        /// <summary>
        /// Same order as getAirports(), but keeps only packs whose Visible flag equals the
        /// argument.
        /// </summary>
        public List<Airport> getAirports(Boolean visible)
        {
            List<Airport> airports = new List<Airport>();
            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Airports))
            {
                if(pack.Visible == visible)
                    airports.AddRange(pack.getAirports());
            }
            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Heliports))
            {
                if(pack.Visible == visible)
                    airports.AddRange(pack.getAirports());
            }
            return airports;
        }

        /// <summary>
        /// Keeps only visible route packs, so it gives the same result as getRoutesCharts(true).
        /// </summary>
        public List<Chart> getRoutesCharts()
        {
            List<Chart> lista = new List<Chart>();

            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Routes))
            {
                if (pack.Visible)
                {
                    lista.AddRange(pack.getCharts());
                }
            }

            return lista;
        }

        public List<Chart> getRoutesCharts(bool visible)
        {
            List<Chart> lista = new List<Chart>();

            foreach (ChartsPack pack in getPacks(ChartsPack.PackType.Routes))
            {
                if (pack.Visible == visible)
                {
                    lista.AddRange(pack.getCharts());
                }
            }

            return lista;
        }

        /// <summary>
        /// List.Remove drops only the first entry equal to the pack; a null pack or one not in the
        /// list leaves the list unchanged.
        /// </summary>
        public void deleteChartsPack(ChartsPack pack)
        {
            if (pack != null && packs != null)
            {
                packs.Remove(pack);
            }
        }

        /// <summary>
        /// Asks every pack to refresh its own status, in list order.
        /// </summary>
        public void updateStatus()
        {
            foreach (ChartsPack pack in this.ChartPacks)
            {
                pack.updateStatus();
            }
        }

    }
}
