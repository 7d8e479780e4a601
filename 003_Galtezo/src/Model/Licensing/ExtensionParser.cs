using System.Collections.Generic;

namespace Galtezo.Model.Licensing
{
    /// <summary>
    /// The "extensions" object of the licence answer: the switchboard's extensions, each with its
    /// number, "name-..." label and group.
    /// </summary>
    public class ExtensionParser
    {
        public List<Extension> message { get; set; }
    }

    public class Extension
    {
        public string callerid { get; set; }
        public string name { get; set; }
        public string group { get; set; }
    }
}
