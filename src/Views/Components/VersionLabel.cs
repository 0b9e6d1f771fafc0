/*
 * A Label subclass whose constructor adds no settings of its own.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class VersionLabel:Label
    {
        public VersionLabel()
        {
        }
    }
}
