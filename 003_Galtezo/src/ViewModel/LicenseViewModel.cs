/*
 * Drives the license screen: it exposes login fields and license details as bindable properties,
 * and exposes three commands for login, license status and license reset. Login gets the machine
 * GUID and provisions the license through LicenseControl. It then fills the display properties
 * from values kept in the application settings and opens either the main window or a new license
 * window. The status command refreshes license data and picks a message from the LicenseStatus and
 * RegisterStatus settings. Reset unregisters the phone line, clears stored credentials, asks the
 * server to delete the license and launches a restart script. Application settings are the shared
 * state between these steps and LicenseControl.
 */
using GalaSoft.MvvmLight.Threading;
using Galtezo.Commands;
using Galtezo.CryptoGraphy;
using Galtezo.Logger;
using Galtezo.Model.Licensing;
using Galtezo.Model.NotificationService;
using Galtezo.Model.SoftphoneEngine;
using RestSharp;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static Galtezo.Logger.Log4Net;
using Application = System.Windows.Application;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Galtezo.ViewModel
{
    public class LicenseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The folder ends with a backslash, so the toast code can append a relative path like
        /// toastIcons\redwhite.png by plain string concatenation.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");

        public LicenseViewModel()
        {
            // This check always passes in the constructor, because the auto-property starts out
            // null, so each view model gets its own LicenseControl.
            if (licenseControl == null)
            {
                licenseControl = new LicenseControl();
            }

            VersionOfApp = "v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            #region RememberMe

            // The backing value already defaults to false, so this assignment returns early in the
            // setter and writes nothing to the settings.
            IsSelectedRememberMe = false;

            if (Properties.Settings.Default.IsSelectedRememberMe == true)
            {
                // Going through the setter here saves the same true value back to the settings,
                // because the setter persists every real change.
                IsSelectedRememberMe = Properties.Settings.Default.IsSelectedRememberMe;
            }
            else
            {
                IsSelectedRememberMe = false;
            }


            #endregion
        }



        public LicenseControl licenseControl { get; set; }

        /// <summary>
        /// The lowercase members behind each public property are private auto-properties rather
        /// than fields, but they serve only as backing storage.
        /// </summary>
        private string cloudUsername { get; set; }

        public string CloudUsername
        {
            get { return cloudUsername; }
            set
            {
                if (cloudUsername == value) { return; }

                cloudUsername = value;

                OnPropertyChanged();
            }
        }

        private string cloudPassword { get; set; }

        public string CloudPassword
        {
            get { return cloudPassword; }
            set
            {
                if (cloudPassword == value) { return; }

                cloudPassword = value;

                OnPropertyChanged();
            }
        }



        private string licenseExpireTime { get; set; }

        public string LicenseExpireTime
        {
            get { return licenseExpireTime; }
            set
            {
                if (licenseExpireTime == value) { return; }

                licenseExpireTime = value;

                OnPropertyChanged();
            }
        }

        private string licenseExpireDate { get; set; }

        public string LicenseExpireDate
        {
            get { return licenseExpireDate; }
            set
            {
                if (licenseExpireDate == value) { return; }

                licenseExpireDate = value;

                OnPropertyChanged();
            }
        }



        private string versionOfApp { get; set; }

        public string VersionOfApp
        {
            get { return versionOfApp; }
            set
            {
                if (versionOfApp == value) { return; }

                versionOfApp = value;

                OnPropertyChanged();
            }
        }



        private bool _IsSelectedRememberMe { get; set; }

        public bool IsSelectedRememberMe
        {
            get { return _IsSelectedRememberMe; }
            // Each real change is written to the user settings and saved at once, so the choice
            // survives a restart without a separate save step.
            set 
            {
                if (_IsSelectedRememberMe == value) { return; }

                _IsSelectedRememberMe = value;

                OnPropertyChanged();

                Properties.Settings.Default.IsSelectedRememberMe = IsSelectedRememberMe;

                Properties.Settings.Default.Save();
            }
        }



        private string _LicenseInfo { get; set; }

        public string LicenseInfo
        {
            get { return _LicenseInfo; }
            set
            {
                if (_LicenseInfo == value) { return; }

                _LicenseInfo = value;

                OnPropertyChanged();
            }
        }

        private string _LicenseUsername { get; set; }

        public string LicenseUsername
        {
            get { return _LicenseUsername; }
            set
            {
                if (_LicenseUsername == value) { return; }

                _LicenseUsername = value;

                OnPropertyChanged();
            }
        }

        private string _LicenseStart { get; set; }

        public string LicenseStart
        {
            get { return _LicenseStart; }
            set
            {
                if (_LicenseStart == value) { return; }

                _LicenseStart = value;

                OnPropertyChanged();
            }
        }

        private string _LicenseEnd { get; set; }

        public string LicenseEnd
        {
            get { return _LicenseEnd; }
            set
            {
                if (_LicenseEnd == value) { return; }

                _LicenseEnd = value;

                OnPropertyChanged();
            }
        }

        #region LoginCommand

        private ICommand _LoginCommand;

        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    // The command is built lazily on first access and then reused, so all bindings
                    // share one instance.
                    _LoginCommand = new RelayCommandGeneral(LoginExecute, CanLoginExecute);
                }

                return _LoginCommand;
            }
        }

        public async void LoginExecute(object parameter)
        {
            bool result = false;
            // The provisioning work runs on a thread-pool thread so the UI stays responsive, and
            // the outcome is passed back through the captured result variable.
            await Task.Run(async () =>
            {
                // Only null is rejected here; empty strings still go on to provisioning.
                if(CloudUsername != null && CloudPassword != null)
                {
                    // The GUID is stored before provisioning so that the settings hold it even
                    // when provisioning fails.
                    string guid = licenseControl.GetMachineGuid();

                    Properties.Settings.Default.GUID = guid;
                    Properties.Settings.Default.Save();

                    // Only this provisioning result decides which window opens next; the license
                    // info refresh that follows does not change it.
                    result = await licenseControl.initialProvisiningAsync(guid, CloudUsername, CloudPassword);

                    await licenseControl.getLicenseInfo();

                    LicenseInfo = Properties.Languages.Lang.Licenseinfo;
                    LicenseUsername = Properties.Settings.Default.CloudUsername;
                    // Start and expire dates are kept encrypted in the settings and are decrypted
                    // only for display.
                    LicenseStart = Chipher.Decrypt(Properties.Settings.Default.StartDate);
                    LicenseEnd = Chipher.Decrypt(Properties.Settings.Default.ExpireDate);
                }
                else
                {
                    log4galtezo.Warn("Cloudusername veya cloudpass boş olamaz.");
                    Model.NotificationService.INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();
                    notificationService.ShowToast("Kullanıcı adı veya şifre boş olamaz.", iconFilePath + @"toastIcons\redwhite.png");
                }
            });

            // This runs after the background task has finished, so the windows are created on the
            // calling thread.
            if (result)
            {
                SplashScreen splashScreen = new SplashScreen("/Resources/splashscreen.png");
                // Passing true lets the splash screen close by itself once the application's main
                // window has loaded.
                splashScreen.Show(true);

                View.MainWindow mainWindow = new View.MainWindow();
                mainWindow.Show();
            }
            else
            {
                View.LicenseWindow licenseWindow = new View.LicenseWindow();
                // ShowDialog blocks, so the warning log and the toast that follow appear only
                // after the new license window is closed.
                licenseWindow.ShowDialog();
                log4galtezo.Warn("Lisans kontrolünden false döndü.");
               INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();
                notificationService.ShowToast("Lisans bulunamadı. Lütfen bilgilerinizi kontrol edip tekrar deneyiniz.", iconFilePath + @"toastIcons\redwhite.png");
            }
        }

        public bool CanLoginExecute(object parameter)
        {
            // Login is always enabled, so the empty-field check inside LoginExecute is the only
            // guard.
            return true;
        }

        #endregion

        #region LicenseInfoCommand

        private ICommand _LicenseInfoCommand;

        public ICommand LicenseInfoCommand
        {
            get
            {
                if (_LicenseInfoCommand == null)
                {
                    _LicenseInfoCommand = new RelayCommandGeneral(LicenseInfoExecute, CanLicenseInfoExecute);
                }

                return _LicenseInfoCommand;
            }
        }

        private bool CanLicenseInfoExecute(object obj)
        {
            return true;
        }

        private async void LicenseInfoExecute(object obj)
        {
            try
            {
                // The refresh runs only when both stored cloud credentials are non-null; otherwise
                // the status settings checked below keep whatever values they held before.
                await Task.Run(async () =>
                {
                    if (Properties.Settings.Default.CloudUsername != null && Properties.Settings.Default.CloudPassword != null)
                    {
                        await licenseControl.getLicenseInfo();
                    }
                });

                // A value of "err" in either status setting wins over every other case, so a toast
                // is shown and no message box appears.
                if (Properties.Settings.Default.LicenseStatus == "err" || Properties.Settings.Default.RegisterStatus == "err")
                {
                    INotificationService notificationService = NotificationServiceFactory.CreateNotificationService();
                    notificationService.ShowToast("Lisans durum kontrolü yaparken hata oldu! Daha sonra tekrar deneyiniz.", iconFilePath + @"toastIcons\redwhite.png");
                    return;
                }
                else
                {
                    // LicenseStatus "Inuse" with RegisterStatus "Registered" gives the registered
                    // message, "Inuse" with any other register state gives the in-use message, and
                    // any other license state, including empty, gives the desktop message.
                    if (Properties.Settings.Default.LicenseStatus == "Inuse")
                    {
                        if (Properties.Settings.Default.RegisterStatus == "Registered")
                        {
                            // The OK and Cancel buttons are offered, but the result is ignored, so
                            // both simply close the box.
                            MessageBox.Show(Properties.Languages.Lang.Licenseinforegistered, "Galtezo", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Languages.Lang.Licenseinfoinuse, "Galtezo", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Languages.Lang.Licensedesktop, "Galtezo", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    }
                }

            }
            catch (Exception ex)
            {
                log4galtezo.Error("Lisans kullanım bilgisi alınırken hata oldu." +  ex);
            }
        }


        #endregion
        #region ResetLicenseCommand
        
        private ICommand _ResetLicenseCommand;

        public ICommand ResetLicenseCommand
        {
            get
            {
                if (_ResetLicenseCommand == null)
                {
                    _ResetLicenseCommand = new RelayCommandGeneral(ResetLicenseExecute, CanResetLicenseExecute);
                }

                return _ResetLicenseCommand;
            }
        }

        private bool CanResetLicenseExecute(object obj)
        {
            return true;
        }

        private void ResetLicenseExecute(object obj)
        {
            try
            {
                // The MessageBoxResult is compared through its lowercased name, so only the Yes
                // button produces "yes" and goes on with the reset.
                bool checkMessageAnswer = (MessageBox.Show(Properties.Languages.Lang.Licenseresetcommand, "Galtezo", MessageBoxButton.YesNo, MessageBoxImage.Information).ToString().ToLower() == "yes") ? true : false;
                if (checkMessageAnswer)
                {
                    // The phone line is unregistered only when the softphone, the line and an
                    // active registration all exist, so a reset with no connection skips this
                    // step.
                    if (SoftphoneHandler.softphone != null && SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered == true)
                    {
                        Galtezo.Logger.Log4Net.log4galtezo.Info("Unregister edilecek.");
                        SoftphoneHandler.softphone.UnregisterPhoneLine(SoftphoneHandler.phoneLine);
                    }

                    // The cloud username is copied before the settings are cleared, because the
                    // delete request below still needs it.
                    string cloudusername = Properties.Settings.Default.CloudUsername;

                    Properties.Settings.Default.LicenseStatus = "";
                    Properties.Settings.Default.RegisterStatus = "";
                    Properties.Settings.Default.CloudPassword = null;
                    Properties.Settings.Default.CloudUsername = null;
                    Properties.Settings.Default.Domain = null;
                    Properties.Settings.Default.ExpireDate = null;
                    // Remember-me is forced to true in the settings store directly, so this view
                    // model's IsSelectedRememberMe property does not see the change.
                    Properties.Settings.Default.IsSelectedRememberMe = true;
                    Properties.Settings.Default.DisplayName = null;
                    Properties.Settings.Default.Password = null;
                    Properties.Settings.Default.UserName = null;
                    // The Startup setting is stored in encrypted form, the same way the date
                    // settings are read back through Chipher.
                    Properties.Settings.Default.Startup = Chipher.Encrypt("License");
                    // The local settings are saved before the server call, so the local reset
                    // stays in effect even if the request fails.
                    Properties.Settings.Default.Save();

                    RestClient client = new RestClient("https://app.softphone.example/DeleteLicenseForGaltezo.php");
                    // The request asks the license endpoint to delete the license for the saved
                    // cloud username, using HTTP DELETE with Basic authorization.
                    RestRequest request = new RestRequest(Method.DELETE);
                    request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("API_USER:API_PASSWORD")));
                    request.AddParameter("cloud_username", cloudusername);

                    try
                    {
                        // Execute is synchronous and runs on the calling thread, so the UI waits
                        // until the server responds or the request fails.
                        IRestResponse response = client.Execute(request);

                        // Success or failure is only written to the console; either way the method
                        // goes on to the restart.
                        if (response.IsSuccessful)
                        {
                            Console.WriteLine("Request successful: " + response.Content);
                        }
                        else
                        {
                            Console.WriteLine("Request failed: " + response.ErrorMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Exception occurred: " + ex.Message);
                    }

                    // The restart script is looked up in the folder of the running executable, not
                    // in the process's current working directory.
                    string directoryPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                    try
                    {
                        // UseShellExecute false together with CreateNoWindow starts the batch file
                        // with no visible console window.
                        Process GaltezoRestarter = new Process();
                        GaltezoRestarter.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        GaltezoRestarter.StartInfo.UseShellExecute = false;
                        GaltezoRestarter.StartInfo.WorkingDirectory = directoryPath;
                        GaltezoRestarter.StartInfo.FileName = "restarter.bat";
                        GaltezoRestarter.StartInfo.CreateNoWindow = true;
                        GaltezoRestarter.Start();
                        log4galtezo.Info("ResetLicenseExecute =>>>> Galtezo Restart yapıldı");
                       
                    }
                    catch (Exception ex)
                    {
                        log4galtezo.Error("ResetLicenseExecute =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("ResetLicenseExecute =>>>> Restart yapılırken hata ile karşılaşıldı." + ex.Message);
            }
        }

        #endregion

        #region Property

        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        [Ozeki.Common.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local first means a subscriber that detaches between the
            // null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion



    }
}
