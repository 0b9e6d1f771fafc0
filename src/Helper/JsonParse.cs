using System;
using Newtonsoft.Json;

namespace GARVADEX.BrokerApp.Helper
{
    public static class JsonParse
    {
        /// <summary>
        /// True when the text is JSON of type T; the parsed value is handed out.
        /// </summary>
        public static bool TryParseJson<T>(string json, out T result)
        {
            try
            {
                result = JsonConvert.DeserializeObject<T>(json);
                return true;
            }
            catch (Exception)
            {
                result = default(T);
                return false;
            }
        }
    }
}
