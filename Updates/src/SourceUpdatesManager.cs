/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using log4net;
using System.Windows.Forms;

namespace Updates
{
    public class SourceUpdatesManager
    {
        public SourceUpdatesManager() { }
    }
}
