/*
 * Turns break notifications pushed over a socket into the app's break state. BreakAsistan parses
 * the payload as a JSON array. For each object typed "mola-n" whose "dahili" matches this client's
 * extension, it starts a break on "mola_al" or ends it on "mola_bitir". The extension comes from
 * Settings.Default.RegisterName in one of two ways, depending on its length, and a change is
 * applied only while RegState is "Registered". A start stores the reason in BreakName before
 * raising EventController.BoolBreakStateChanged, and each applied change is logged.
 */
using Newtonsoft.Json.Linq;
using CalveTec.Logger;
using CalveTec.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        public async Task BreakAsistan(string responsefromsocket)
        {
            // Group registrations are longer than 11 characters, and their extension is the name
            // with the last 11 characters dropped, so a 15-character name is matched on its first
            // 4 characters.
            if (Settings.Default.RegisterName.Length > 11)//Santral grup gelen tanıtım
            {
                if (!string.IsNullOrEmpty(responsefromsocket))
                {
                    try
                    {
                        // JArray.Parse throws on a payload that is not a JSON array, which lands
                        // in the catch below; Children<JObject>() skips array elements that are
                        // not objects.
                        foreach (JObject obj in JArray.Parse(responsefromsocket).Children<JObject>())//Sokete gelen tum cevapların icinde gez
                        {
                            // Reparsing into a dynamic lets fields such as type, islem, dahili,
                            // reason and tarih be read by name.
                            dynamic found = JObject.Parse(obj.ToString());
                            if (found.type == "mola-n")//mola tipindeki gelenler
                            {
                                // An exception from any object, such as one without a dahili
                                // field, ends the loop, so later objects in the same payload are
                                // not processed.
                                if (found != null && found.islem == "mola_al" && Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11) == found.dahili.ToString())
                                {
                                    if (Settings.Default.RegState=="Registered")
                                    {
                                        Settings.Default.BreakName = null;//mola ismını siliyor. Kodda buna bakılıp gösterilecek.
                                        // The reason is saved before the event is raised, so code
                                        // reacting to the event already finds the new break name.
                                        Settings.Default.BreakName = found.reason;//mola ismini ayarlıyor. Kodda buna bakılıp gösterilecek.
                                        Settings.Default.Save();//kaydediyor
                                        EventController.BoolBreakStateChanged(true);//mola başladı olarak işaretliyor.
                                        Logger.Log4Net.log4galtezo.Info("Socket ile mola alma işlemi başarılı" + found.reason +
                                            "Mola Altavel arayüzünden alınan tarih=" + found.tarih);
                                    }
                                }
                                else if (found != null && found.islem == "mola_bitir" && Settings.Default.RegisterName.Substring(0, Settings.Default.RegisterName.Length - 11) == found.dahili.ToString())//bittiğine dair gelirse
                                {
                                    if (Settings.Default.RegState == "Registered")
                                    {
                                        // Ending a break leaves BreakName as it was; only the
                                        // break state flag changes.
                                        EventController.BoolBreakStateChanged(false);
                                        Logger.Log4Net.log4galtezo.Info("Socket ile moladan çıkma işlemi başarılı. Moladan Altavel arayüzünden çıkılan tarih=" + found.tarih);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only ex.Message is logged, so the stack trace of a parse or binding
                        // failure is not kept.
                        Logger.Log4Net.log4galtezo.Error("Socket ile mola işlemlerideki hata:" + ex.Message);
                    }
                }
            }
            else if (Settings.Default.RegisterName.Length==2 || Settings.Default.RegisterName.Length == 3 || Settings.Default.RegisterName.Length == 4 || Settings.Default.RegisterName.Length == 5)//ayrı dahililerin hesabı icin. Sabit dahililer
            {
                // Fixed extensions of 2 to 5 characters are compared whole against dahili; names
                // of 0, 1 or 6 to 11 characters match neither branch, so every payload is ignored
                // for them.
                if (!string.IsNullOrEmpty(responsefromsocket))
                {
                    try
                    {
                        foreach (JObject obj in JArray.Parse(responsefromsocket.ToString()).Children<JObject>())
                        {
                            dynamic found = JObject.Parse(obj.ToString());
                            if (found.type == "mola-n")//mola tipindeki gelenler
                            {
                                if (found != null && found.islem == "mola_al" && Settings.Default.RegisterName == found.dahili.ToString())
                                {
                                    if (Settings.Default.RegState == "Registered")//Sadece registered yani giriş yapılmış ise gerçekleşiyor.
                                    {
                                        Settings.Default.BreakName = null;//mola ismini silip kaydediyor
                                        Settings.Default.BreakName = found.reason;
                                        Settings.Default.Save();
                                        EventController.BoolBreakStateChanged(true);//Event controllere mola başladıgını ayarlıyor
                                        Logger.Log4Net.log4galtezo.Info("Socket ile mola alma işlemi başarılı" + found.reason +
                                            "Mola Altavel arayüzünden alınan tarih=" + found.tarih);
                                    }
                                }
                                else if (found != null && found.islem == "mola_bitir" && Settings.Default.RegisterName == found.dahili.ToString())
                                {
                                    if(Settings.Default.RegState == "Registered")
                                    {
                                        EventController.BoolBreakStateChanged(false);
                                        Logger.Log4Net.log4galtezo.Info("Socket ile moladan çıkma işlemi başarılı. Moladan Altavel arayüzünden çıkılan tarih=" + found.tarih);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log4Net.log4galtezo.Error("Socket ile mola işlemlerideki hata:" + ex.Message);
                    }
                }
            }
        }
    }
}
