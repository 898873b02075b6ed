/*
 * Brings the files of an IUpdatable up to date from its update index. DoUpdate reads the index and
 * the installed record, then picks items whose file is missing or has a different hash, or whose
 * version is newer than the recorded one. It hands those items to download. download fetches them
 * into a fresh temporary folder through FileDownloader and waits for it to complete or be
 * cancelled. It then checks each hash, copies the good files into ApplicationPath and returns the
 * failures. DoUpdate drops the failures from the index, merges the rest into the record and
 * rewrites it with savePackage, in the layout loadPackage reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FileDownloaderApp;
using log4net;
using VisorCartas.License;

namespace Updates
{
    /// <summary>
    /// Actualiza un IUpdatable: lee su índice de actualización (un Package en XML, desde una URL o
    /// un fichero), lo compara con el paquete instalado (guardado en ApplicationPath), descarga lo
    /// nuevo o cambiado, comprueba su resumen, lo instala y guarda el paquete instalado.
    /// </summary>
    public class UpdateManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public enum UpdateResult { NONE, UPDATED, RESTART, ERROR }

        /// <summary>
        /// Nombre del paquete instalado, en la ruta de la aplicación.
        /// </summary>
        public static string INSTALLED_FILE = "installed.xml";

        private IUpdatable updatable;

        public LicenseManager LicenseManager { get; set; }

        public UpdateManager(IUpdatable updatable)
        {
            this.updatable = updatable;
        }

        /// <summary>
        /// Lanza una excepción si no se puede leer el índice; una descarga fallida o con un resumen
        /// incorrecto se informa (ERROR) y el elemento no se instala.
        /// </summary>
        public UpdateResult DoUpdate()
        {
            Uri indexUri = toUri(updatable.ApplicationUpdateIndexPath);
            Package index = loadPackage(indexUri);
            string installedFile = Path.Combine(updatable.ApplicationPath, INSTALLED_FILE);
            // Without installed.xml, installed stays null, so items are judged only by their files
            // on disk, the early NONE return below cannot happen, and a new record is always
            // written.
            Package installed = File.Exists(installedFile) ? loadPackage(toUri(installedFile)) : null;

            List<Item> pending = new List<Item>();
            foreach (Item item in index.Items)
            {
                Item old = (installed == null ? null : installed.searchItemByKey(item.Key));
                // An item is pending when its file is missing or does not match the index hash, or
                // when the record holds it with an older version. A file already matching the hash
                // but recorded as older is downloaded again. An item absent from the record whose
                // file already matches is skipped.
                if (!isInstalled(item) || (old != null && item.Version.isNewerThan(old.Version)))
                {
                    pending.Add(item);
                }
            }
            // Returns without rewriting the record only if nothing is pending, a record exists and
            // the package version is not newer. A newer package version with nothing pending still
            // falls through, rewrites the record and ends in NONE.
            if (pending.Count == 0 && installed != null && !index.Version.isNewerThan(installed.Version))
            {
                return UpdateResult.NONE;
            }

            log.Info("Actualizando " + updatable.ApplicationName + ": " + pending.Count + " elementos.");
            // The failed items are the same references held in index.Items, so Remove below finds
            // them.
            List<Item> failed = download(pending, indexUri);
            foreach (Item item in failed)
            {
                // Failed items are taken out before merge, so merge does not receive them and the
                // record is not updated for them.
                index.Items.Remove(item);
            }
            if (installed == null)
            {
                installed = new Package();
            }
            installed.merge(index);
            savePackage(installed, installedFile);

            // ERROR takes priority, so RESTART is returned only when every pending item succeeded.
            if (failed.Count > 0)
            {
                return UpdateResult.ERROR;
            }
            if (pending.Exists(item => item.Restart))
            {
                return UpdateResult.RESTART;
            }
            return (pending.Count > 0 ? UpdateResult.UPDATED : UpdateResult.NONE);
        }

        private bool isInstalled(Item item)
        {
            // item.Path is relative to ApplicationPath; if it is rooted, Path.Combine returns it
            // unchanged.
            string file = Path.Combine(updatable.ApplicationPath, item.Path);
            return File.Exists(file) && hashMatches(file, item);
        }

        private static bool hashMatches(string file, Item item)
        {
            // The comparison ignores letter case, and a null Hash is compared as "".
            return string.Equals(Hasher.HashFile(file, item.HashType), item.Hash ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Descarga los elementos a una carpeta temporal, con la ventana de progreso sobre Context
        /// si lo hay, e instala los que llegan con su resumen correcto. Devuelve los que fallan.
        /// </summary>
        private List<Item> download(List<Item> items, Uri indexUri)
        {
            List<Item> failed = new List<Item>();
            // With nothing to fetch, no temporary folder or window is created.
            if (items.Count == 0)
            {
                return failed;
            }
            // A new GUID-named folder per call, so separate runs never share downloaded files.
            string tempPath = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            FileDownloader downloader = new FileDownloader();
            downloader.DeleteCompletedFilesAfterCancel = true;
            for (int i = 0; i < items.Count; i++)
            {
                // Each file is saved under its position ("0", "1", …) rather than its own name,
                // and the check loop below rebuilds the same path from i. A relative Url is
                // resolved against the index location, while an absolute one is kept. The Item
                // goes in Tag so the started handler can show its Path.
                downloader.Files.Add(new FileInfo(new Uri(indexUri, items[i].Url).AbsoluteUri, i.ToString(), tempPath, items[i]));
            }
            FormProgress form = null;
            // Both Completed and Canceled set this event, so WaitOne returns on either outcome.
            ManualResetEvent done = new ManualResetEvent(false);
            downloader.Completed += delegate { done.Set(); };
            downloader.Canceled += delegate { done.Set(); };
            // form is captured by the closure and may still be null (for example, with no
            // Context); report then only logs.
            downloader.FileDownloadFailed += delegate(object sender, Exception e) { report(form, "Error descargando: " + e.GetBaseException().Message); };
            Form context = updatable.Context;
            if (context != null)
            {
                // The window is created and shown on the Context's thread. Start is called after
                // the handlers are attached, so no started or progress event is missed.
                context.Invoke((MethodInvoker)delegate
                {
                    form = new FormProgress();
                    form.Action = "Actualizando " + updatable.ApplicationName;
                    form.CancelRequested += delegate { downloader.Stop(); };
                    downloader.FileDownloadStarted += delegate { form.ActionDetail = ((Item)downloader.CurrentFile.Tag).Path; };
                    downloader.ProgressChanged += delegate
                    {
                        // The percentages are truncated to int and clamped by the form to 0 to
                        // 100.
                        form.CurrentActionProgress = (int)downloader.CurrentFilePercentage();
                        form.TotalProgress = (int)downloader.TotalPercentage();
                    };
                    form.Show(context);
                    downloader.Start();
                });
            }
            else
            {
                downloader.Start();
            }
            // Blocks the calling thread until the download completes or is cancelled. If DoUpdate
            // runs on the Context's thread, the window cannot repaint while this waits.
            done.WaitOne();

            for (int i = 0; i < items.Count; i++)
            {
                string file = Path.Combine(tempPath, i.ToString());
                // A missing file counts as a failure; a download error, if any, was already
                // reported through FileDownloadFailed.
                if (!File.Exists(file))
                {
                    failed.Add(items[i]);
                }
                else if (!hashMatches(file, items[i]))
                {
                    report(form, "El fichero descargado de '" + items[i].Key + "' no es correcto.");
                    failed.Add(items[i]);
                }
                else
                {
                    string target = Path.Combine(updatable.ApplicationPath, items[i].Path);
                    // The target folder is created first because File.Copy does not create
                    // folders; overwrite replaces the old file.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            }
            if (Directory.Exists(tempPath))
            {
                // The folder may not exist if no file was ever saved.
                Directory.Delete(tempPath, true);
            }
            if (form != null)
            {
                // form is only non-null when context was set, so context is valid here.
                context.Invoke((MethodInvoker)form.Close);
            }
            return failed;
        }

        private void report(FormProgress form, string message)
        {
            log.Error(updatable.ApplicationName + ": " + message);
            if (form != null)
            {
                // BeginInvoke queues the line on the window's thread without making the caller
                // wait.
                form.BeginInvoke((MethodInvoker)delegate { form.addEventLine(message); });
            }
        }

        private static Uri toUri(string path)
        {
            // A path without "://" is made absolute against the current directory and becomes a
            // file URI, so loadPackage reads local files and URLs alike through WebRequest.
            return (path.Contains("://") ? new Uri(path) : new Uri(Path.GetFullPath(path)));
        }

        private static Package loadPackage(Uri uri)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external entities referenced by the document are not
            // fetched.
            doc.XmlResolver = null;
            using (WebResponse response = WebRequest.Create(uri).GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                doc.Load(stream);
            }
            XmlElement packageNode = doc.DocumentElement;
            Package package = new Package();
            package.Key = packageNode.GetAttribute("key");
            package.Description = packageNode.GetAttribute("description");
            package.Version = NumericVersion.CreateNumericVersion(packageNode.GetAttribute("version"));
            // Only "item" elements directly under the root are read, and a missing attribute
            // yields "" from GetAttribute.
            foreach (XmlElement itemNode in packageNode.SelectNodes("item"))
            {
                Item item = new Item();
                item.Key = itemNode.GetAttribute("key");
                item.Version = NumericVersion.CreateNumericVersion(itemNode.GetAttribute("version"));
                item.Url = itemNode.GetAttribute("url");
                item.Path = itemNode.GetAttribute("path");
                item.Hash = itemNode.GetAttribute("hash");
                if (itemNode.HasAttribute("hashType"))
                {
                    // A missing hashType leaves NONE from the Item constructor. A value that is
                    // not a HashType name (case-sensitive) makes Enum.Parse throw, and the
                    // exception leaves DoUpdate.
                    item.HashType = (HashType)Enum.Parse(typeof(HashType), itemNode.GetAttribute("hashType"));
                }
                // Only "true", in any letter case, sets Restart; a missing attribute or any other
                // text means false.
                item.Restart = itemNode.GetAttribute("restart").Equals("true", StringComparison.OrdinalIgnoreCase);
                package.addItem(item);
            }
            return package;
        }

        private static void savePackage(Package package, string file)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
            {
                // Writes the same element and attribute names that loadPackage reads, overwriting
                // the file. restart is lowercased and hashType is written as its enum name, so
                // both parse back.
                writer.WriteStartElement("package");
                writer.WriteAttributeString("key", package.Key);
                writer.WriteAttributeString("version", package.Version.ToString());
                writer.WriteAttributeString("description", package.Description);
                foreach (Item item in package.Items)
                {
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("key", item.Key);
                    writer.WriteAttributeString("version", item.Version.ToString());
                    writer.WriteAttributeString("url", item.Url);
                    writer.WriteAttributeString("path", item.Path);
                    writer.WriteAttributeString("hash", item.Hash);
                    writer.WriteAttributeString("hashType", item.HashType.ToString());
                    writer.WriteAttributeString("restart", item.Restart.ToString().ToLower());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
