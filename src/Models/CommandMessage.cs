namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// generic command message
    /// </summary>
    public class CommandMessage
    {
        /// <summary>
        /// command message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// command data
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// default contructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="data"></param>
        public CommandMessage(string message = null, object data = null)
        {
            // Both arguments are optional, so new CommandMessage() produces a message with a null
            // text and null data.
            this.Message = message;
            this.Data = data;
        }
    }
}
