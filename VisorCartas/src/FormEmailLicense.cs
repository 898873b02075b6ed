/*
 * Collects license data in one of three modes chosen by the caller; each mode setter enables the
 * email box and shows or hides the resend button as needed. In WaitingActivationMode the fields
 * are preloaded and remembered. If either field is changed, bAccept_Click switches to
 * NewInstallationMode before validating. Email is required only in NewInstallationMode, and the
 * device name in every mode but WaitingActivationMode. On success the dialog closes with OK and
 * the trimmed values come from getEmail and getDeviceName.
 */
using System;
using System.Windows.Forms;
using VisorCartas.controllers;

namespace VisorCartas
{
	/// <summary>
	/// Pide al usuario los datos de la licencia: correo y nombre del dispositivo en una instalación
	/// nueva, sólo el nombre en un dispositivo nuevo, y en una licencia sin activar permite reenviar
	/// el correo de activación o cambiar los datos (entonces queda en NewInstallationMode).
	/// </summary>
	public class FormEmailLicense : System.Windows.Forms.Form
	{
		public enum FormModeType { NewInstallationMode, NewDeviceMode, WaitingActivationMode }

		private string initialEmail;
		private string initialDeviceName;

		public LicenseController LicenseController { get; set; }

		public FormModeType FormMode { get; set; }

		public FormEmailLicense()
		{
			InitializeComponent();
			// The form starts in NewInstallationMode, so the email box is enabled and the resend
			// button hidden until a caller changes the mode.
			setNewInstallationMode();
		}

		public void setDescription(string description)
		{
			labelDescription.Text = description;
		}

		public void setNewInstallationMode()
		{
			FormMode = FormModeType.NewInstallationMode;
			tbEmail.Enabled = true;
			bSendActivation.Visible = false;
		}

		public void setNewDeviceMode()
		{
			FormMode = FormModeType.NewDeviceMode;
			// The email box is disabled, but getEmail still returns whatever text it holds.
			tbEmail.Enabled = false;
			bSendActivation.Visible = false;
		}

		public void setWaitingActivationMode(string email, string deviceName)
		{
			FormMode = FormModeType.WaitingActivationMode;
			// Nulls become "" so the comparison in bAccept_Click, made against trimmed text that
			// is never null, does not fail on them.
			initialEmail = email ?? "";
			initialDeviceName = deviceName ?? "";
			tbEmail.Text = initialEmail;
			tbDeviceName.Text = initialDeviceName;
			tbEmail.Enabled = true;
			bSendActivation.Visible = true;
		}

		public string getEmail()
		{
			return tbEmail.Text.Trim();
		}

		public string getDeviceName()
		{
			return tbDeviceName.Text.Trim();
		}

		private void bSendActivation_Click(object sender, EventArgs e)
		{
			// LicenseController must be set before this button can be clicked; a null one throws
			// NullReferenceException.
			LicenseController.sendLicenseActivation();
		}

		private void bAccept_Click(object sender, EventArgs e)
		{
			// Edited data turns a waiting license into a new installation, so the email is then
			// required too, and FormMode read after the dialog shows the change.
			if (FormMode == FormModeType.WaitingActivationMode
				&& (!getEmail().Equals(initialEmail) || !getDeviceName().Equals(initialDeviceName)))
			{
				FormMode = FormModeType.NewInstallationMode;
			}
			if (FormMode == FormModeType.NewInstallationMode && getEmail().Equals(""))
			{
				labelError.Text = "Introduzca una dirección de correo electrónico.";
				return;
			}
			// An unchanged waiting license is accepted without checks, even if both fields are
			// empty.
			if (FormMode != FormModeType.WaitingActivationMode && getDeviceName().Equals(""))
			{
				labelError.Text = "Introduzca un nombre para el dispositivo.";
				return;
			}
			DialogResult = DialogResult.OK;
		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.TextBox tbEmail;
		private System.Windows.Forms.Label labelDeviceName;
		private System.Windows.Forms.TextBox tbDeviceName;
		private System.Windows.Forms.Label labelError;
		private System.Windows.Forms.Button bSendActivation;
		private System.Windows.Forms.Button bAccept;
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
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelEmail = new System.Windows.Forms.Label();
			this.tbEmail = new System.Windows.Forms.TextBox();
			this.labelDeviceName = new System.Windows.Forms.Label();
			this.tbDeviceName = new System.Windows.Forms.TextBox();
			this.labelError = new System.Windows.Forms.Label();
			this.bSendActivation = new System.Windows.Forms.Button();
			this.bAccept = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(12, 9);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(400, 60);
			this.labelDescription.Text = "Es la primera vez que inicia el programa. Introduzca su dirección de correo electrónico y un nombre para este dispositivo.";
			// 
			// labelEmail
			// 
			this.labelEmail.Location = new System.Drawing.Point(12, 75);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(120, 17);
			this.labelEmail.Text = "Correo electrónico:";
			// 
			// tbEmail
			// 
			this.tbEmail.Location = new System.Drawing.Point(138, 72);
			this.tbEmail.Name = "tbEmail";
			this.tbEmail.Size = new System.Drawing.Size(274, 20);
			this.tbEmail.TabIndex = 0;
			// 
			// labelDeviceName
			// 
			this.labelDeviceName.Location = new System.Drawing.Point(12, 101);
			this.labelDeviceName.Name = "labelDeviceName";
			this.labelDeviceName.Size = new System.Drawing.Size(120, 17);
			this.labelDeviceName.Text = "Nombre del dispositivo:";
			// 
			// tbDeviceName
			// 
			this.tbDeviceName.Location = new System.Drawing.Point(138, 98);
			this.tbDeviceName.Name = "tbDeviceName";
			this.tbDeviceName.Size = new System.Drawing.Size(274, 20);
			this.tbDeviceName.TabIndex = 1;
			// 
			// labelError
			// 
			this.labelError.ForeColor = System.Drawing.Color.Red;
			this.labelError.Location = new System.Drawing.Point(12, 126);
			this.labelError.Name = "labelError";
			this.labelError.Size = new System.Drawing.Size(400, 17);
			// 
			// bSendActivation
			// 
			this.bSendActivation.Location = new System.Drawing.Point(12, 150);
			this.bSendActivation.Name = "bSendActivation";
			this.bSendActivation.Size = new System.Drawing.Size(170, 23);
			this.bSendActivation.TabIndex = 4;
			this.bSendActivation.Text = "Reenviar correo de activación";
			this.bSendActivation.UseVisualStyleBackColor = true;
			this.bSendActivation.Click += new System.EventHandler(this.bSendActivation_Click);
			// 
			// bAccept
			// 
			this.bAccept.Location = new System.Drawing.Point(238, 150);
			this.bAccept.Name = "bAccept";
			this.bAccept.Size = new System.Drawing.Size(84, 23);
			this.bAccept.TabIndex = 2;
			this.bAccept.Text = "Aceptar";
			this.bAccept.UseVisualStyleBackColor = true;
			this.bAccept.Click += new System.EventHandler(this.bAccept_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(328, 150);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(84, 23);
			this.bCancel.TabIndex = 3;
			this.bCancel.Text = "Cancelar";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// FormEmailLicense
			// 
			this.AcceptButton = this.bAccept;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(424, 185);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.tbEmail);
			this.Controls.Add(this.labelDeviceName);
			this.Controls.Add(this.tbDeviceName);
			this.Controls.Add(this.labelError);
			this.Controls.Add(this.bSendActivation);
			this.Controls.Add(this.bAccept);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormEmailLicense";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Licencia";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Designer
	}
}
