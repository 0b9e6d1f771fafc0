using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Control
{
    /// <summary>
    /// A card with rounded corners: a Frame, whose CornerRadius is a float.
    /// </summary>
    public class RoundedContentView : Frame
    {
    }
}
