using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Controls
{
    /// <summary>
    /// A button with an image, text and a command.
    /// </summary>
    public class HITButton : Button
    {
    }
}
