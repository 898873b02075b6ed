/*
 * Lists the states a chart can be in: Old, New, Updated or Exists.
 */
namespace VisorCartas.Charts
{
    public enum ChartStatus
    {
        Old,
        New,
        Updated,
        Exists
    }
}
