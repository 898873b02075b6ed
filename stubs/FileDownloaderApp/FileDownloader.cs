// Sustituto (stub) del componente externo FileDownloaderApp.FileDownloader, que ningún registro de
// paquetes sirve: una versión pequeña escrita a partir de lo que usan ChartDownloader y
// UpdateManager. Descarga de verdad (URL http y file) en segundo plano cada fichero a
// LocalPath/Name y avisa con eventos en el hilo de la ventana que la arranca.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace FileDownloaderApp
{
    public delegate void FailEventHandler(object sender, Exception e);

    public class FileDownloader
    {
        private const int BUFFER_SIZE = 8192;

        private List<Updates.FileInfo> files = new List<Updates.FileInfo>();
        private SynchronizationContext context;
        private Thread thread;
        private volatile bool stopRequested;
        private int currentIndex;
        private Updates.FileInfo currentFile;

        public event EventHandler ProgressChanged;
        public event EventHandler Completed;
        public event EventHandler Canceled;
        public event EventHandler FileDownloadStarted;
        public event FailEventHandler FileDownloadFailed;

        public bool SupportsProgress { get; set; }
        /// <summary>
        /// Progreso total en bytes de los tamaños conocidos; si no, por número de ficheros.
        /// </summary>
        public bool ProgressInBytes { get; set; }
        public bool DeleteCompletedFilesAfterCancel { get; set; }

        public List<Updates.FileInfo> Files
        {
            get { return files; }
        }

        public Updates.FileInfo CurrentFile
        {
            // El último fichero empezado, también cuando los eventos llegan después de acabar.
            get { return currentFile; }
        }

        public bool CanStop
        {
            get { return thread != null && thread.IsAlive && !stopRequested; }
        }

        public FileDownloader()
        {
            SupportsProgress = true;
        }

        /// <summary>
        /// Arranca la descarga de Files en segundo plano.
        /// </summary>
        public void Start()
        {
            context = SynchronizationContext.Current;
            stopRequested = false;
            currentIndex = 0;
            currentFile = null;
            thread = new Thread(download);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            stopRequested = true;
        }

        public double CurrentFilePercentage()
        {
            Updates.FileInfo file = CurrentFile;
            if (file == null || file.Size <= 0)
            {
                return 0;
            }
            return Math.Min(100.0, file.DownloadedSize * 100.0 / file.Size);
        }

        public double TotalPercentage()
        {
            if (files.Count == 0)
            {
                return 100;
            }
            if (ProgressInBytes)
            {
                long total = 0, downloaded = 0;
                foreach (Updates.FileInfo file in files)
                {
                    total += file.Size;
                    downloaded += file.DownloadedSize;
                }
                return total > 0 ? downloaded * 100.0 / total : 0;
            }
            int done = Math.Min(currentIndex, files.Count - 1);
            return Math.Min(100.0, (done + CurrentFilePercentage() / 100.0) * 100.0 / files.Count);
        }

        /// <summary>
        /// Tamaño legible con unidades decimales, p. ej. 1500 con un decimal da "1.5 KB".
        /// </summary>
        public static string FormatSizeDecimal(long size, int decimals)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (value >= 1000 && unit < units.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            return Math.Round(value, unit == 0 ? 0 : decimals).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + units[unit];
        }

        private void download()
        {
            List<string> completed = new List<string>();
            for (currentIndex = 0; currentIndex < files.Count && !stopRequested; currentIndex++)
            {
                Updates.FileInfo file = files[currentIndex];
                currentFile = file;
                string localFile = Path.Combine(file.LocalPath, file.Name);
                file.DownloadedSize = 0;
                raise(FileDownloadStarted);
                try
                {
                    Directory.CreateDirectory(file.LocalPath);
                    WebRequest request = WebRequest.Create(file.Url);
                    using (WebResponse response = request.GetResponse())
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = new FileStream(localFile, FileMode.Create))
                    {
                        file.Size = response.ContentLength;
                        byte[] buffer = new byte[BUFFER_SIZE];
                        int read;
                        while (!stopRequested && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            file.DownloadedSize += read;
                            if (SupportsProgress)
                            {
                                raise(ProgressChanged);
                            }
                        }
                    }
                    if (stopRequested)
                    {
                        File.Delete(localFile);
                    }
                    else
                    {
                        completed.Add(localFile);
                    }
                }
                catch (Exception e)
                {
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }
                    post(delegate { if (FileDownloadFailed != null) FileDownloadFailed(this, e); });
                }
            }
            if (stopRequested)
            {
                foreach (string file in completed)
                {
                    if (DeleteCompletedFilesAfterCancel)
                    {
                        File.Delete(file);
                    }
                }
                raise(Canceled);
            }
            else
            {
                raise(Completed);
            }
        }

        private void raise(EventHandler handler)
        {
            post(delegate { if (handler != null) handler(this, EventArgs.Empty); });
        }

        /// <summary>
        /// Los eventos llegan por el contexto del hilo que llamó a Start (el de la ventana), o en
        /// el hilo de descarga si no lo hay. La descarga espera a cada manejador, así que
        /// CurrentFile es el del evento.
        /// </summary>
        private void post(SendOrPostCallback callback)
        {
            if (context != null)
            {
                context.Send(callback, null);
            }
            else
            {
                callback(null);
            }
        }
    }
}
