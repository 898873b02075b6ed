/*
 * Marks a chart source whose index can be refreshed through updateIndex.
 */
namespace VisorCartas.Sources
{
    public interface IChartsUpdatableSource
	{
		void updateIndex();
	}
}
