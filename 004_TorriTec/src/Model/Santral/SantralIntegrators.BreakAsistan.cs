/*
 * Handles break start and end messages that arrive over a socket as a JSON array, for the
 * extension registered on this machine. An object is acted on only while RegState is "Registered",
 * its "islem" field is "mola_al" or "mola_bitir", and its "dahili" field matches the local
 * extension. A start stores the reason in settings and raises the break state as true, and an end
 * raises it as false. The extension comes from RegisterName in one of two ways, and any exception
 * is logged rather than thrown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using TorriTec.Properties;


namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {

        public async Task BreakAsistan(string responsefromsocket)
        {
            // Names longer than 11 characters have their last 11 characters dropped before
            // comparing. For example, a 15-character name is compared by its first 4 characters.
            // Names of 0, 1 or 6 to 11 characters match neither branch, so the message is ignored.
            if (Settings.Default.RegisterName.Length > 11)
            {
                if (!string.IsNullOrEmpty(responsefromsocket))
                {
                    try
                    {
                        // JArray.Parse throws if the text is not a JSON array, and the catch below
                        // handles that. An exception on one element also stops the elements after
                        // it.
                        foreach (var contact in JArray.Parse(responsefromsocket).Children<JObject>())
                        {
                            // Each element is re-parsed as dynamic so that its fields can be read
                            // by name.
                            dynamic data = JObject.Parse(contact.ToString());

                            //MolaAl
                            if (data != null && data.islem == "mola_al" && (Settings.Default.RegState == "Registered") && (Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11) == data.dahili.ToString()))
                            {
                                Settings.Default.BreakName = null;

                                // The reason is saved to settings before the event is raised, so
                                // the new BreakName is already stored when handlers run.
                                Settings.Default.BreakName = data.reason;
                                Settings.Default.Save();
                                EventController.BoolBreakStateChanged(true);

                                Logger.Log4Net.log4galtezo.Info("Socket ile mola alma işlemi başarılı" + data.reason + "Mola Altavel arayüzünden alınan tarih=" + data.tarih);
                            }

                            //MOLA BİTİR
                            else if (data != null && data.islem == "mola_bitir" && (Settings.Default.RegState == "Registered") && (Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11) == data.dahili.ToString()))
                            {
                                // Ending a break leaves BreakName as it is and only raises the
                                // event.
                                EventController.BoolBreakStateChanged(false);

                                Logger.Log4Net.log4galtezo.Info("Socket ile moladan çıkma işlemi başarılı. Moladan Renravel arayüzünden çıkılan tarih=" + data.tarih);
                            }

                        }

                    }
                    catch (Exception e)
                    {

                        // Only the message is logged, so the returned task completes normally even
                        // when parsing fails.
                        Logger.Log4Net.log4galtezo.Error("Socket ile mola işlemlerideki hata:" + e.Message);
                    }
                }



            }
            else if (Settings.Default.RegisterName.Length == 2 ||
                       Settings.Default.RegisterName.Length == 3 ||
                       Settings.Default.RegisterName.Length == 4 ||
                       Settings.Default.RegisterName.Length == 5)
            {

                if (!string.IsNullOrEmpty(responsefromsocket))
                {
                    try
                    {
                        // Apart from comparing the whole RegisterName with dahili, this loop
                        // handles messages the same way as the branch above.
                        foreach (var contact in JArray.Parse(responsefromsocket.ToString()).Children<JObject>())
                        {
                            dynamic data = JObject.Parse(contact.ToString());

                            //MolaAl
                            if (data != null && data.islem == "mola_al" && (Settings.Default.RegState == "Registered") && (Settings.Default.RegisterName == data.dahili.ToString()))
                            {
                                Settings.Default.BreakName = null;

                                Settings.Default.BreakName = data.reason;
                                Settings.Default.Save();
                                EventController.BoolBreakStateChanged(true);

                                Logger.Log4Net.log4galtezo.Info("Socket ile mola alma işlemi başarılı" + data.reason + "Mola Altavel arayüzünden alınan tarih=" + data.tarih);
                            }


                            //MOLA BİTİR
                            else if (data != null && data.islem == "mola_bitir" && (Settings.Default.RegState == "Registered") && (Settings.Default.RegisterName == data.dahili.ToString()))
                            {

                                EventController.BoolBreakStateChanged(false);

                                Logger.Log4Net.log4galtezo.Info("Socket ile moladan çıkma işlemi başarılı. Moladan Renravel arayüzünden çıkılan tarih="+ data.tarih);
                            }

                        }

                    }
                    catch (Exception e)
                    {

                        Logger.Log4Net.log4galtezo.Error("Socket ile mola işlemlerideki hata:" + e.Message);
                    }
                }
            }
        }
    }
}
