/*
 * Declares a chart source: a named path with an index file and a ChartsIndex, flags for active,
 * fixed packs, downloadable and updatable, a license manager, a SourceChanged event, and calls to
 * load and save its configuration, load its index or generate one.
 */
using System;
using VisorCartas.Charts;

namespace VisorCartas.Sources
{

    public interface IChartsSource
	{
		event EventHandler SourceChanged;
	
		ChartsIndex Index { get ; set ; }
		
		string Name { get ; set ; } 
		
		string SourcePath { get ; set ; } 
		
		string IndexFileName { get ; set ; } 
		
		bool Active {  get ; set ; } 
		
		bool FixedPacks {  get ; set ; }

        bool Downloadable { get; set; }

        bool Updatable { get; set; }

        VisorCartas.License.LicenseManager LicenseManager { get; set; }
		
		void loadSourceConfig();
		
		void saveSourceConfig();
		
		void loadSourceIndex();
		
		void generateIndex();
	
	}
}
