namespace GARVADEX.BrokerApp.Interfaces
{
    /// <summary>
    /// Interface for taking screenshot of app current screen
    /// </summary>
    public interface IScreenShotService
    {
        /// <summary>
        /// Function to take screenshot
        /// </summary>
        /// <returns>byte array of image.</returns>
        byte[] Capture();
    }
}
