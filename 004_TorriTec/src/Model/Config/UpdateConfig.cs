/*
 * Copies selected saved settings from a per-user config file under the roaming AppData folder into
 * the application's Settings, then saves them. The XML is loaded, each setting element under
 * userSettings is matched by its name attribute, and its value text is assigned. The password is
 * decrypted through Chipher and the boolean flags are converted. Any failure, such as a missing
 * file, is logged and stops the import: values assigned so far stay in memory, but Save is
 * skipped.
 */
using System;
using System.IO;
using System.Xml;
using TorriTec.Logger;

namespace TorriTec.Model.Config
{
    public class UpdateConfig
    {
        public void getConfigSettings()
        {
            try
            {
                string appdataconfig = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                string filePath = Path.Combine(appdataconfig, @"Evbenex\Galtezo\RenravelConfig\user.config");

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filePath);

                XmlNodeList nodeList = xDoc.SelectNodes("//userSettings/Galtezo.Properties.Settings/*");

                foreach (XmlNode n in nodeList)
                {
                    // A setting element without a name attribute or a value child throws here and
                    // aborts the whole loop.
                    string name = n.Attributes["name"].Value;
                    string value = n["value"].InnerText;

                    switch (name)
                    {
                        case "RegState":
                            Properties.Settings.Default.RegState = value;
                            break;
                        // The file's UserName entry is stored as RegisterName.
                        case "UserName":
                            Properties.Settings.Default.RegisterName = value;
                            break;
                        case "Domain":
                            Properties.Settings.Default.Domain = value;
                            break;
                        case "Password":
                            // Decrypt returns an empty string on failure, so a stored password
                            // that cannot be decrypted becomes an empty Password.
                            string registerpassword = CryptoGraphy.Chipher.Decrypt(value);
                            Properties.Settings.Default.Password = registerpassword;
                            break;
                        case "IsAutoAnswerOn":
                            // Convert.ToBoolean accepts only "True" or "False" text, in any case.
                            // Any other text throws here and ends the import.
                            Properties.Settings.Default.IsAutoAnswerOn = Convert.ToBoolean(value);
                            break;
                        case "SocketAddr":
                            Properties.Settings.Default.SocketAddr = value;
                            break;
                        case "SocketRoom":
                            Properties.Settings.Default.SocketRoom = value;
                            break;
                        case "IsAutoAnswerFromRenravel":
                            Properties.Settings.Default.IsAutoAnswerFromRenravel = Convert.ToBoolean(value);
                            break;
                    }


                }
                Properties.Settings.Default.Save();
            }
            catch (Exception a)
            {
                Log4Net.log4galtezo.Error("Config dosyasından register bilgileri alınırken hata oldu." + a.ToString());
            }
        }
    }
}
