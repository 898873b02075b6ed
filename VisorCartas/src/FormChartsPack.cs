/*
 * Dialog for creating or editing a charts pack. The constructor fills the type list and the format
 * parts and sets their defaults, and assigning Pack copies an existing pack into the controls. The
 * airport folder format is the chosen first part, the separator text and the remaining part.
 * cbFirstPart_SelectedIndexChanged keeps that remaining part in labelSecondPart. bAccept_Click
 * closes with OK only when the name is not blank and the folder exists. The choices are exposed
 * through getPackType, getFormat and the public text boxes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using VisorCartas.Charts;

namespace VisorCartas
{
	/// <summary>
	/// Datos de un paquete de cartas: nombre, carpeta, tipo, visibilidad y formato de los nombres de
	/// carpeta de los aeropuertos (ICAO y descripción en un orden, con un separador).
	/// </summary>
	public class FormChartsPack : System.Windows.Forms.Form
	{
		private static readonly string[] FORMAT_PARTS = { "ICAO", "Descripción" };

		public FormVisorCartas VisorCartas { get; set; }

		/// <summary>
		/// Paquete nuevo que se va a crear.
		/// </summary>
		public ChartsPack pack;

		public FormChartsPack()
		{
			InitializeComponent();
			cbType.Items.AddRange(ChartsPack.PackTypeStrings);
			cbType.SelectedIndex = 0;
			cbFirstPart.Items.AddRange(FORMAT_PARTS);
			// Setting SelectedIndex raises SelectedIndexChanged, which puts "Descripción" in
			// labelSecondPart; otherwise that label would start empty.
			cbFirstPart.SelectedIndex = 0;
			tbSeparator.Text = " - ";
		}

		/// <summary>
		/// Paquete a editar: rellena los controles con sus datos.
		/// </summary>
		public ChartsPack Pack
		{
			get { return pack; }
			set
			{
				pack = value;
				tbName.Text = pack.Name;
				tbPath.Text = pack.FullPath;
				cbVisible.Checked = pack.Visible;
				cbType.SelectedItem = pack.getStringType();
				// First part and separator are taken from the stored format only when it contains
				// both parts; otherwise the constructor's defaults stay.
				if (pack.Format.Contains(FORMAT_PARTS[0]) && pack.Format.Contains(FORMAT_PARTS[1]))
				{
					cbFirstPart.SelectedItem = pack.getFormatFirstPart();
					tbSeparator.Text = pack.getFormatSeparator();
				}
			}
		}

		public ChartsPack.PackType getPackType()
		{
			return ChartsPack.getPackType((string)cbType.SelectedItem);
		}

		public string getFormat()
		{
			// For example, "ICAO", " - " and "Descripción" give "ICAO - Descripción"; the
			// separator is used untrimmed.
			return cbFirstPart.SelectedItem + tbSeparator.Text + labelSecondPart.Text;
		}

		private void cbFirstPart_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With two parts, 1 - index picks the other one: index 0 gives "Descripción" and index
			// 1 gives "ICAO".
			labelSecondPart.Text = FORMAT_PARTS[1 - cbFirstPart.SelectedIndex];
		}

		private void bPath_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// Opens the browser at the folder currently typed.
			dialog.SelectedPath = tbPath.Text;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				tbPath.Text = dialog.SelectedPath;
			}
		}

		private void bAccept_Click(object sender, EventArgs e)
		{
			// A name of only spaces is rejected; DialogResult stays unset, so the dialog stays
			// open with the message.
			if (tbName.Text.Trim().Equals(""))
			{
				labelError.Text = "Introduzca un nombre para el paquete.";
			}
			else if (!Directory.Exists(tbPath.Text))
			{
				labelError.Text = "La carpeta del paquete no existe.";
			}
			else
			{
				// Setting DialogResult closes the modal dialog with OK.
				DialogResult = DialogResult.OK;
			}
		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelName;
		public System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Label labelPath;
		public System.Windows.Forms.TextBox tbPath;
		private System.Windows.Forms.Button bPath;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ComboBox cbType;
		public System.Windows.Forms.CheckBox cbVisible;
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.ComboBox cbFirstPart;
		private System.Windows.Forms.TextBox tbSeparator;
		private System.Windows.Forms.Label labelSecondPart;
		private System.Windows.Forms.Label labelError;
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
			this.labelName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.labelPath = new System.Windows.Forms.Label();
			this.tbPath = new System.Windows.Forms.TextBox();
			this.bPath = new System.Windows.Forms.Button();
			this.labelType = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.cbFirstPart = new System.Windows.Forms.ComboBox();
			this.tbSeparator = new System.Windows.Forms.TextBox();
			this.labelSecondPart = new System.Windows.Forms.Label();
			this.labelError = new System.Windows.Forms.Label();
			this.bAccept = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(12, 15);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(70, 17);
			this.labelName.Text = "Nombre:";
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(88, 12);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(324, 20);
			this.tbName.TabIndex = 0;
			// 
			// labelPath
			// 
			this.labelPath.Location = new System.Drawing.Point(12, 41);
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new System.Drawing.Size(70, 17);
			this.labelPath.Text = "Carpeta:";
			// 
			// tbPath
			// 
			this.tbPath.Location = new System.Drawing.Point(88, 38);
			this.tbPath.Name = "tbPath";
			this.tbPath.Size = new System.Drawing.Size(290, 20);
			this.tbPath.TabIndex = 1;
			// 
			// bPath
			// 
			this.bPath.Location = new System.Drawing.Point(384, 36);
			this.bPath.Name = "bPath";
			this.bPath.Size = new System.Drawing.Size(28, 23);
			this.bPath.TabIndex = 2;
			this.bPath.Text = "...";
			this.bPath.UseVisualStyleBackColor = true;
			this.bPath.Click += new System.EventHandler(this.bPath_Click);
			// 
			// labelType
			// 
			this.labelType.Location = new System.Drawing.Point(12, 67);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(70, 17);
			this.labelType.Text = "Tipo:";
			// 
			// cbType
			// 
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(88, 64);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(150, 21);
			this.cbType.TabIndex = 3;
			// 
			// cbVisible
			// 
			this.cbVisible.Checked = true;
			this.cbVisible.Location = new System.Drawing.Point(260, 64);
			this.cbVisible.Name = "cbVisible";
			this.cbVisible.Size = new System.Drawing.Size(100, 21);
			this.cbVisible.TabIndex = 4;
			this.cbVisible.Text = "Visible";
			// 
			// labelFormat
			// 
			this.labelFormat.Location = new System.Drawing.Point(12, 94);
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.Size = new System.Drawing.Size(70, 17);
			this.labelFormat.Text = "Formato:";
			// 
			// cbFirstPart
			// 
			this.cbFirstPart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFirstPart.Location = new System.Drawing.Point(88, 91);
			this.cbFirstPart.Name = "cbFirstPart";
			this.cbFirstPart.Size = new System.Drawing.Size(110, 21);
			this.cbFirstPart.TabIndex = 5;
			this.cbFirstPart.SelectedIndexChanged += new System.EventHandler(this.cbFirstPart_SelectedIndexChanged);
			// 
			// tbSeparator
			// 
			this.tbSeparator.Location = new System.Drawing.Point(204, 91);
			this.tbSeparator.Name = "tbSeparator";
			this.tbSeparator.Size = new System.Drawing.Size(50, 20);
			this.tbSeparator.TabIndex = 6;
			// 
			// labelSecondPart
			// 
			this.labelSecondPart.Location = new System.Drawing.Point(260, 94);
			this.labelSecondPart.Name = "labelSecondPart";
			this.labelSecondPart.Size = new System.Drawing.Size(110, 17);
			// 
			// labelError
			// 
			this.labelError.ForeColor = System.Drawing.Color.Red;
			this.labelError.Location = new System.Drawing.Point(12, 120);
			this.labelError.Name = "labelError";
			this.labelError.Size = new System.Drawing.Size(400, 17);
			// 
			// bAccept
			// 
			this.bAccept.Location = new System.Drawing.Point(238, 144);
			this.bAccept.Name = "bAccept";
			this.bAccept.Size = new System.Drawing.Size(84, 23);
			this.bAccept.TabIndex = 7;
			this.bAccept.Text = "Aceptar";
			this.bAccept.UseVisualStyleBackColor = true;
			this.bAccept.Click += new System.EventHandler(this.bAccept_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(328, 144);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(84, 23);
			this.bCancel.TabIndex = 8;
			this.bCancel.Text = "Cancelar";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// FormChartsPack
			// 
			this.AcceptButton = this.bAccept;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(424, 179);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.labelPath);
			this.Controls.Add(this.tbPath);
			this.Controls.Add(this.bPath);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.cbType);
			this.Controls.Add(this.cbVisible);
			this.Controls.Add(this.labelFormat);
			this.Controls.Add(this.cbFirstPart);
			this.Controls.Add(this.tbSeparator);
			this.Controls.Add(this.labelSecondPart);
			this.Controls.Add(this.labelError);
			this.Controls.Add(this.bAccept);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormChartsPack";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Paquete de cartas";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Designer
	}
}
