namespace Galtezo.Model.Network
{
    /// <summary>
    /// The answer of the IP information service for the network test: the public address, its
    /// city, country, network (org) and time zone.
    /// </summary>
    public class NetworkInfo
    {
        public string ip { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string org { get; set; }
        public string timezone { get; set; }
    }
}
