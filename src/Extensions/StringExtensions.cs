namespace GARVADEX.BrokerApp.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its first letter in upper case; null and empty stay as they are.
        /// </summary>
        public static string FirstCharToUpper(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return char.ToUpper(input[0]) + input.Substring(1);
        }
    }
}
