/*
 * Main chart viewer window: fills an airport list, a route tree and one airport tree per flight
 * leg from ChartsManager, and opens a leaf chart in the tabbed viewer on double-click or Enter.
 * OnLoad reads Config, ChartsManager and LicenseManager, so all three must be set before the
 * window loads. On closing, the window bounds, the ICAO column width and the per-tab splitter
 * widths go back to Config. The ChartsManager Changed event, opening a flight file and a finished
 * download all rebuild the lists. The flight keeps the ICAO code of each leg, so a rebuild
 * reselects the same airports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VisorCartas.Charts;
using VisorCartas.License;
using VisorCartas.Sources;

namespace VisorCartas
{
	/// <summary>
	/// Ventana principal: a la izquierda las pestañas (aeropuertos, rutas, vuelo, descargas y
	/// fuentes) y a la derecha el visor de cartas. El ancho de la parte izquierda se guarda en Config
	/// para cada pestaña.
	/// </summary>
	public class FormVisorCartas : System.Windows.Forms.Form
	{
		/// <summary>
		/// Indexed by the int value of Chart.ChartStatus in fillTree; for example, a value of 2
		/// shows " (Actualizada)". A value outside 0–3 throws IndexOutOfRangeException.
		/// </summary>
		private static readonly string[] STATUS_TEXTS = { "Antigua", "Nueva", "Actualizada", "Descargada" };

		public Config Config { get; set; }
		public ChartsManager ChartsManager { get; set; }
		public LicenseManager LicenseManager { get; set; }

		/// <summary>
		/// Kept in the same order as the items of every flight combo, so a combo's SelectedIndex is
		/// also an index into this list.
		/// </summary>
		private List<Airport> airports = new List<Airport>();
		/// <summary>
		/// Holds both the Airport objects and the ICAO codes of the three legs; only the codes are
		/// used to reselect the airports after a reload.
		/// </summary>
		private Flight flight = new Flight();
		/// <summary>
		/// Position 0 is departure, 1 destination and 2 alternate. This position is how
		/// flightCombo_SelectedIndexChanged picks the leg it sets.
		/// </summary>
		private ComboBox[] flightCombos;
		private TreeView[] flightTrees;

		public FormVisorCartas()
		{
			InitializeComponent();
			flightCombos = new ComboBox[3];
			flightTrees = new TreeView[3];
			// The page order must match the 0/1/2 leg mapping used by
			// flightCombo_SelectedIndexChanged, getSplitWidth and mainSplit_SplitterMoved.
			string[] flightPages = { "Salida", "Destino", "Alternativo" };
			for (int i = 0; i < flightPages.Length; i++)
			{
				addFlightPage(flightPages[i], i);
			}
		}

		private void addFlightPage(string text, int index)
		{
			TabPage page = new TabPage(text);
			ComboBox combo = new ComboBox();
			combo.Dock = DockStyle.Top;
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.SelectedIndexChanged += new EventHandler(flightCombo_SelectedIndexChanged);
			TreeView tree = newChartsTree();
			// The tree is added before the combo because WinForms docks the last-added control
			// first. The combo therefore takes the top edge and the Fill tree gets the rest.
			page.Controls.Add(tree);
			page.Controls.Add(combo);
			flightTabs.TabPages.Add(page);
			flightCombos[index] = combo;
			flightTrees[index] = tree;
		}

		/// <summary>
		/// Shared by the airport, route and flight trees so they all open charts the same way;
		/// HideSelection false keeps the chosen node highlighted when focus leaves the tree.
		/// </summary>
		private TreeView newChartsTree()
		{
			TreeView tree = new TreeView();
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(chartsTree_NodeMouseDoubleClick);
			tree.KeyDown += new KeyEventHandler(chartsTree_KeyDown);
			return tree;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Text = Config.APP_TEXT + " - " + Config.VERSION;
			labelStatus.Text = Config.APP_TEXT + ". " + Config.VERSION + ". " + Config.getRemainingDaysString(LicenseManager.License.EndDate);
			StartPosition = FormStartPosition.Manual;
			Location = new Point(Config.WindowPosX, Config.WindowPosY);
			Size = new Size(Config.WindowWidth, Config.WindowHeight);
			// A window saved as minimized reopens as Normal.
			WindowState = (Config.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : Config.WindowState);
			columnIcao.Width = Config.AirportListViewColumnIcaoWidth;

			loadLists();
			loadDownloads();
			foreach (IChartsSource source in ChartsManager.Sources)
			{
				SourcePanel panel = new SourcePanel();
				panel.VisorCartas = this;
				// Each source must be a ChartsSource, or this cast throws.
				panel.Source = (ChartsSource)source;
				sourcesPanel.Controls.Add(panel);
			}
			ChartsManager.Changed += new EventHandler(chartsManager_Changed);
			// Called directly because no tab change fires on load; this applies the saved split
			// width for the tab that is first selected.
			tabs_SelectedIndexChanged(this, EventArgs.Empty);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// A new delegate to the same method and target compares equal, so this removes the
			// earlier subscription and ChartsManager stops calling into the closed form.
			ChartsManager.Changed -= new EventHandler(chartsManager_Changed);
			Config.WindowState = WindowState;
			// Bounds are saved only in the Normal state, so maximized bounds never replace the
			// size to restore.
			if (WindowState == FormWindowState.Normal)
			{
				Config.WindowPosX = Left;
				Config.WindowPosY = Top;
				Config.WindowWidth = Width;
				Config.WindowHeight = Height;
			}
			Config.AirportListViewColumnIcaoWidth = columnIcao.Width;
			Config.saveConfiguration();
			if (ChartsManager.ConfigurationChanged)
			{
				ChartsManager.saveConfiguration();
			}
		}

		private void chartsManager_Changed(object sender, EventArgs e)
		{
			loadLists();
			loadDownloads();
		}

		/// <summary>
		/// Rellena los aeropuertos, las rutas y los aeropuertos del vuelo con los paquetes visibles.
		/// </summary>
		private void loadLists()
		{
			airports = ChartsManager.getAirports(true);
			airportsListView.Items.Clear();
			foreach (Airport airport in airports)
			{
				ListViewItem item = new ListViewItem(new string[] { airport.Icao, airport.Name });
				item.Tag = airport;
				airportsListView.Items.Add(item);
			}
			// Cleared because the airport list has just been refilled with no selection.
			airportChartsTree.Nodes.Clear();
			fillTree(routesTree.Nodes, ChartsManager.getRoutesCharts(true), false);

			// Read before any combo is refilled, so the codes are the flight's codes as they were
			// before this reload.
			string[] icaos = { flight.DepartureIcao, flight.DestinationIcao, flight.AlternateIcao };
			for (int i = 0; i < flightCombos.Length; i++)
			{
				flightCombos[i].Items.Clear();
				foreach (Airport airport in airports)
				{
					flightCombos[i].Items.Add(airport.Icao + " - " + airport.Name);
				}
				// FindIndex gives -1 for an empty or unknown code. For example, with
				// DestinationIcao "LEMD" at position 4 of airports, combo 1 selects item 4 and its
				// handler fills the destination tree.
				flightCombos[i].SelectedIndex = airports.FindIndex(airport => airport.Icao.Equals(icaos[i]));
				if (flightCombos[i].SelectedIndex < 0)
				{
					// Tras Items.Clear() el índice ya es -1 y no se lanza SelectedIndexChanged.
					flightCombo_SelectedIndexChanged(flightCombos[i], EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Árbol de descargas: cada fuente descargable activa con sus paquetes y el estado de cada carta.
		/// </summary>
		private void loadDownloads()
		{
			downloadsTree.Nodes.Clear();
			foreach (ChartsSource source in ChartsManager.getUpdatableSources(true))
			{
				TreeNode sourceNode = downloadsTree.Nodes.Add(source.Name);
				foreach (ChartsPack pack in source.Index.ChartPacks)
				{
					TreeNode packNode = sourceNode.Nodes.Add(pack.Name);
					// The pack is stored in Tag so addChecked can take the whole pack when its
					// node is checked.
					packNode.Tag = pack;
					fillTree(packNode.Nodes, pack.Charts, true);
				}
			}
		}

		/// <summary>
		/// Builds one node per chart and recurses into chart.getCharts(); a null list makes a leaf.
		/// When status is true, the state text from STATUS_TEXTS is appended to the name.
		/// </summary>
		private static void fillTree(TreeNodeCollection nodes, List<Chart> charts, bool status)
		{
			// Cleared first so each call replaces the previous content of the tree.
			nodes.Clear();
			if (charts == null)
			{
				return;
			}
			foreach (Chart chart in charts)
			{
				TreeNode node = nodes.Add(chart.Name + (status ? " (" + STATUS_TEXTS[(int)chart.ChartStatus] + ")" : ""));
				node.Tag = chart;
				fillTree(node.Nodes, chart.getCharts(), status);
			}
		}

		private void openChart(TreeNode node)
		{
			Chart chart = (node == null ? null : node.Tag as Chart);
			// Only leaf charts, whose getCharts() is null, open in the viewer; folder charts and
			// nodes with no Chart tag are ignored.
			if (chart != null && chart.getCharts() == null)
			{
				viewer.showChart(chart);
			}
		}

		private void chartsTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			openChart(e.Node);
		}

		private void chartsTree_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				openChart(((TreeView)sender).SelectedNode);
			}
		}

		private void airportsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// When the selection is emptied, the tree keeps showing the last airport's charts.
			if (airportsListView.SelectedItems.Count > 0)
			{
				fillTree(airportChartsTree.Nodes, ((Airport)airportsListView.SelectedItems[0].Tag).getCharts(), false);
			}
		}

		private void flightCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The sender's position in flightCombos decides the leg: 0 is departure, 1
			// destination, and any other value alternate.
			int index = Array.IndexOf(flightCombos, sender);
			int selected = flightCombos[index].SelectedIndex;
			// Works because loadLists adds the combo items in the same order as airports.
			Airport airport = (selected < 0 ? null : airports[selected]);
			string icao = (airport == null ? "" : airport.Icao);
			if (index == 0)
			{
				flight.Departure = airport;
				flight.DepartureIcao = icao;
			}
			else if (index == 1)
			{
				flight.Destination = airport;
				flight.DestinationIcao = icao;
			}
			else
			{
				flight.Alternate = airport;
				flight.AlternateIcao = icao;
			}
			fillTree(flightTrees[index].Nodes, (airport == null ? null : airport.getCharts()), false);
		}

		private void miOpenFlight_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Vuelos (*.vuelo)|*.vuelo|Todos los ficheros|*.*";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// The file text is trimmed before it is deserialized. If that fails, the error
					// is shown and the lists are not reloaded.
					flight.deserialize(File.ReadAllText(dialog.FileName).Trim());
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Error abriendo el vuelo", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Reloading reselects each combo from the ICAO codes the file set.
				loadLists();
			}
		}

		private void miSaveFlight_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Vuelos (*.vuelo)|*.vuelo";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				File.WriteAllText(dialog.FileName, flight.serialize());
			}
		}

		private void downloadsTree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Setting child.Checked raises AfterCheck again for each child, so one check spreads
			// through the whole subtree.
			foreach (TreeNode child in e.Node.Nodes)
			{
				child.Checked = e.Node.Checked;
			}
		}

		/// <summary>
		/// A checked Chart node adds that chart and a checked pack adds its whole Charts list, in
		/// both cases without visiting child nodes. An unchecked node is only descended into. For
		/// example, an unchecked source with one checked chart under an unchecked pack yields just
		/// that chart.
		/// </summary>
		private static void addChecked(TreeNodeCollection nodes, List<Chart> charts)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Checked && node.Tag is Chart)
				{
					charts.Add((Chart)node.Tag);
				}
				else if (node.Checked && node.Tag is ChartsPack)
				{
					charts.AddRange(((ChartsPack)node.Tag).Charts);
				}
				else
				{
					addChecked(node.Nodes, charts);
				}
			}
		}

		private void bDownload_Click(object sender, EventArgs e)
		{
			List<Chart> selected = new List<Chart>();
			addChecked(downloadsTree.Nodes, selected);
			if (selected.Count == 0)
			{
				MessageBox.Show("Marque las cartas o carpetas que quiere descargar.", "Descargas", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			ChartDownloader downloader = new ChartDownloader();
			// After the download, the sources are synchronized and both trees are rebuilt so the
			// new chart states and lists show.
			downloader.downloadChartList(downloader.generateDownloadList(selected));
			ChartsManager.synchronizeSources();
			loadDownloads();
			loadLists();
		}

		private void bSaveSources_Click(object sender, EventArgs e)
		{
			ChartsManager.saveConfiguration();
		}

		/// <summary>
		/// El visor se oculta en descargas y fuentes; en las demás pestañas la parte izquierda toma
		/// el ancho guardado para ella.
		/// </summary>
		private void tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			mainSplit.Panel2Collapsed = (tabs.SelectedTab == tabDownloads || tabs.SelectedTab == tabSources);
			if (!mainSplit.Panel2Collapsed)
			{
				// Clamped because setting SplitterDistance out of range throws. With the default
				// minimum sizes of 25 and splitter width of 4 on a 984-wide split, a saved 2000
				// becomes 955. Setting it raises SplitterMoved, which stores the clamped value for
				// the current tab.
				mainSplit.SplitterDistance = Math.Max(mainSplit.Panel1MinSize, Math.Min(getSplitWidth(), mainSplit.Width - mainSplit.Panel2MinSize - mainSplit.SplitterWidth));
			}
		}

		private int getSplitWidth()
		{
			if (tabs.SelectedTab == tabAirports)
			{
				return Config.AirportSplitWidth;
			}
			if (tabs.SelectedTab == tabRoutes)
			{
				return Config.RoutesSplitWidth;
			}
			// Only the flight tab reaches here, because downloads and sources collapse the viewer;
			// the flight sub-tab picks the width.
			switch (flightTabs.SelectedIndex)
			{
				case 1: return Config.DestinationSplitWidth;
				case 2: return Config.AlternateSplitWidth;
				default: return Config.DepartureSplitWidth;
			}
		}

		private void mainSplit_SplitterMoved(object sender, SplitterEventArgs e)
		{
			int width = mainSplit.SplitterDistance;
			// Skipped while Config is not yet assigned, and while the viewer is collapsed, so the
			// downloads and sources tabs never overwrite a stored width.
			if (Config == null || mainSplit.Panel2Collapsed)
			{
				return;
			}
			if (tabs.SelectedTab == tabAirports)
			{
				Config.AirportSplitWidth = width;
			}
			else if (tabs.SelectedTab == tabRoutes)
			{
				Config.RoutesSplitWidth = width;
			}
			else if (flightTabs.SelectedIndex == 1)
			{
				Config.DestinationSplitWidth = width;
			}
			else if (flightTabs.SelectedIndex == 2)
			{
				Config.AlternateSplitWidth = width;
			}
			else
			{
				Config.DepartureSplitWidth = width;
			}
		}

		private void miHelp_Click(object sender, EventArgs e)
		{
			try
			{
				// The help page is opened with the browser that Config reports; any failure is
				// shown as a warning with the page address.
				Process.Start(Config.getDefaultBrowser(), Config.APP_HELP_PAGE);
			}
			catch (Exception ex)
			{
				MessageBox.Show("No se ha podido abrir la ayuda (" + Config.APP_HELP_PAGE + "): " + ex.Message, "Ayuda", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void miAbout_Click(object sender, EventArgs e)
		{
			MessageBox.Show(Config.APP_TEXT + "\n" + Config.VERSION + "\n" + Config.APP_COPYRIGHT, "Acerca de", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void miExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip menu;
		private System.Windows.Forms.ToolStripMenuItem miFile;
		private System.Windows.Forms.ToolStripMenuItem miOpenFlight;
		private System.Windows.Forms.ToolStripMenuItem miSaveFlight;
		private System.Windows.Forms.ToolStripMenuItem miExit;
		private System.Windows.Forms.ToolStripMenuItem miHelpMenu;
		private System.Windows.Forms.ToolStripMenuItem miHelp;
		private System.Windows.Forms.ToolStripMenuItem miAbout;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel labelStatus;
		private System.Windows.Forms.SplitContainer mainSplit;
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage tabAirports;
		private System.Windows.Forms.ListView airportsListView;
		private System.Windows.Forms.ColumnHeader columnIcao;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.TreeView airportChartsTree;
		private System.Windows.Forms.TabPage tabRoutes;
		private System.Windows.Forms.TreeView routesTree;
		private System.Windows.Forms.TabPage tabFlight;
		private System.Windows.Forms.TabControl flightTabs;
		private System.Windows.Forms.TabPage tabDownloads;
		private System.Windows.Forms.TreeView downloadsTree;
		private System.Windows.Forms.Button bDownload;
		private System.Windows.Forms.TabPage tabSources;
		private System.Windows.Forms.FlowLayoutPanel sourcesPanel;
		private System.Windows.Forms.Button bSaveSources;
		/// <summary>
		/// Receives the leaf charts that openChart opens; the designer sets it to three pages.
		/// </summary>
		private TabbedViewer viewer;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The airport and route trees come from newChartsTree, so they share the open-chart
		/// handlers with the flight trees. In each tab page the Fill control is added before the
		/// docked one for the same docking-order reason as in addFlightPage.
		/// </summary>
		private void InitializeComponent()
		{
			this.menu = new System.Windows.Forms.MenuStrip();
			this.miFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miOpenFlight = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveFlight = new System.Windows.Forms.ToolStripMenuItem();
			this.miExit = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelpMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.labelStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.mainSplit = new System.Windows.Forms.SplitContainer();
			this.tabs = new System.Windows.Forms.TabControl();
			this.tabAirports = new System.Windows.Forms.TabPage();
			this.airportsListView = new System.Windows.Forms.ListView();
			this.columnIcao = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.airportChartsTree = newChartsTree();
			this.tabRoutes = new System.Windows.Forms.TabPage();
			this.routesTree = newChartsTree();
			this.tabFlight = new System.Windows.Forms.TabPage();
			this.flightTabs = new System.Windows.Forms.TabControl();
			this.tabDownloads = new System.Windows.Forms.TabPage();
			this.downloadsTree = new System.Windows.Forms.TreeView();
			this.bDownload = new System.Windows.Forms.Button();
			this.tabSources = new System.Windows.Forms.TabPage();
			this.sourcesPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.bSaveSources = new System.Windows.Forms.Button();
			this.viewer = new TabbedViewer();
			this.menu.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.mainSplit.Panel1.SuspendLayout();
			this.mainSplit.Panel2.SuspendLayout();
			this.mainSplit.SuspendLayout();
			this.tabs.SuspendLayout();
			this.SuspendLayout();
			// 
			// menu
			// 
			this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miFile, this.miHelpMenu });
			this.menu.Name = "menu";
			this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miOpenFlight, this.miSaveFlight, new System.Windows.Forms.ToolStripSeparator(), this.miExit });
			this.miFile.Text = "&Archivo";
			this.miOpenFlight.Text = "&Abrir vuelo...";
			this.miOpenFlight.Click += new System.EventHandler(this.miOpenFlight_Click);
			this.miSaveFlight.Text = "&Guardar vuelo...";
			this.miSaveFlight.Click += new System.EventHandler(this.miSaveFlight_Click);
			this.miExit.Text = "&Salir";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			this.miHelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miHelp, this.miAbout });
			this.miHelpMenu.Text = "A&yuda";
			this.miHelp.Text = "&Ayuda";
			this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
			this.miAbout.Text = "A&cerca de...";
			this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.Add(this.labelStatus);
			this.statusStrip.Name = "statusStrip";
			// 
			// mainSplit
			// 
			this.mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSplit.Name = "mainSplit";
			this.mainSplit.Panel1.Controls.Add(this.tabs);
			this.mainSplit.Panel2.Controls.Add(this.viewer);
			this.mainSplit.Size = new System.Drawing.Size(984, 590);
			this.mainSplit.SplitterDistance = 250;
			this.mainSplit.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.mainSplit_SplitterMoved);
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.tabAirports);
			this.tabs.Controls.Add(this.tabRoutes);
			this.tabs.Controls.Add(this.tabFlight);
			this.tabs.Controls.Add(this.tabDownloads);
			this.tabs.Controls.Add(this.tabSources);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
			// 
			// tabAirports
			// 
			this.tabAirports.Controls.Add(this.airportChartsTree);
			this.tabAirports.Controls.Add(this.airportsListView);
			this.tabAirports.Name = "tabAirports";
			this.tabAirports.Text = "Aeropuertos";
			// 
			// airportsListView
			// 
			this.airportsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnIcao, this.columnName });
			this.airportsListView.Dock = System.Windows.Forms.DockStyle.Top;
			this.airportsListView.FullRowSelect = true;
			this.airportsListView.HideSelection = false;
			this.airportsListView.MultiSelect = false;
			this.airportsListView.Name = "airportsListView";
			this.airportsListView.Size = new System.Drawing.Size(250, 250);
			this.airportsListView.View = System.Windows.Forms.View.Details;
			this.airportsListView.SelectedIndexChanged += new System.EventHandler(this.airportsListView_SelectedIndexChanged);
			this.columnIcao.Text = "ICAO";
			this.columnName.Text = "Nombre";
			this.columnName.Width = 180;
			// 
			// tabRoutes
			// 
			this.tabRoutes.Controls.Add(this.routesTree);
			this.tabRoutes.Name = "tabRoutes";
			this.tabRoutes.Text = "Rutas";
			// 
			// tabFlight
			// 
			this.tabFlight.Controls.Add(this.flightTabs);
			this.tabFlight.Name = "tabFlight";
			this.tabFlight.Text = "Vuelo";
			this.flightTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flightTabs.Name = "flightTabs";
			this.flightTabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
			// 
			// tabDownloads
			// 
			this.tabDownloads.Controls.Add(this.downloadsTree);
			this.tabDownloads.Controls.Add(this.bDownload);
			this.tabDownloads.Name = "tabDownloads";
			this.tabDownloads.Text = "Descargas";
			this.downloadsTree.CheckBoxes = true;
			this.downloadsTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.downloadsTree.Name = "downloadsTree";
			this.downloadsTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.downloadsTree_AfterCheck);
			this.bDownload.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bDownload.Name = "bDownload";
			this.bDownload.Text = "Descargar las cartas marcadas";
			this.bDownload.Click += new System.EventHandler(this.bDownload_Click);
			// 
			// tabSources
			// 
			this.tabSources.Controls.Add(this.sourcesPanel);
			this.tabSources.Controls.Add(this.bSaveSources);
			this.tabSources.Name = "tabSources";
			this.tabSources.Text = "Fuentes";
			this.sourcesPanel.AutoScroll = true;
			this.sourcesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sourcesPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.sourcesPanel.Name = "sourcesPanel";
			this.sourcesPanel.WrapContents = false;
			this.bSaveSources.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bSaveSources.Name = "bSaveSources";
			this.bSaveSources.Text = "Guardar la configuración de las fuentes";
			this.bSaveSources.Click += new System.EventHandler(this.bSaveSources_Click);
			// 
			// viewer
			// 
			this.viewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewer.Name = "viewer";
			this.viewer.NumberOfPages = 3;
			// 
			// FormVisorCartas
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 640);
			this.Controls.Add(this.mainSplit);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menu);
			this.MainMenuStrip = this.menu;
			this.Name = "FormVisorCartas";
			this.Text = "Visor de cartas";
			this.menu.ResumeLayout(false);
			this.menu.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.mainSplit.Panel1.ResumeLayout(false);
			this.mainSplit.Panel2.ResumeLayout(false);
			this.mainSplit.ResumeLayout(false);
			this.tabs.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Designer
	}
}
