namespace GARVADEX.BrokerApp.Controls
{
    /// <summary>
    /// A tappable image with a command.
    /// </summary>
    public class ImageButton : Xamarin.Forms.ImageButton
    {
    }
}
