/*
 * Downloads a chosen set of charts while a modal progress form is shown. generateDownloadList
 * flattens chart folders into a list of charts that can be downloaded. downloadChartList queues
 * each of those charts in the inherited FileDownloader, starts it and shows the form. Downloader
 * events drive the form's progress bars and event log, and a per-run failure flag picks the
 * closing message. Cancelling from the form stops the downloader.
 */
using System;
using FileDownloaderApp;

namespace VisorCartas.Charts {
	public class ChartDownloader : FileDownloader {
		/// <summary>
		/// One progress window is reused for every run, so downloadChartList resets its progress
		/// and its event list before each run.
		/// </summary>
		private Updates.FormProgress formDownload;
		/// <summary>
		/// Set when any file in the current run fails, cleared when each run starts and read when
		/// the run completes.
		/// </summary>
		private bool chartDownloadErrorOcurred;

		public ChartDownloader() : base() {
			formDownload = new Updates.FormProgress();
			formDownload.Action = "Descargando";
			formDownload.CancelRequested += new EventHandler(formDownload_CancelRequested);

			ProgressChanged += new EventHandler(downloader_ProgressChanged);
			Completed += new EventHandler(downloader_Completed);
			Canceled += new EventHandler(downloader_Canceled);
			FileDownloadStarted += new EventHandler(downloader_FileDownloadStarted);
			FileDownloadFailed += new FailEventHandler(downloader_FileDownloadFailed);

			DeleteCompletedFilesAfterCancel = true;

			SupportsProgress = true;
			ProgressInBytes = false;
		}

		private void formDownload_CancelRequested(object sender, EventArgs e) {
			cancel();
		}

		/// <summary>
		/// Stop is called only when the downloader reports that it can stop, so a cancel after
		/// completion does nothing.
		/// </summary>
		public void cancel() {
			if(CanStop)
				Stop();
		}

		public void downloadChartList(System.Collections.Generic.List<Chart> list) {
			formDownload.ResetProgress();
			formDownload.clearEvents();
			formDownload.Status = Updates.FormProgress.StatusType.WAITING;
			chartDownloadErrorOcurred = false;
			// Clears the previous queue. Charts with a null or empty Url are skipped and never
			// reach the downloader.
			Files.Clear();
			foreach(Chart chart in list)
				if(chart.Url != null && !chart.Url.Equals("")) {
					Updates.FileInfo fileInfo = new Updates.FileInfo(chart.Url, chart.File, chart.FullPath, chart);
					Files.Add(fileInfo);
				}
			formDownload.addEventLine("Iniciando descarga...");
			// Start comes before ShowDialog because the modal form blocks this call until it is
			// closed. Progress reaches the form through the handlers below.
			Start();
			formDownload.ShowDialog();
		}

		private void downloader_ProgressChanged(object sender, EventArgs e) {
			formDownload.CurrentActionProgress = (int)CurrentFilePercentage();
			formDownload.TotalProgress = (int)TotalPercentage();
			formDownload.CurrentActionSizeProgress = FileDownloader.FormatSizeDecimal(CurrentFile.DownloadedSize, 1);
		}

		private void downloader_Canceled(object sender, EventArgs e) {
			formDownload.Status = Updates.FormProgress.StatusType.CANCELED;
			formDownload.ResetProgress();
			formDownload.addEventLine("Descarga cancelada.");
		}

		private void downloader_Completed(object sender, EventArgs e) {
			if(chartDownloadErrorOcurred) {
				formDownload.addEventLine("ATENCION!! Algunas cartas no se han podido descargar.");
				formDownload.addEventLine("ATENCION!! Vuelva a intentarlo más tarde o espere a la próxima actualización del índice.");
				formDownload.TotalProgress = 100;
			} else
				formDownload.addEventLine("Descarga finalizada.");
			formDownload.Status = Updates.FormProgress.StatusType.CANCELED;
		}

		private void downloader_FileDownloadStarted(object sender, EventArgs e) {
			formDownload.ActionDetail = CurrentFile.Name;
			String path = System.IO.Path.Combine(CurrentFile.LocalPath, CurrentFile.Name);
			// Shortens long paths to the file name plus the 20 characters before it. For example,
			// a 5-character name in a 60-character path shows as "..." followed by the last 25
			// characters.
			if(path.Length > CurrentFile.Name.Length + 20)
				path = "..." + path.Substring(path.Length - CurrentFile.Name.Length - 20);
			formDownload.addEventLine("Descargando: " + path);
		}

		private void downloader_FileDownloadFailed(object sender, Exception e) {
			formDownload.addEventLine("ERROR: " + e.GetBaseException().Message);
			chartDownloadErrorOcurred = true;
		}

		private bool checkPathAndFileLength(Chart chart) {
			string fullName = chart.FullPath + "\\" + chart.Name + ".pdf";

			// Rejects a folder or a name longer than 248 characters, or a full name longer than
			// the 260 characters the message names. The user is told about each rejected chart.
			if(chart.FullPath.Length > 248 || chart.Name.Length > 248 || fullName.Length > 260) {
				System.Windows.Forms.MessageBox.Show("No se puede descargar: " + fullName + "\n" + "La ruta y el nombre del fichero no pueden exceder los 260 caracteres");
				return false;
			}
			return true;
		}

		public System.Collections.Generic.List<Chart> generateDownloadList(System.Collections.IList list) {
			System.Collections.Generic.List<Chart> result = new System.Collections.Generic.List<Chart>();
			foreach(Chart chart in list)
				generateDownloadList(result, chart);
			return result;
		}

		/// <summary>
		/// Recurses through folders (getCharts not null) and adds each leaf chart that has a Url
		/// once. A child that fails the length check stops the rest of that folder's children, but
		/// charts already added stay in the result.
		/// </summary>
		protected void generateDownloadList(System.Collections.Generic.List<Chart> result, Chart current) {
			if(current != null) {
				if(current.getCharts() != null) {
					foreach(Chart chart in current.getCharts()) {
						if(!checkPathAndFileLength(chart))
							return;
						generateDownloadList(result, chart);
					}
				} else if(current.Url != null && !"".Equals(current.Url)) {
					if(!checkPathAndFileLength(current))
						return;
					if(!result.Contains(current))
						result.Add(current);
				}
			}
		}
	}
}
