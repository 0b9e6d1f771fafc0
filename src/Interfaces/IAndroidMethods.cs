namespace GARVADEX.BrokerApp.Interfaces
{
    /// <summary>
    /// Interface to put the methods specific to Android
    /// </summary>
    public interface IAndroidMethods
    {
        /// <summary>
        /// Closes the app.
        /// </summary>
        void CloseApp();
    }
}
