/*
 * Loads config.xml once, on first use, into a shared static document.
 */
using System.Windows.Forms;
using System.Xml;

namespace LANTestUI
{
    internal class Config
    {
      public static XmlDocument xmlDoc = new XmlDocument();
      static Config()
      {
        Config.xmlDoc.Load("config.xml");
      }
    }
}
