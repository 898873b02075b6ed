/*
 * Runs the start-up work of FormLauncherController on a BackgroundWorker once the window is on
 * screen, and shows the name and description of each step as progress reports arrive. When the
 * work ends, the result picks one of three paths: open the main chart window with the controller's
 * Config, ChartsManager and LicenseManager, start the executable again, or just close. The class
 * also gives the application's name, icon, update index path and folder, and itself as the context
 * form, through IUpdatable.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Updates;
using VisorCartas.controllers;

namespace VisorCartas
{
	/// <summary>
	/// Ventana de inicio: ejecuta FormLauncherController.start en segundo plano, muestra cada paso y
	/// al terminar abre la ventana principal, reinicia el programa o termina. Es también lo que se
	/// actualiza del programa (IUpdatable).
	/// </summary>
	public class FormLauncher : System.Windows.Forms.Form, IUpdatable
	{
		/// <summary>
		/// Must be assigned before the form is shown, because OnShown starts the worker and DoWork
		/// calls Controller.start; a null here reaches RunWorkerCompleted as e.Error and ends in
		/// the error message.
		/// </summary>
		public FormLauncherController Controller { get; set; }

		public FormLauncher()
		{
			InitializeComponent();
			labelTitle.Text = Config.APP_TEXT + " - " + Config.VERSION;
		}

		public string ApplicationName
		{
			get { return Config.APP_TEXT; }
		}

		public Icon ApplicationIcon
		{
			get { return Icon; }
		}

		public string ApplicationUpdateIndexPath
		{
			get { return Config.NEW_UPDATE_URL; }
		}

		public string ApplicationPath
		{
			// Folder of the running executable, also used to build the path that Restart launches.
			get { return Path.GetDirectoryName(Application.ExecutablePath); }
		}

		public Form Context
		{
			get { return this; }
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Started here rather than in the constructor so the window is already visible while
			// the work runs; DoWork runs off the UI thread, while ProgressChanged and
			// RunWorkerCompleted come back on the UI thread.
			worker.RunWorkerAsync();
		}

		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			Controller.start(worker, e);
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Every progress report must carry a CurrentThreadState as its user state; any other
			// type makes this cast throw.
			CurrentThreadState state = (CurrentThreadState)e.UserState;
			labelItemName.Text = state.currentItemName;
			labelItemDescription.Text = state.currentItemDescription;
		}

		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Abort is the default, so a failed start skips both branches below and only closes
			// the launcher.
			FormLauncherController.LauncherControllerResult result = FormLauncherController.LauncherControllerResult.Abort;
			if (e.Error != null)
			{
				MessageBox.Show("Error iniciando el programa: " + e.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// e.Result is read only when there is no error, because reading it after a failure
				// rethrows that error.
				result = (FormLauncherController.LauncherControllerResult)e.Result;
			}

			if (result == FormLauncherController.LauncherControllerResult.Continue)
			{
				// The launcher is hidden rather than closed. ShowDialog blocks until the main
				// window is closed, and only then does Close below end the launcher.
				Hide();
				FormVisorCartas form = new FormVisorCartas();
				form.Config = Controller.Config;
				form.ChartsManager = Controller.ChartsManager;
				form.LicenseManager = Controller.LicenseManager;
				form.ShowDialog();
			}
			else if (result == FormLauncherController.LauncherControllerResult.Restart)
			{
				// The new instance is started from the executable's folder before this launcher
				// closes.
				Process.Start(Path.Combine(ApplicationPath, Config.EXEC));
			}
			Close();
		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.ComponentModel.BackgroundWorker worker;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelItemName;
		private System.Windows.Forms.Label labelItemDescription;
		private System.Windows.Forms.ProgressBar progressBar;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.worker = new System.ComponentModel.BackgroundWorker();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelItemName = new System.Windows.Forms.Label();
			this.labelItemDescription = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// worker
			// 
			this.worker.WorkerReportsProgress = true;
			this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
			this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
			this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(12, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(456, 24);
			// 
			// labelItemName
			// 
			this.labelItemName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelItemName.Location = new System.Drawing.Point(12, 48);
			this.labelItemName.Name = "labelItemName";
			this.labelItemName.Size = new System.Drawing.Size(456, 17);
			this.labelItemName.Text = "Iniciando...";
			// 
			// labelItemDescription
			// 
			this.labelItemDescription.Location = new System.Drawing.Point(12, 68);
			this.labelItemDescription.Name = "labelItemDescription";
			this.labelItemDescription.Size = new System.Drawing.Size(456, 34);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 108);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(456, 16);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// FormLauncher
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(480, 136);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelItemName);
			this.Controls.Add(this.labelItemDescription);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormLauncher";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Iniciando";
			this.ResumeLayout(false);
		}

		#endregion Designer
	}
}
