using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Windows;
using TorriTec.ViewModel;
using TorriTec.Views;
using MessageBox = System.Windows.MessageBox;


namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        // Kuyruk isimlerini saklamak için liste
        public static System.Collections.Generic.List<string> renravelqueuelist = new System.Collections.Generic.List<string>();

        // Kuyruk isimleri ile numaralarını saklamak için sözlük
        public static System.Collections.Generic.Dictionary<string, string> renravelqueuelistwithqueuenum = new System.Collections.Generic.Dictionary<string, string>();

        // Kuyruk isimleri ile bekleyenlerin sayısını saklamak için sözlük
        public static System.Collections.Generic.Dictionary<string, string> renravelqueueandwaitersmap = new System.Collections.Generic.Dictionary<string, string>();

        // Kuyruk isimleri ile mola numaralarını saklamak için sözlük
        public static System.Collections.Generic.Dictionary<string, string> renravelagentsinbreakmap = new System.Collections.Generic.Dictionary<string, string>();

        // Genel SıradakiCagrı için ilk kuyruk numarasını saklamak için değişken
        public static string waitersqueuename = string.Empty;

        // Görüşme alan sipnumarasını saklamak için değişken
        public static System.Collections.Generic.List<string> callerslist = new System.Collections.Generic.List<string>();


        /// <summary>
        /// Resolved from the current user's roaming AppData folder when each instance is built,
        /// unlike the static lists above, which are shared. The trailing backslash lets a file name
        /// be appended by plain concatenation. Neither call here creates the folder, so code
        /// reading icons from it has to handle a missing directory.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\");
    }
}
