using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Interfaces
{
    /// <summary>
    /// Custom Share interface
    /// </summary>
    public interface IShare
    {
        /// <summary>
        /// Function for sharing app screen/content. Sharing on this app screen depends on platform support.
        /// </summary>
        /// <param name="subject">Subject of the content need to share.</param>
        /// <param name="message">Message body.</param>
        /// <param name="imageSource">Image source of the screen for sharing.</param>
        void Share(string subject, string message, ImageSource imageSource);
    }
}
