/*
 * Hosts a TabControl in which each page made by addTabPage holds one docked WebBrowser. showChart
 * finds the browser on the selected page and navigates it to the chart's folder and file.
 * NumberOfPages adds numbered pages or removes and disposes pages from the end until the count
 * matches. tabControl is only created in InitializeComponent, so the constructor must run it
 * before anything else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VisorCartas.Charts;

namespace VisorCartas {
	public class TabbedViewer : System.Windows.Forms.UserControl {
		
		/// <summary>
		/// Starts at 1, but InitializeComponent adds no pages, so the tabs and this value differ
		/// until the setter runs.
		/// </summary>
		private int _numberOfPages = 1;

		public TabbedViewer() {
			InitializeComponent();
		} //TabbedViewer

		[
		PropertyTab("NumberOfPages"),
		Description("Number of tab pages"),
		DisplayName("NumberOfPages")
		]
		public int NumberOfPages {
			get { return _numberOfPages; }
			set {
				// Negative values clamp to zero, so setting -3 removes every page.
				if (value < 0)
					_numberOfPages = 0;
				else
					_numberOfPages = value;
				if (tabControl.TabPages.Count < _numberOfPages) {
					while (tabControl.TabPages.Count < _numberOfPages)
						addTabPage();
				} else if (tabControl.TabPages.Count > _numberOfPages) {
					while (tabControl.TabPages.Count > _numberOfPages) {
						// Pages are removed from the end, so earlier pages keep their titles and
						// loaded charts.
						TabPage page = tabControl.TabPages[tabControl.TabPages.Count - 1];
						tabControl.TabPages.Remove(page);
						page.Dispose();
					}
				}
			}
		} //NumberOfPages

		/// <summary>
		/// Interfaz publica para mostrar cartas en la vista.
		/// </summary>
		/// <param name="chart"></param>
		public void showChart(Chart chart) {
			// With no selected page, for example after NumberOfPages is set to 0, the call does
			// nothing.
			TabPage page = tabControl.SelectedTab;
			if (page != null) {
				showChart(page, chart);
			} //if
		} //showChart
		
		/// <summary>
		/// Muestra una carta en la página indicada.
		/// </summary>
		/// <param name="chart"></param>
		private void showChart(TabPage page, Chart chart) {
			WebBrowser window = getWindow(page);
			// The page title changes only when a browser exists and the chart has a path.
			if ((window != null) && (chart.FullPath != null)) {
				page.Text = chart.Name;
				window.Navigate(System.IO.Path.Combine(chart.FullPath, chart.File));
			} //if
		} //showChart
		
		/// <summary>
		/// Returns the page's first WebBrowser child, or null if the page is null or has none.
		/// </summary>
		private WebBrowser getWindow(TabPage page) {
			WebBrowser res = null;
			if (page != null) {
				foreach (Control control in page.Controls) {
					if (control is WebBrowser) {
						res = (WebBrowser)control;
						break;
					} //if
				} //foreach
			} //if
			return res;
		} //getWindow

		/// <summary>
		/// Añade una página al visor
		/// </summary>
		public TabPage addTabPage() {
			// Titles come from the current count, so with 2 pages the new one is "Página 3".
			return addTabPage("Página " + (tabControl.TabPages.Count + 1));
		} //addTabPage
		
		/// <summary>
		/// Añade una página al visor con un titulo determinado
		/// </summary>
		public TabPage addTabPage(string pageText) {
			TabPage tabPage = new TabPage();
			WebBrowser webBrowser = new WebBrowser();

			this.tabControl.SuspendLayout();
			this.tabControl.TabPages.Add(tabPage);

			tabPage.Controls.Add(webBrowser);
			tabPage.Location = new System.Drawing.Point(4, 24);
			tabPage.Padding = new System.Windows.Forms.Padding(3);
			tabPage.Size = new System.Drawing.Size(704, 344);
			tabPage.TabIndex = 0;
			tabPage.Text = pageText;
			webBrowser.Dock = DockStyle.Fill;
			webBrowser.Location = new System.Drawing.Point(3, 3);
			webBrowser.Margin = new System.Windows.Forms.Padding(0);
			webBrowser.Size = new System.Drawing.Size(698, 338);
			webBrowser.TabIndex = 0;
			this.tabControl.ResumeLayout();

			return tabPage;
		} //addTabPage

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabControl;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		} //Dispose

		private void InitializeComponent() {
			this.tabControl = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.ItemSize = new System.Drawing.Size(100, 20);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Margin = new System.Windows.Forms.Padding(0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(712, 372);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabStop = false;
			// 
			// TabbedViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "TabbedViewer";
			this.Size = new System.Drawing.Size(712, 372);
			this.ResumeLayout(false);
		} //InitializeComponent

		#endregion Designer

	}
}
