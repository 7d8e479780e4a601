/*
 * Turns JSON text received over a socket into static state shared by every instance of the class.
 * Each method deserializes the text as a list of SoketRoot entries and acts only on entries whose
 * Type is "izleme". ReadStatusAnnouncedFromSocket rebuilds the per-department status of the agent
 * whose number matches the configured register name and records its break details.
 * ReadQueueStatusFromSocket collects waiting counts per queue and publishes them sorted ascending.
 * The two methods write separate fields, so they can be called in either order; failures are
 * logged and swallowed, leaving whatever state was written before the error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalveTec.Model.Objects;
using CalveTec.Model.Santral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// Keyed by department name; the value is a status word, optionally followed by " - " and
        /// membership values, and is rebuilt on each monitoring message.
        /// </summary>
        public static Dictionary<string, string> Queuesforextension = new Dictionary<string, string>();
        /// <summary>
        /// Set from the matching agent entry: breakstatus on every match, but breakstart and
        /// breakname only when the status is "paused", so otherwise they keep their earlier values.
        /// </summary>
        public static string breakstatus = string.Empty;
        public static string breakstart = string.Empty;
        public static string breakname = string.Empty;
        /// <summary>
        /// Latest published queue snapshot, mapping queue name to waiting count as text in
        /// ascending count order; it is replaced as a whole and never edited in place, so a
        /// reference read earlier stays unchanged.
        /// </summary>
        public static Dictionary<string, string> ListOfQueueWithQueueStatusSocket = new Dictionary<string, string>();

        public static string queuename = string.Empty;
        /// <summary>
        /// Scratch map filled from one message and cleared right after sorting, so counts from a
        /// completed message never carry into the next.
        /// </summary>
        public static Dictionary<string, int> queueandwaitersmap = new Dictionary<string, int>();
        public static List<string> renravelqueuelist = new List<string>();
        public static Dictionary<string, string> ListOfQueueNamesWithQueueStatus = new Dictionary<string, string>();
        public static List<string> molalist = new List<string>();
        public static List<string> molaidlist = new List<string>();
       
        public async Task ReadStatusAnnouncedFromSocket(string responsefromsocket)
        {
            try
            {
                if (!string.IsNullOrEmpty(responsefromsocket))
                {

                    var messageroot = JsonConvert.DeserializeObject<List<SoketRoot>>(responsefromsocket);
                    foreach (var item in messageroot)
                    {
                        if (item.Type == "izleme")
                        {
                            // Only a monitoring message rebuilds the map, so one without this
                            // agent's entry ends with an empty map.
                            Queuesforextension.Clear();
                            foreach (var i in item.Data.Dahililer)
                            {
                                // Only the part of the register name before the first '-' is
                                // compared, so "1001-abc" matches agent "1001"; a name with no '-'
                                // is compared whole.
                                if (i.Dahilino == Properties.Settings.Default.RegisterName.Split('-')[0])
                                {

                                    breakstatus = i.Durum;
                                    if (i.Durum == "paused")
                                    {
                                        foreach (var il in i.Departman)
                                        {
                                            Queuesforextension[il] = "Molada";
                                            // A department gains one " - value" suffix per
                                            // membership dictionary holding its key, so department
                                            // "Sales" with memberships [{"Sales":"x"}] gives
                                            // "Molada - x"; with no matching key it stays just
                                            // "Molada".
                                            foreach (var robj in i.Membership)
                                            {
                                                foreach (var queobj in robj)
                                                {
                                                    if (il == queobj.Key)
                                                        Queuesforextension[il] += " - " + queobj.Value;
                                                }
                                            }
                                        }
                                        breakstart = i.Mola_bas;
                                        breakname = i.Molaad;
                                    }
                                    else
                                    {
                                        // Same build as the paused branch, with "Müsait" as the
                                        // base text.
                                        foreach (var il in i.Departman)
                                        {
                                            Queuesforextension[il] = "Müsait";
                                            foreach (var robj in i.Membership)
                                            {
                                                foreach (var queobj in robj)
                                                {
                                                    if (il == queobj.Key)
                                                        Queuesforextension[il] += " - " + queobj.Value;
                                                }
                                            }
                                        }


                                    }



                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is logged, and Queuesforextension may be left cleared or
                // partly filled.
                Logger.Log4Net.log4galtezo.Error("Kuyruk bilgileri soketten alınırken hata ile karşılaşıldı " + ex.Message);
            }
        }

        public async Task ReadQueueStatusFromSocket(string responsefromsocket)
        {
            try
            {
                if (!string.IsNullOrEmpty(responsefromsocket))
                {
                    var messageroot = JsonConvert.DeserializeObject<List<SoketRoot>>(responsefromsocket);
                    foreach (var item in messageroot)
                    {
                        if (item.Type == "izleme")
                        {
                            foreach (var i in item.Data.Kuyruklar)
                            {
                                queuename = i.Ad;
                                queuebekleyen = i.Bekleyen;
                                queuecallers = i.Callers;
                                // A queue name repeated within one message keeps its last count.
                                queueandwaitersmap[queuename] = queuebekleyen;
                            }

                            // Orders by waiting count ascending and turns counts into strings, so
                            // A=3 and B=0 yield B:"0" followed by A:"3".
                            var sortedqueueandwaitersmap = queueandwaitersmap.OrderBy(x => x.Value).ToDictionary(
                               k => k.Key, k => k.Value.ToString());
                               
                            queueandwaitersmap.Clear();


                            // An empty result leaves the previous snapshot in place instead of
                            // publishing an empty one.
                            if (sortedqueueandwaitersmap.Count() > 0)
                            {
                                ListOfQueueWithQueueStatusSocket = sortedqueueandwaitersmap.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                            }

                            // Clearing here does not touch the published map, because ToDictionary
                            // above made a separate copy.
                            sortedqueueandwaitersmap.Clear();
                            sortedqueueandwaitersmap = null;

                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // If the failure happens while filling the scratch map, it is not cleared, and its
                // partial entries merge into the next message's counts.
                Logger.Log4Net.log4galtezo.Error("Kuyruk bilgileri soketten alınırken hata ile karşılaşıldı " + ex.Message);
            }
        }


    }
}
