// Stand-in for the PCLAppConfig library: reads the appSettings of an App.config stream.
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        public static NameValueCollection AppSettings { get; } = new NameValueCollection();

        public static void Initialise(Stream stream)
        {
            foreach (var add in XDocument.Load(stream).Root.Element("appSettings").Elements("add"))
            {
                AppSettings[(string)add.Attribute("key")] = (string)add.Attribute("value");
            }
        }
    }
}
