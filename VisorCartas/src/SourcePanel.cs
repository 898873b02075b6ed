/*
 * Shows one charts source in a user control: a header with name, description, picture, creation
 * date and an active checkbox, with the source's packs listed below. Assigning Source fills the
 * header and binds Index.ChartPacks to the list. Each later add, edit or delete goes through a
 * modal FormChartsPack dialog or a confirmation box. It then changes that same source's
 * ChartPacks, rebinds the list and calls fireSourceChangedEvent. The source's FixedPacks flag
 * decides whether the pack buttons show and whether Delete and double-click act, so a Source must
 * be set before the pack handlers run.
 */
using BrightIdeasSoftware;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VisorCartas.Charts;
using VisorCartas.Sources;

namespace VisorCartas
{
	/// <summary>
	/// Shows one ChartsSource with its packs; setting Source fills every label and the packs list
	/// from it.
	/// </summary>
	public class SourcePanel : System.Windows.Forms.UserControl
	{
		#region Atributos


		/// <summary>
		/// Logger keyed by the declaring type; here it only records pictures that fail to load.
		/// </summary>
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger
				(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Backing field for Source; getPackPath reads it both directly and through the property.
		/// </summary>
		private ChartsSource source;
		/// <summary>
		/// Passed on to every FormChartsPack dialog this panel opens; it stays null unless outside
		/// code sets it.
		/// </summary>
		public VisorCartas.FormVisorCartas VisorCartas { get; set; }

		#endregion Atributos

		/// <summary>
		/// Constructor
		/// </summary>
		public SourcePanel()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// Runs after InitializeComponent because it configures columnPackVisible, which is
			// created there; Source is still null at this point.
			initializePacksListView();

		}

		public VisorCartas.Sources.ChartsSource Source
		{
			get { return source; }
			// The value and its Index must be non-null, because the date and the packs list read
			// Index without a check.
			set
			{
				source = value;
				labelSourceName.Text = source.Name;
				labelSourceDesc.Text = source.Description;
					// The picture is loaded only when ImageName is non-empty, and its path is
					// relative to SourcePath.
					if ((source.ImageName != null) && (!source.ImageName.Equals("")))
					{
						try
						{
							// A failed load is only logged, so the rest of the panel still fills
							// and the picture keeps its previous image; a replaced one is disposed.
							System.Drawing.Image previous = picture.BackgroundImage;
							picture.BackgroundImage = System.Drawing.Image.FromFile(Path.Combine(source.SourcePath, source.ImageName));
							if (previous != null)
								previous.Dispose();
						}
						catch (Exception e)
						{
							log.Warn("No se ha podido cargar la imagen '" + source.ImageName +"'", e);
						}
					}
				// Day first, 24-hour clock, with seconds.
				labelDate.Text = source.Index.CreationDate.ToString("dd/MM/yyyy HH:mm:ss");
				cbActive.Checked = source.Active;
				// The add and delete handlers later change this same Index.ChartPacks collection
				// and rebind it through Objects.
				packsListView.SetObjects(Source.Index.ChartPacks);

				// This has to run after source is assigned, because it reads FixedPacks.
				setPacksVisibleButtons();
				if (source.Updatable)
				{
					bUpdate.Visible = false;
				}
				else
				{
					bUpdate.Visible = false;
				}
			}
		}

		private void initializePacksListView()
		{
			// Returns an image key by pack type: "Yes" for PDFIndex, "No" for PDFDirectory, and no
			// image for any other type.
			columnPackVisible.ImageGetter = delegate(object rowObject) {
				// The cast holds because the list is only ever given Index.ChartPacks.
				var pack = (ChartsPack)rowObject;
				if (pack.Type == ChartsPack.PackType.PDFIndex)
					return "Yes";
				else if (pack.Type == ChartsPack.PackType.PDFDirectory)
					return "No";
				else return "";
			};
			//* Tipo de la columna Activa
			var tColumn = new TypedColumn<ChartsPack>(this.columnPackVisible);
			// With single-click cell editing, clicking the checkbox writes straight into the
			// pack's Visible flag.
			tColumn.AspectGetter = delegate(ChartsPack x) { return x.Visible; };
			// The checkbox column (CheckBoxes = true in the designer) hands over a bool, which
			// this unboxes.
			tColumn.AspectPutter = delegate(ChartsPack x, Object newValue) { x.Visible = (bool)newValue; };

			// Skipped during construction, since Source is still null then; it fills the list only
			// if this method runs after a source is assigned.
			if ((Source != null) && (Source.Index != null) && (source.Index.ChartPacks != null))
			{
				packsListView.SetObjects(Source.Index.ChartPacks);
			}

		}



		/// <summary>
		/// The Delete key follows the same FixedPacks rule that hides the buttons.
		/// </summary>
		private void packsListView_KeyDown(object sender, KeyEventArgs e)
		{
			// Other keys pass through untouched.
			if (e.KeyCode == Keys.Delete)
			{
				if (!Source.FixedPacks)
					deleteSelectedChartPack();
			}
		}

		/// <summary>
		/// Does nothing without a selection. On Yes, the pack is removed from the index, the list
		/// is refreshed, and listeners are told the source changed.
		/// </summary>
		private void deleteSelectedChartPack()
		{
			if (packsListView.SelectedObject != null)
			{
				ChartsPack pack = (ChartsPack)packsListView.SelectedObject;
				// Answering No or closing the box leaves the pack and the list unchanged.
				DialogResult r = System.Windows.Forms.MessageBox.Show("¿Seguro que quiere eliminar el paquete " + pack.Name  + "?", "Pregunta",
				          MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (r == DialogResult.Yes)
				{
					Source.Index.ChartPacks.Remove(pack);
					// Reassigning Objects makes the list show the collection without the removed
					// pack.
					packsListView.Objects = Source.Index.ChartPacks;
					// Listeners hear of the change only after the index and the list are both
					// updated.
					Source.fireSourceChangedEvent();
				}
			}
		}

		/// <summary>
		/// The new pack is filled and added only on OK; a cancelled dialog discards it.
		/// </summary>
		private void bNewChartsPack_Click(object sender, EventArgs e)
		{

			// A new dialog is built on each click, and the blank pack is handed to it before it is
			// shown.
			FormChartsPack form = new FormChartsPack();
			form.VisorCartas = this.VisorCartas;
			ChartsPack pack = new ChartsPack();
			form.pack = pack;
			if (form.ShowDialog() == DialogResult.OK) {
				pack.Name = form.tbName.Text;
				// Kept relative when it lies inside the source folder; see getPackPath.
				pack.Path = getPackPath(form.tbPath.Text);
				pack.Visible = form.cbVisible.Checked;
				pack.Type = form.getPackType();
				pack.Format = form.getFormat();
				// The back-reference to the owning source is set here; the edit path does not
				// touch it.
				pack.Source = Source;
				Source.Index.ChartPacks.Add(pack);
				bDeleteChartsPack.Enabled = false;
				packsListView.Objects = Source.Index.ChartPacks;
				Source.fireSourceChangedEvent();

			}

		}

		private void packsListView_DoubleClick(object sender, EventArgs e)
		{
			// In sources with FixedPacks, a double-click does nothing.
			if (!Source.FixedPacks)
				showChartsPackForm();
		}



		/// <summary>
		/// Edits the selected pack in place, copying the dialog values back only on OK.
		/// </summary>
		private void showChartsPackForm()
		{
			if (packsListView.SelectedObject != null)
			{
				ChartsPack pack = (ChartsPack)packsListView.SelectedObject;
				FormChartsPack form = new FormChartsPack();
				form.VisorCartas = this.VisorCartas;
				// The dialog gets the listed object itself, so the assignments below change the
				// row's pack directly.
				form.Pack = pack;
				if (form.ShowDialog() == DialogResult.OK) {
					pack.Name = form.tbName.Text;
					pack.Path = getPackPath(form.tbPath.Text);
					pack.Visible = form.cbVisible.Checked;
					pack.Type = form.getPackType();
					pack.Format = form.getFormat();
					packsListView.Objects = Source.Index.ChartPacks;
					Source.fireSourceChangedEvent();

				}
			}
		}

		/// <summary>
		/// A path inside the source folder becomes relative to it. For example, with SourcePath
		/// "C:\Cartas", "C:\Cartas\Pack1" becomes ".\Pack1". Any other path is kept as given.
		/// </summary>
		private string getPackPath(string path)
		{
			var res = path;

			//* la ruta absoluta se sustituye por ./sourceDir/otraDir
			//* solo en el caso de que este dentro del sourceDir
			if (path.StartsWith(Source.SourcePath + Path.DirectorySeparatorChar))
			{
				// Example: with SourcePath "C:\Cartas" (9 characters),
				// "C:\Cartas\Pack1".Substring(9) gives "\Pack1", and the "." prefix makes
				// ".\Pack1". Because the check above appends the separator, "C:\CartasOld\x" does
				// not match and stays absolute.
				res = "." + path.Substring(this.source.SourcePath.Length);

			}
			return res;
		}

		/// <summary>
		/// Edit and delete are enabled only while a row is selected.
		/// </summary>
		private void setPacksActivatedButtons()
		{
			// MultiSelect is off, so at most one row is selected, and -1 means none.
			if (packsListView.SelectedIndex != -1)
			{
				bDeleteChartsPack.Enabled = true;
				bEditChartsPack.Enabled = true;
			}
			else
			{
				bDeleteChartsPack.Enabled = false;
				bEditChartsPack.Enabled = false;
			}
		}

		/// <summary>
		/// Fixed packs hide the add, edit and delete buttons entirely.
		/// </summary>
		private void setPacksVisibleButtons()
		{
			// Runs on each Source assignment, so the buttons follow the flag of whichever source
			// is current.
			if (Source.FixedPacks)
			{
				bNewChartsPack.Visible = false;
				bEditChartsPack.Visible = false;
				bDeleteChartsPack.Visible = false;
			}
			else
			{
				bNewChartsPack.Visible = true;
				bEditChartsPack.Visible = true;
				bDeleteChartsPack.Visible = true;

			}

		}

		private void bDeleteChartsPack_Click(object sender, EventArgs e)
		{
			deleteSelectedChartPack();
		}

		void bEditChartsPack_Click(object sender, System.EventArgs e)
		{
			showChartsPackForm();
		}




		private void packsListView_SelectionChanged(object sender, EventArgs e)
		{
			setPacksActivatedButtons();
		}

		private void bGenerateIndex_Click(object sender, System.EventArgs e)
		{
			if (Source != null) {
				// The pack list is not rebound here.
				Source.generateIndex();
			}
		}

		/// <summary>
		/// The null check covers changes made before any Source is assigned.
		/// </summary>
		private void cbActive_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Source != null) {
				// Setting cbActive.Checked in the Source setter also raises this handler when the
				// value changes, which writes the source's own value back.
				Source.Active = cbActive.Checked;
			}
		}

		void bUpdate_Click(object sender, System.EventArgs e)
		{

		}

		#region Designer

		/// <summary>
		/// InitializeComponent never creates it, so Dispose skips it while it stays null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableConfig;
		public BrightIdeasSoftware.ObjectListView packsListView;
		private BrightIdeasSoftware.OLVColumn columnPackName;
		private BrightIdeasSoftware.OLVColumn columnPacksType;
		private BrightIdeasSoftware.OLVColumn columnPackVisible;
		private BrightIdeasSoftware.OLVColumn columnPackFormat;
		private BrightIdeasSoftware.OLVColumn columnPackPath;
		private System.Windows.Forms.Panel panelSource;
		private System.Windows.Forms.Button bEditChartsPack;
		private System.Windows.Forms.Button bDeleteChartsPack;
		private System.Windows.Forms.Button bNewChartsPack;
		private System.Windows.Forms.Label labelSourceDesc;
		private System.Windows.Forms.Label labelSourceName;
		private System.Windows.Forms.PictureBox picture;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.CheckBox cbActive;
		private System.Windows.Forms.Button bUpdate;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a one-column table: a fixed 76-pixel top row holds panelSource, a percent row
		/// fills the rest with packsListView, and a 5-pixel row sits at the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableConfig = new System.Windows.Forms.TableLayoutPanel();
			this.packsListView = new BrightIdeasSoftware.ObjectListView();
			this.columnPackName = new BrightIdeasSoftware.OLVColumn();
			this.columnPacksType = new BrightIdeasSoftware.OLVColumn();
			this.columnPackVisible = new BrightIdeasSoftware.OLVColumn();
			this.columnPackFormat = new BrightIdeasSoftware.OLVColumn();
			this.columnPackPath = new BrightIdeasSoftware.OLVColumn();
			this.panelSource = new System.Windows.Forms.Panel();
			this.cbActive = new System.Windows.Forms.CheckBox();
			this.labelDate = new System.Windows.Forms.Label();
			this.bEditChartsPack = new System.Windows.Forms.Button();
			this.bUpdate = new System.Windows.Forms.Button();
			this.bDeleteChartsPack = new System.Windows.Forms.Button();
			this.bNewChartsPack = new System.Windows.Forms.Button();
			this.labelSourceDesc = new System.Windows.Forms.Label();
			this.labelSourceName = new System.Windows.Forms.Label();
			this.picture = new System.Windows.Forms.PictureBox();
			this.tableConfig.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.packsListView)).BeginInit();
			this.panelSource.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
			this.SuspendLayout();
			// 
			// tableConfig
			// 
			this.tableConfig.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tableConfig.ColumnCount = 1;
			this.tableConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableConfig.Controls.Add(this.packsListView, 0, 1);
			this.tableConfig.Controls.Add(this.panelSource, 0, 0);
			this.tableConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableConfig.Location = new System.Drawing.Point(0, 0);
			this.tableConfig.Name = "tableConfig";
			this.tableConfig.RowCount = 3;
			this.tableConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 76F));
			this.tableConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tableConfig.Size = new System.Drawing.Size(700, 180);
			this.tableConfig.TabIndex = 1;
			// 
			// packsListView
			// 
			this.packsListView.AllColumns.Add(this.columnPackName);
			this.packsListView.AllColumns.Add(this.columnPacksType);
			this.packsListView.AllColumns.Add(this.columnPackVisible);
			this.packsListView.AllColumns.Add(this.columnPackFormat);
			this.packsListView.AllColumns.Add(this.columnPackPath);
			this.packsListView.CellEditActivation = BrightIdeasSoftware.ObjectListView.CellEditActivateMode.SingleClick;
			this.packsListView.CheckedAspectName = "";
			this.packsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnPackName,
				this.columnPacksType,
				this.columnPackVisible,
				this.columnPackFormat,
				this.columnPackPath});
			this.packsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.packsListView.FullRowSelect = true;
			this.packsListView.GridLines = true;
			this.packsListView.HideSelection = false;
			this.packsListView.Location = new System.Drawing.Point(0, 76);
			this.packsListView.Margin = new System.Windows.Forms.Padding(0);
			this.packsListView.MultiSelect = false;
			this.packsListView.Name = "packsListView";
			this.packsListView.OwnerDraw = true;
			this.packsListView.ShowGroups = false;
			this.packsListView.ShowImagesOnSubItems = true;
			this.packsListView.Size = new System.Drawing.Size(700, 99);
			this.packsListView.TabIndex = 0;
			this.packsListView.UseCompatibleStateImageBehavior = false;
			this.packsListView.UseOverlays = false;
			this.packsListView.UseSubItemCheckBoxes = true;
			this.packsListView.View = System.Windows.Forms.View.Details;
			this.packsListView.SelectionChanged += new System.EventHandler(this.packsListView_SelectionChanged);
			this.packsListView.DoubleClick += new System.EventHandler(this.packsListView_DoubleClick);
			this.packsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.packsListView_KeyDown);
			// 
			// columnPackName
			// 
			this.columnPackName.AspectName = "Name";
			this.columnPackName.IsEditable = false;
			this.columnPackName.Text = "Nombre";
			this.columnPackName.Width = 200;
			// 
			// columnPacksType
			// 
			this.columnPacksType.AspectName = "getStringType";
			this.columnPacksType.IsEditable = false;
			this.columnPacksType.Text = "Tipo";
			this.columnPacksType.Width = 100;
			// 
			// columnPackVisible
			// 
			this.columnPackVisible.AspectName = "Visible";
			this.columnPackVisible.CheckBoxes = true;
			this.columnPackVisible.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnPackVisible.ImageAspectName = "";
			this.columnPackVisible.Text = "Visible";
			this.columnPackVisible.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// columnPackFormat
			// 
			this.columnPackFormat.AspectName = "Format";
			this.columnPackFormat.IsEditable = false;
			this.columnPackFormat.Text = "Formato";
			this.columnPackFormat.Width = 122;
			// 
			// columnPackPath
			// 
			this.columnPackPath.AspectName = "Path";
			this.columnPackPath.FillsFreeSpace = true;
			this.columnPackPath.IsEditable = false;
			this.columnPackPath.Text = "Carpeta";
			// 
			// panelSource
			// 
			this.panelSource.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelSource.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSource.Controls.Add(this.cbActive);
			this.panelSource.Controls.Add(this.labelDate);
			this.panelSource.Controls.Add(this.bEditChartsPack);
			this.panelSource.Controls.Add(this.bUpdate);
			this.panelSource.Controls.Add(this.bDeleteChartsPack);
			this.panelSource.Controls.Add(this.bNewChartsPack);
			this.panelSource.Controls.Add(this.labelSourceDesc);
			this.panelSource.Controls.Add(this.labelSourceName);
			this.panelSource.Controls.Add(this.picture);
			this.panelSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSource.Location = new System.Drawing.Point(0, 0);
			this.panelSource.Margin = new System.Windows.Forms.Padding(0);
			this.panelSource.Name = "panelSource";
			this.panelSource.Size = new System.Drawing.Size(700, 76);
			this.panelSource.TabIndex = 2;
			// 
			// cbActive
			// 
			this.cbActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbActive.AutoSize = true;
			this.cbActive.Checked = true;
			this.cbActive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbActive.Location = new System.Drawing.Point(630, 7);
			this.cbActive.Name = "cbActive";
			this.cbActive.Size = new System.Drawing.Size(56, 17);
			this.cbActive.TabIndex = 25;
			this.cbActive.Text = "Activa";
			this.cbActive.UseVisualStyleBackColor = true;
			this.cbActive.CheckedChanged += new System.EventHandler(this.cbActive_CheckedChanged);
			// 
			// labelDate
			// 
			this.labelDate.Location = new System.Drawing.Point(138, 7);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(125, 19);
			this.labelDate.TabIndex = 24;
			this.labelDate.Text = "Fecha";
			// 
			// bEditChartsPack
			// 
			this.bEditChartsPack.Enabled = false;
			this.bEditChartsPack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bEditChartsPack.Location = new System.Drawing.Point(89, 43);
			this.bEditChartsPack.Name = "bEditChartsPack";
			this.bEditChartsPack.Size = new System.Drawing.Size(94, 23);
			this.bEditChartsPack.TabIndex = 22;
			this.bEditChartsPack.Text = "Editar paquete";
			this.bEditChartsPack.UseVisualStyleBackColor = true;
			this.bEditChartsPack.Click += new System.EventHandler(this.bEditChartsPack_Click);
			// 
			// bUpdate
			// 
			this.bUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bUpdate.Location = new System.Drawing.Point(592, 43);
			this.bUpdate.Name = "bUpdate";
			this.bUpdate.Size = new System.Drawing.Size(94, 23);
			this.bUpdate.TabIndex = 21;
			this.bUpdate.Text = "Actualizar";
			this.bUpdate.UseVisualStyleBackColor = true;
			this.bUpdate.Click += new System.EventHandler(this.bUpdate_Click);
			// 
			// bDeleteChartsPack
			// 
			this.bDeleteChartsPack.Enabled = false;
			this.bDeleteChartsPack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bDeleteChartsPack.Location = new System.Drawing.Point(290, 43);
			this.bDeleteChartsPack.Name = "bDeleteChartsPack";
			this.bDeleteChartsPack.Size = new System.Drawing.Size(94, 23);
			this.bDeleteChartsPack.TabIndex = 21;
			this.bDeleteChartsPack.Text = "Eliminar paquete";
			this.bDeleteChartsPack.UseVisualStyleBackColor = true;
			this.bDeleteChartsPack.Click += new System.EventHandler(this.bDeleteChartsPack_Click);
			// 
			// bNewChartsPack
			// 
			this.bNewChartsPack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bNewChartsPack.Location = new System.Drawing.Point(190, 43);
			this.bNewChartsPack.Name = "bNewChartsPack";
			this.bNewChartsPack.Size = new System.Drawing.Size(94, 23);
			this.bNewChartsPack.TabIndex = 0;
			this.bNewChartsPack.Text = "Añadir paquete";
			this.bNewChartsPack.UseVisualStyleBackColor = true;
			this.bNewChartsPack.Click += new System.EventHandler(this.bNewChartsPack_Click);
			// 
			// labelSourceDesc
			// 
			this.labelSourceDesc.Location = new System.Drawing.Point(86, 26);
			this.labelSourceDesc.Name = "labelSourceDesc";
			this.labelSourceDesc.Size = new System.Drawing.Size(308, 19);
			this.labelSourceDesc.TabIndex = 20;
			this.labelSourceDesc.Text = "Un paquete es una carpeta con documentos en formato PDF.\r\n\r\n";
			// 
			// labelSourceName
			// 
			this.labelSourceName.AutoSize = true;
			this.labelSourceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelSourceName.Location = new System.Drawing.Point(86, 7);
			this.labelSourceName.Name = "labelSourceName";
			this.labelSourceName.Size = new System.Drawing.Size(46, 13);
			this.labelSourceName.TabIndex = 19;
			this.labelSourceName.Text = "Fuente";
			// 
			// picture
			// 
			this.picture.BackColor = System.Drawing.Color.Transparent;
			this.picture.BackgroundImage = global::VisorCartas.Properties.Resources.plane_grey;
			this.picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.picture.Location = new System.Drawing.Point(5, 3);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(73, 63);
			this.picture.TabIndex = 17;
			this.picture.TabStop = false;
			// 
			// SourcePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableConfig);
			this.DoubleBuffered = true;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(700, 180);
			this.Name = "SourcePanel";
			this.Size = new System.Drawing.Size(700, 180);
			this.tableConfig.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.packsListView)).EndInit();
			this.panelSource.ResumeLayout(false);
			this.panelSource.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Designer

	}
}
