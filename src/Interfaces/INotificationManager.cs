using System;

namespace GARVADEX.BrokerApp.Interfaces
{
    /// <summary>
    /// Interface to hold behaviour of notification manager
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// event to receive notification
        /// </summary>
        event EventHandler NotificationReceived;

        /// <summary>
        /// Intialize notification manager
        /// </summary>
        void Initialize();

        /// <summary>
        /// Schedule notification
        /// </summary>
        /// <param name="title">title of notification</param>
        /// <param name="message">message of notification</param>
        int ScheduleNotification(string title, string message);

        /// <summary>
        /// Recieve notification
        /// </summary>
        /// <param name="title">title of notification</param>
        /// <param name="message">message of notification</param>
        void ReceiveNotification(string title, string message);
    }
}
