/*
 * Progress window for a download: callers fill in the action text, the detail, the size text and
 * two bars (current file and total), and append event lines. The single button's role depends on
 * Status. While it is WAITING, a click disables the button and raises CancelRequested. Once the
 * owner sets Status to CANCELED, the same button closes the window, which has no control box of
 * its own.
 */
using System;
using System.Windows.Forms;

namespace Updates
{
	/// <summary>
	/// Ventana de progreso de una descarga: acción, detalle, progreso del fichero y total, y la
	/// lista de eventos. En estado WAITING el botón pide cancelar; en CANCELED (terminado) cierra.
	/// </summary>
	public class FormProgress : System.Windows.Forms.Form
	{
		public enum StatusType { WAITING, CANCELED }

		private StatusType status;

		public event EventHandler CancelRequested;

		public FormProgress()
		{
			InitializeComponent();
			Status = StatusType.WAITING;
		}

		public string Action
		{
			get { return labelAction.Text; }
			set { labelAction.Text = value; }
		}

		public string ActionDetail
		{
			get { return labelActionDetail.Text; }
			set { labelActionDetail.Text = value; }
		}

		public string CurrentActionSizeProgress
		{
			get { return labelSize.Text; }
			set { labelSize.Text = value; }
		}

		public int CurrentActionProgress
		{
			get { return progressCurrent.Value; }
			// Clamped because a ProgressBar throws when Value falls outside Minimum to Maximum (0
			// to 100 by default); for example, 130 becomes 100 and -5 becomes 0.
			set { progressCurrent.Value = Math.Max(0, Math.Min(100, value)); }
		}

		public int TotalProgress
		{
			get { return progressTotal.Value; }
			set { progressTotal.Value = Math.Max(0, Math.Min(100, value)); }
		}

		public StatusType Status
		{
			get { return status; }
			set
			{
				status = value;
				bCancel.Text = (status == StatusType.WAITING ? "Cancelar" : "Cerrar");
				// Re-enabling here undoes the disable done in bCancel_Click, so setting Status is
				// what makes the button usable again.
				bCancel.Enabled = true;
			}
		}

		public void ResetProgress()
		{
			CurrentActionProgress = 0;
			TotalProgress = 0;
			CurrentActionSizeProgress = "";
			ActionDetail = "";
		}

		public void clearEvents()
		{
			listEvents.Items.Clear();
		}

		public void addEventLine(string line)
		{
			listEvents.Items.Add(line);
			// Scrolls so the newest line stays visible.
			listEvents.TopIndex = listEvents.Items.Count - 1;
		}

		private void bCancel_Click(object sender, EventArgs e)
		{
			if (Status == StatusType.CANCELED)
			{
				Close();
			}
			else
			{
				// Disabled so repeated clicks cannot raise CancelRequested again until the owner
				// sets Status.
				bCancel.Enabled = false;
				if (CancelRequested != null)
				{
					CancelRequested(this, EventArgs.Empty);
				}
			}
		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelAction;
		private System.Windows.Forms.Label labelActionDetail;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.ProgressBar progressCurrent;
		private System.Windows.Forms.ProgressBar progressTotal;
		private System.Windows.Forms.ListBox listEvents;
		private System.Windows.Forms.Button bCancel;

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
			this.labelAction = new System.Windows.Forms.Label();
			this.labelActionDetail = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.progressCurrent = new System.Windows.Forms.ProgressBar();
			this.progressTotal = new System.Windows.Forms.ProgressBar();
			this.listEvents = new System.Windows.Forms.ListBox();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelAction
			// 
			this.labelAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelAction.Location = new System.Drawing.Point(12, 9);
			this.labelAction.Name = "labelAction";
			this.labelAction.Size = new System.Drawing.Size(460, 17);
			this.labelAction.Text = "Acción";
			// 
			// labelActionDetail
			// 
			this.labelActionDetail.Location = new System.Drawing.Point(12, 30);
			this.labelActionDetail.Name = "labelActionDetail";
			this.labelActionDetail.Size = new System.Drawing.Size(360, 17);
			// 
			// labelSize
			// 
			this.labelSize.Location = new System.Drawing.Point(372, 30);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(100, 17);
			this.labelSize.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// progressCurrent
			// 
			this.progressCurrent.Location = new System.Drawing.Point(12, 50);
			this.progressCurrent.Name = "progressCurrent";
			this.progressCurrent.Size = new System.Drawing.Size(460, 16);
			// 
			// progressTotal
			// 
			this.progressTotal.Location = new System.Drawing.Point(12, 72);
			this.progressTotal.Name = "progressTotal";
			this.progressTotal.Size = new System.Drawing.Size(460, 16);
			// 
			// listEvents
			// 
			this.listEvents.HorizontalScrollbar = true;
			this.listEvents.Location = new System.Drawing.Point(12, 96);
			this.listEvents.Name = "listEvents";
			this.listEvents.Size = new System.Drawing.Size(460, 134);
			// 
			// bCancel
			// 
			this.bCancel.Location = new System.Drawing.Point(378, 238);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(94, 23);
			this.bCancel.Text = "Cancelar";
			this.bCancel.UseVisualStyleBackColor = true;
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// FormProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 275);
			this.ControlBox = false;
			this.Controls.Add(this.labelAction);
			this.Controls.Add(this.labelActionDetail);
			this.Controls.Add(this.labelSize);
			this.Controls.Add(this.progressCurrent);
			this.Controls.Add(this.progressTotal);
			this.Controls.Add(this.listEvents);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progreso";
			this.ResumeLayout(false);
		}

		#endregion Designer
	}
}
