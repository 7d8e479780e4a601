/*
 * Copies registration and call-handling settings from a user.config XML file under the roaming
 * application data folder into Settings.Default, then saves them. Each setting element's name
 * attribute picks the target property and its value child supplies the text. Names the switch does
 * not list are ignored. Any failure is logged rather than thrown.
 */
using System;
using System.IO;
using System.Xml;

using Sipp = CalveTec.Properties.Settings;


using GlobalManager = CalveTec.Properties.Settings;
using CalveTec.Logger;

namespace CalveTec.Model.Config
{
    public class UpdateConfig
    {
        public void getConfigSettings()
        {
            try
            {
                string fileFullName = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\AltavelConfig\\user.config");

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileFullName);

                // Only settings under the Galtezo.Properties.Settings section are read; other
                // sections in the shared file are ignored.
                XmlNodeList nodes = xmlDoc.SelectNodes("//userSettings/Galtezo.Properties.Settings/*");

                foreach (XmlNode node in nodes)
                {
                    // Throws if an element has no name attribute or no value child; the catch then
                    // skips Save, so properties already assigned stay only in memory.
                    string settingName = node.Attributes["name"].Value;
                    string settingValue = node["value"].InnerText;

                    switch (settingName)
                    {
                        case "RegState":
                            Sipp.Default.RegState = settingValue;
                            break;
                        case "UserName":
                            // The file's UserName entry is stored in RegisterName, not in a
                            // property called UserName.
                            Sipp.Default.RegisterName = settingValue;
                            break;
                        case "keystring":
                            Sipp.Default.keystring = settingValue;
                            break;
                        case "keystring2":
                            Sipp.Default.keystring2 = settingValue;
                            break;
                        case "QueueActive":
                            // Convert.ToBoolean ignores case, so <value>True</value> sets
                            // QueueActive to true; text such as "1" throws FormatException and
                            // ends the whole import.
                            Sipp.Default.QueueActive = Convert.ToBoolean(settingValue);
                            break;
                        case "BreakActive":
                            Sipp.Default.BreakActive = Convert.ToBoolean(settingValue);
                            break;
                        case "IsAutoAnswerOn":
                            Sipp.Default.IsAutoAnswerOn = Convert.ToBoolean(settingValue);
                            break;
                        case "IsAutoAnswerFromAltavel":
                            Sipp.Default.IsAutoAnswerFromAltavel = Convert.ToBoolean(settingValue);
                            break;
                    }
                }
                Sipp.Default.Save();
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Config dosyasından register bilgileri alınırken hata oldu." + ex.ToString());
            }
        }
    }

}
