/*
 * Gathers chart sources from a "sources" folder under ChartsPath and answers queries across all of
 * them. loadChartsSources must run first: it fills the source list and subscribes to each source's
 * SourceChanged event, which sets ConfigurationChanged and raises Changed. The query methods join
 * the results of active sources that have an index. Saving writes only the sources whose own
 * configuration changed, and synchronizing refreshes the status of downloadable sources that have
 * an index.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using VisorCartas.Charts;
using VisorCartas.Sources;

namespace VisorCartas
{
    public class ChartsManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null until loadChartsSources runs; getUpdatableSources and the get methods iterate it
        /// without a null check, so calling them first throws.
        /// </summary>
        private List<IChartsSource> sources;

        private bool configurationChanged;

        public string ChartsPath { get; set; }

        public event EventHandler Changed;

        public ChartsManager() { }

        public List<IChartsSource> Sources
        {
            get { return sources; }
        }

        /// <summary>
        /// Keeps sources whose Active equals the argument, so passing false returns downloadable
        /// sources that are inactive. The foreach casts each element to ChartsSource, so a source
        /// of another IChartsSource type throws InvalidCastException.
        /// </summary>
        public List<ChartsSource> getUpdatableSources(bool active)
        {
            List<ChartsSource> result = new List<ChartsSource>();
            foreach (ChartsSource source in this.Sources)
            {
                if ((source.Active == active) && (source.Downloadable))
                {
                    result.Add(source);
                }
            }

            return result;
        }

        /// <summary>
        /// Each qualifying source's packs are appended in source order with no de-duplication;
        /// inactive sources or sources without an Index add nothing.
        /// </summary>
        public List<ChartsPack> getPacks(ChartsPack.PackType type, bool visible)
        {
            List<ChartsPack> result = new List<ChartsPack>();
            foreach (ChartsSource source in this.Sources)
            {
                if (source.Active && (source.Index != null))
                {
                    result.AddRange(source.Index.getPacks(type, visible));
                }
            }

            return result;
        }

        public List<Airport> getAirports(bool visible)
        {
            List<Airport> result = new List<Airport>();
            foreach (ChartsSource source in this.Sources)
            {
                if (source.Active && (source.Index != null))
                {
                    result.AddRange(source.Index.getAirports(visible));
                }
            }

            return result;
        }

        public List<Chart> getRoutesCharts(bool visible)
        {
            List<Chart> result = new List<Chart>();
            foreach (ChartsSource source in this.Sources)
            {
                if (source.Active && (source.Index != null))
                {
                    result.AddRange(source.Index.getRoutesCharts(visible));
                }
            }

            return result;
        }

        public bool ConfigurationChanged
        {
            get { return configurationChanged; }
            set {
                // Every assignment raises Changed, including setting false or the value it already
                // has.
                configurationChanged = value;
                fireChangedEvent();
            }
        }

        /// <summary>
        /// Lee la configuración de las fuentes de cartas.
        /// </summary>
        public void loadChartsSources(License.LicenseManager licenseManager)
        {
            SourcesLoader loader = new SourcesLoader(licenseManager);
            // If ChartsPath is null, this becomes a rooted "sources" path.
            loader.SourcesPath = this.ChartsPath + System.IO.Path.DirectorySeparatorChar + "sources";
            this.sources = loader.LoadSources();

            foreach (IChartsSource source in this.sources)
            {
                source.SourceChanged += source_SourceChanged;
            }

        }

        /// <summary>
        /// Wired to every loaded source, so a change reported by any one source marks the whole
        /// configuration as changed.
        /// </summary>
        void source_SourceChanged(object sender, EventArgs e)
        {
            ConfigurationChanged = true;
        }

        public void fireChangedEvent()
        {
            // Raising is skipped when no handler is subscribed.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Graba los cambios en la configuración.
        /// </summary>
        public void saveConfiguration()
        {
            saveSources();
        }

        /// <summary>
        /// Graba los cambios en la configuración de las fuentes de datos.
        /// </summary>
        protected void saveSources()
        {
            if (this.Sources != null)
            {
                foreach (ChartsSource source in this.Sources)
                {
                    // Only sources flagged by their own ConfigurationChanged are written; the
                    // manager's ConfigurationChanged flag is not cleared here.
                    if (source.ConfigurationChanged)
                    {
                        source.saveSourceConfig();
                    }
                }
            }
        }

        public void synchronizeSources()
        {
            log.Info("Sincronizando fuentes con el sistema de archivos...");

            if (this.Sources != null)
            {
                foreach (ChartsSource source in this.Sources)
                {
                    // Unlike the queries, Active is not checked here, so inactive downloadable
                    // sources are refreshed too.
                    if ((source.Index != null) && (source.Downloadable))
                    {
                        log.Info("Sincronizando " + source.Name + "...");
                        source.Index.updateStatus();
                    }
                }
            }

            log.Info("Fuentes sincronizadas.");
        }
    }

}
