/*
 * Registers this desktop client with a remote licensing endpoint and stores what it sends back.
 * initialProvisiningAsync builds a machine profile and posts it with the cloud credentials: OS
 * name from the registry, first local IPv4, public IP, a city/country lookup, the assembly version
 * and the stored user name. On success it writes SIP credentials, dates and a "Full" startup mode
 * into Settings, then imports the returned extensions into the contact book; on failure it writes
 * "License" mode instead. getLicenseInfo later reuses the GUID and cloud credentials saved in
 * Settings to refresh license and registration status.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Logger;
using Galtezo.Properties;
using System.Net.NetworkInformation;
using Galtezo.CryptoGraphy;
using System.Net.Sockets;
using Galtezo.Model.ContactBook;
using Microsoft.Win32;
using System.Reflection;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.Licensing
{
    public class LicenseControl
    {

        SoftphoneHandler softphoneHandler;
        /// <summary>
        /// Receives the extension import that runs after a successful provisioning.
        /// </summary>
        ContactsToDatabase contactsToDatabase;
        /// <summary>
        /// Raw body of the most recent license response; both initialProvisiningAsync and
        /// getLicenseInfo overwrite it, so it holds whichever ran last.
        /// </summary>
        string tokenresponseBody;

        public LicenseControl()
        {
            if(this.softphoneHandler == null)
            {
                this.softphoneHandler = new SoftphoneHandler();
            }
            if(this.contactsToDatabase == null)
            {
                this.contactsToDatabase = new ContactsToDatabase();
            }
        }
        
        //GET machine GUID
        public string GetMachineGuid()
        {
            // Reads MachineGuid from both the 64-bit and the 32-bit registry views, and a missing
            // value comes back as the "default" placeholder, which is ignored. When both views
            // have a value the 32-bit one wins because it is checked second, and when neither does
            // the result is an empty string. A missing Cryptography subkey makes OpenSubKey return
            // null, so the next GetValue throws and the catch returns null; callers must handle
            // null as well as empty.
            try
            {

                String GuidOut = string.Empty;
                String Architecture = string.Empty;
                String MachineGuid = string.Empty;
                RegistryKey localKey64 = null, localKey32 = null;
                RegistryKey localKeySub64 = null, localKeySub32 = null;
                localKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                localKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                localKeySub64 = localKey64.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", RegistryKeyPermissionCheck.ReadSubTree);
                localKeySub32 = localKey32.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", RegistryKeyPermissionCheck.ReadSubTree);
                object MachineGuid64 = localKeySub64.GetValue("MachineGuid", "default");
                object MachineGuid32 = localKeySub32.GetValue("MachineGuid", "default");
                localKeySub64.Close();
                localKeySub32.Close();
                localKey64.Close();
                localKey32.Close();
                localKeySub64.Dispose();
                localKeySub32.Dispose();
                localKey64.Dispose();
                localKey32.Dispose();
                localKeySub64 = null;
                localKeySub32 = null;
                localKey32 = null;
                if (MachineGuid64 != null && MachineGuid64.ToString() != "default")
                {
                    MachineGuid = MachineGuid64.ToString();
                }
                if (MachineGuid32 != null && MachineGuid32.ToString() != "default")
                {
                    MachineGuid = MachineGuid32.ToString();
                }
                return MachineGuid;
            }
            catch (Exception e) {
                log4galtezo.Error("MachineGUID alınırken hata oldu.");
                return null;
            }
        }


        //read a string value under HKLM
        public string HKLM_GetString(string path, string key)
        {
            // Returns "" when the key path is missing or anything throws, including a value that
            // is not a string; a value missing under an existing key gives null from the cast
            // instead.
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(path);
                if (rk == null) return "";
                return (string)rk.GetValue(key);
            }
            catch
            {
                return "";
            }
        }

        public string FriendlyName()
        {
            try
            {
                string ResultFriendlyName;

                ResultFriendlyName = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
                string CSDVersion = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");

                // Adds "Microsoft " only when ProductName lacks it and appends the service pack
                // text when present, e.g. "Windows 7 Professional" with "Service Pack 1" gives
                // "Microsoft Windows 7 Professional Service Pack 1".
                if (ResultFriendlyName != "")
                {
                    return (ResultFriendlyName.StartsWith("Microsoft") ? "" : "Microsoft ") + ResultFriendlyName + (CSDVersion != "" ? " " + CSDVersion : "");
                }

                return "";
            }
            catch(Exception e)
            {
                log4galtezo.Info("Windows name alınırken hata oldu.");
                return "";
            }
        }



        //get ıp address, local and global.


        public static string GetLocalIPAddress()
        {
            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());
                // Takes the first IPv4 entry in DNS order for the local host name and skips IPv6
                // entries; with no IPv4 entry or a resolution failure the result is "".
                foreach (var ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }

                return "";
            }
            catch (Exception e)
            {
                log4galtezo.Info("No network adapters with an IPv4 address in the system!");
                return "";
            }
        }



        /// <summary>
        /// Returns true only when the server reports status "success", compared case-insensitively.
        /// Any other status, a missing status or message field, a non-JSON body or an exception
        /// while collecting machine data ends in false with Startup set to "License". The method
        /// contains no await, so every network call finishes before the task is returned.
        /// </summary>
        public async Task<bool> initialProvisiningAsync(String GUID, String CloudUsername, String CloudPassword)
        {
            try
            {

                string os_name = this.FriendlyName();

                string local_ip = GetLocalIPAddress();

                string PRODUCT_VERSION2 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                string username = "Unregistered";
                // Falls back to "Unregistered" only when the setting is null; an empty stored name
                // is sent as it is.
                if (Settings.Default.UserName != null)
                {
                    username = Settings.Default.UserName;
                }



                LicenseObjects requestBody = new LicenseObjects();
                requestBody.Guid = GUID;
                requestBody.CloudUsername = CloudUsername;
                requestBody.CloudPassword = CloudPassword;
                requestBody.From = "GaltezoDesktop";
                requestBody.Address = new Address();

                // GetIPAddress throws on a network or parse failure; that lands in the outer catch
                // and puts the app into License mode.
                var net_ip1 = GetIPAddress();
                requestBody.Address.Ip = net_ip1.ToString();

                // Makes its own public-IP request and returns "" on failure, so a failed lookup
                // does not stop provisioning.
                string geoLocation = GeoLocationLocater();

                requestBody.Address.Geolocation = geoLocation;
                requestBody.Address.Username = username;
                requestBody.Address.OSname = os_name;
                requestBody.Address.LocalIp = local_ip;
                requestBody.Address.Version = PRODUCT_VERSION2;

                string jsonBody = JsonConvert.SerializeObject(requestBody);

                var client2 = new RestClient("https://app.galtezo.example/LicenseControlForGaltezo.php");
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Basic <BASIC_AUTH_CREDENTIALS>");
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
                // Execute runs synchronously; empty or non-JSON content makes JObject.Parse throw,
                // which is handled by the outer catch.
                IRestResponse responseToken = client2.Execute(request);
                tokenresponseBody = responseToken.Content;

                JObject JObjProvisioningResponse = JObject.Parse(tokenresponseBody);
                string prov_status = JObjProvisioningResponse["status"].ToString();
                string prov_message = JObjProvisioningResponse["message"].ToString();

                if (prov_status.ToLower() == "success")
                {
                    // A missing field makes the indexer return null and ToString throw, sending
                    // control to the outer catch before any Settings value is assigned.
                    String signUserName = JObjProvisioningResponse["sipusername"].ToString();
                    String signPassword = JObjProvisioningResponse["sippassword"].ToString();
                    String signDomain = JObjProvisioningResponse["sipdomain"].ToString();
                    string PasswordCloud = JObjProvisioningResponse["cloud_password"].ToString();
                    string signStart_date = JObjProvisioningResponse["usedate"].ToString();
                    string signExpire_date = JObjProvisioningResponse["expiredate"].ToString();

                    Settings.Default.CloudUsername = JObjProvisioningResponse["cloud_username"].ToString();
                    Settings.Default.CloudPassword = Chipher.Encrypt(PasswordCloud);
                    Settings.Default.UserName = signUserName;
                    Settings.Default.DisplayName = signUserName;
                    Settings.Default.Password = Chipher.Encrypt(signPassword);
                    Settings.Default.Domain = signDomain;
                    Settings.Default.StartDate = Chipher.Encrypt(signStart_date);
                    Settings.Default.ExpireDate = Chipher.Encrypt(signExpire_date);
                    Settings.Default.Startup = Chipher.Encrypt("Full");
                    Settings.Default.Save();

                    ////Rehber Eklentisi

                    try
                    {

                        // The extension import has its own try, so a malformed or missing
                        // "extensions" field is only logged. The method still returns true because
                        // the license settings were already saved.
                        var ExtensionJObject = JsonConvert.DeserializeObject<ExtensionParser>(JObjProvisioningResponse["extensions"].ToString());
                        foreach (var item in ExtensionJObject.message)
                        {
                            string extensionNumber = item.callerid;
                            // Only the text before the first '-' becomes the contact name, e.g.
                            // "Reception-Floor1" gives "Reception"; a name without '-' is kept
                            // whole.
                            string extensionName = item.name.Split('-')[0];
                            string extensionGroup = item.group;


                            this.contactsToDatabase.InsertExtensionsToContacts(extensionNumber, "", extensionName, extensionGroup);
                        }
                    }
                    catch(Exception e)
                    {
                        log4galtezo.Error("lisans kontrolü sırasında yapılan rehber isteğinde hata oldu." + e.Message.ToString());
                    }
                   

                    log4galtezo.Info("Uygulama full modda çalışıyor.");
                    return true;

                }
                else
                {
                    // Switches the stored Startup mode to "License" for the next start;
                    // credentials saved by an earlier success are left in place.
                    Settings.Default.Startup = Chipher.Encrypt("License");
                    Settings.Default.Save();
                    log4galtezo.Info("Uygulama license modda çalışıyor.");
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Same fallback as a non-success status, reached from any step above, including
                // the public-IP call and response parsing.
                log4galtezo.Info("Provisiningde hata oldu. " + ex); ;
                Settings.Default.Startup = Chipher.Encrypt("License");
                Settings.Default.Save();
                return false;
            }
            
        }

        /// <summary>
        /// Refreshes LicenseStatus and RegisterStatus using the GUID and cloud credentials stored
        /// by an earlier provisioning; CloudPassword goes through Chipher.Decrypt because
        /// provisioning stored it through Chipher.Encrypt.
        /// </summary>
        public async Task getLicenseInfo()
        {
            try
            {

                LicenseObjects requestBody = new LicenseObjects();
                requestBody.Guid = Settings.Default.GUID;
                requestBody.CloudUsername = Settings.Default.CloudUsername;
                requestBody.CloudPassword = Chipher.Decrypt(Settings.Default.CloudPassword);
                requestBody.From = "GaltezoDesktop";
                string jsonBody = JsonConvert.SerializeObject(requestBody);

                var client = new RestClient("https://app.galtezo.example/LicenseInfoForGaltezo.php");
                var request = new RestRequest(Method.POST);
                request.AddHeader("Authorization", "Basic <BASIC_AUTH_CREDENTIALS>");
                request.AddHeader("Content-Type", "application/json");
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
                IRestResponse responseToken = client.Execute(request);
                tokenresponseBody = responseToken.Content;

                JObject JObjgetInfoResponse = JObject.Parse(tokenresponseBody);

                // A field missing from the response is stored as null through the
                // null-conditional.
                Settings.Default.LicenseStatus = JObjgetInfoResponse["status"]?.ToString();
                Settings.Default.RegisterStatus = JObjgetInfoResponse["register_status"]?.ToString();
                Settings.Default.Save();
            }
            catch(JsonReaderException e)
            {
                // Only unparsable bodies are caught and recorded as "err" in both settings; other
                // exceptions, such as from the request or Chipher.Decrypt, fault the returned task
                // for the caller.
                log4galtezo.Error("getLicenseInfo hata oldu. " + e);
                Settings.Default.LicenseStatus = "err";
                Settings.Default.RegisterStatus = "err";
                Settings.Default.Save();
            }
        }


        public void sendDeviceInfo(String GUID)
        {

        }

        //get ıp address
        public static IPAddress GetIPAddress()
        {
            // Queries a public IP echo service and trims surrounding whitespace before parsing;
            // nothing is caught here, so network errors or a body that is not an address reach the
            // caller.
            var ipAddress = new WebClient().DownloadString("http://icanhazip.com").Replace("\\r\\n", "").Replace("\\n", "").Trim();
            return IPAddress.Parse(ipAddress);
        }

        //geolocation location
        public static string GeoLocationLocater()
        {
            try
            {
                // A second public-IP request, separate from the one made during provisioning.
                var ipAddress = GetIPAddress();

                var client = new RestClient("http://ip-api.com/json/" + ipAddress);
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                IRestResponse response = client.Execute(request);

                JObject JObjgetGeolocationResponse = JObject.Parse(response.Content);


                // Builds "city/country", e.g. "Lyon/France"; absent fields concatenate as empty,
                // so a response with neither gives "/". Any failure, including GetIPAddress,
                // returns "".
                string geoLocation = JObjgetGeolocationResponse["city"]?.ToString() + "/" + JObjgetGeolocationResponse["country"]?.ToString();
                return geoLocation;
            }catch(Exception e)
            {
                log4galtezo.Info("Geolocator hata." + e.ToString());
                return "";
            }


        }

    }
}
