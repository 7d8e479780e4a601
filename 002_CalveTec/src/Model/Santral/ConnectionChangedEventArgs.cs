using System;

namespace CalveTec.Model.Santral
{
    /// <summary>
    /// Soket bağlantı durumunun ekranda gösterilecek metni
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        public ConnectionChangedEventArgs(string connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }

        public string ConnectionStatus { get; }
    }
}
