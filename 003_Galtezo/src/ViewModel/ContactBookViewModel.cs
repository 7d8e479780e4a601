/*
 * The view model for the contact-book panel. It loads contacts from a database wrapper into
 * bindable lists and offers commands to add, edit, delete and filter them, to import them from CSV
 * or an LDAP directory, and to export LDAP results as csv or Excel. It also labels calls on
 * "Hat-1", "Hat-2" and "Hat-3" with the matching contact's name. The constructor must run first:
 * it creates the database wrapper, the MediaHandler reference and the migrator, migrates, and then
 * loads both lists. Every command that changes data assigns a freshly queried list to
 * contactBookList, and call labelling reads that same list when the static PhonebookSend event
 * fires.
 */
using GalaSoft.MvvmLight;
using ClosedXML.Excel;
using CsvHelper;
using LDAPClient.Internal.Domain.Models;
using Microsoft.Toolkit.Uwp.Notifications;
using Galtezo.Commands;

using Galtezo.Model.ContactBook;
using Galtezo.Model.LDAP;
using Galtezo.Model.NotificationService;
using Galtezo.Migrator;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using static Galtezo.Logger.Log4Net;
using Ozeki.Common;
using Ozeki.VoIP;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Data.SQLite;
using System.Threading;
using System.Windows.Media.Animation;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Change notification is hand-written: each public property raises PropertyChanged through
    /// OnPropertyChanged, passing its own name as a literal string, so renaming a property means
    /// updating that string as well.
    /// </summary>
    public class ContactBookViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// MainViewModel Objesini Oluşturma
        /// </summary>
        public MainViewModel mainvmcont
        {
            // Each read builds a new ViewModelLocator and returns its MainViewModel. Callers such
            // as FetchContacttoScreenExecute therefore reach the main view model through a fresh
            // locator on every access.
            get
            {
                return new ViewModelLocator().MainViewModel;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ContactBookViewModel()
        {
            /// <summary>
            /// Kontak Yönetimi Objelerinin Oluşturulması
            /// </summary>
            if (contactstodatabase == null)
            {
                //Ekranda kontak yönetimi objelerinin oluşturulması.
                contactstodatabase = new ContactsToDatabase();
            }
            // The three call slots that call labelling reads (call, call2, call3) come from this
            // instance. It must be set before the PhonebookSend subscription below can deliver an
            // event.
            if (mediaHandler == null)
            {
                //MedaiHandler objesinin control amaçlı eklenmesi
                this.mediaHandler = MediaHandler.Instance;
            }
            // The migrator is created and run before the lists are queried at the end of the
            // constructor, so any migrated records already appear in the first load.
            if (migrateFiles == null)
            {
                //Dosya güncelleme altyapısının objesinin oluşturulması
                this.migrateFiles = new MigrateFiles();
            }
            // Contacts of the older XML contact book move into the database once.
            migrateFiles.MigrateContacts();


            /// <summary>
            /// Rehber Paneli Combobox özellikleri
            /// </summary>
            if (SearchScopeList == null)
            {
                // The list holds three entries, and the UI binds its choice to SearchScope. That
                // selected string is also the scope argument LDAPSearchExecute passes to
                // connectLdap.
                SearchScopeList = new List<string>();
                SearchScopeList.Add("Tüm kayıtlar");
                SearchScopeList.Add("İsme göre filtrele");
                SearchScopeList.Add("Telefon numarasına göre filtrele");

            }


            /// <summary>
            /// Rehber paneli panel görünürlük methodlarının kontrolü
            /// </summary>
            showdatapanelofcontact();

            // The event is reached through the type name, so it is static. Every raise is routed
            // to getPhoneBookInfo2Screen with the line name and call direction, and the
            // subscription keeps this instance reachable.
            Model.SoftphoneEngine.EventController.PhonebookSend += EventController_PhonebookSend;

            /// <summary>
            /// Rehber Paneli text ekleme alanı açılış boş anlamına gelen string.empty
            /// </summary>
            NametoAdd = string.Empty;
            // The three input fields start empty rather than null. Until all three are filled,
            // CanSubmitExecutePhoneBook returns false.
            SurnametoAdd = string.Empty;
            PhoneNumbertoAdd = string.Empty;

            /// <summary>
            /// Ikonları bildirimlerde kullanmak ıcın ıcon yolu
            /// </summary>
            iconFilePath = System.IO.Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\");

            /// <summary>
            /// Adres defterindeki kayıtları görebilmemjiz için listenin elde edilmesi
            /// </summary>
            contactBookList = contactstodatabase.SelectFromContacts();
            // The two lists come from separate queries. contactBookList is reloaded by every
            // data-changing command, while contactBookListforNetsantral changes only through
            // FilterContactForNetsantralExecute.
            contactBookListforNetsantral = contactstodatabase.SelectFromContactsForNetsantral();
        }





        #region fetchfromdatabase
        /// <summary>
        /// Veritabanındaki Contats tablosundan veri cekme class od objesi oluşturuldu
        /// </summary>
        List<Contacts> _contactBookList;

        /// <summary>
        /// The setter compares by reference, so it raises a notification only when a different list
        /// instance is assigned. List&lt;T&gt; raises no change events of its own, so the grid
        /// refreshes only when a new list is assigned, which the commands do through
        /// SelectFromContacts or a search call.
        /// </summary>
        public List<Contacts> contactBookList
        {
            get
            {
                return _contactBookList;
            }
            set
            {
                if (_contactBookList == value)
                    return;
                _contactBookList = value;
                OnPropertyChanged("contactBookList");
            }
        }
        #endregion

        #region selectFromDatabase

        Contacts _SelectedContact;

        /// <summary>
        /// Veritabanından secilen kaydın tasındıgı informasyonların erişimi
        /// </summary>
        public Contacts SelectedContact
        {
            // This is bound to the grid selection and is null when no row is selected.
            // FetchContacttoScreenExecute and SubmitExecuteContactDelete dereference it inside try
            // blocks, so a null selection ends up as a logged error.
            get { return _SelectedContact; }
            set
            {
                if (_SelectedContact == value) return;

                _SelectedContact = value;

                OnPropertyChanged("SelectedContact");
            }
        }
        #endregion

        #region NametoAdd
        /// <summary>
        /// A private auto-property serves as the backing store. Comparing strings with == is a
        /// value comparison, so typing the same text again raises no notification.
        /// </summary>
        string _NametoAdd { get; set; }
        public string NametoAdd
        {
            get { return _NametoAdd; }

            set
            {
                if (_NametoAdd == value)
                    return;
                _NametoAdd = value;
                OnPropertyChanged("NametoAdd");
            }
        }
        #endregion

        #region SurnametoAdd
        string _SurnametoAdd { get; set; }

        public string SurnametoAdd
        {
            get { return _SurnametoAdd; }

            set
            {
                if (_SurnametoAdd == value)
                    return;
                _SurnametoAdd = value;
                OnPropertyChanged("SurnametoAdd");
            }
        }
        #endregion

        #region PhoneNumbertoAdd
        string _PhoneNumbertoAdd { get; set; }

        public string PhoneNumbertoAdd
        {
            get { return _PhoneNumbertoAdd; }

            set
            {
                if (_PhoneNumbertoAdd == value)
                    return;
                _PhoneNumbertoAdd = value;
                OnPropertyChanged("PhoneNumbertoAdd");
            }
        }
        #endregion

        #region Ad Soyad Telefon giriş paneli acilmasi

        /// <summary>
        /// The four panel-visibility properties have no equality check, so every assignment
        /// notifies the bound controls, even when the value is unchanged.
        /// </summary>
        bool _ShowSearchBarOfPhoneBook { get; set; }
        public bool ShowSearchBarOfPhoneBook
        {
            get { return _ShowSearchBarOfPhoneBook; }

            set
            {
                _ShowSearchBarOfPhoneBook = value;
                OnPropertyChanged("ShowSearchBarOfPhoneBook");
            }
        }
        #endregion


        #region Data Grid Acilmasi

        bool _ShowDataGridPhoneBook { get; set; }
        public bool ShowDataGridPhoneBook
        {
            get { return _ShowDataGridPhoneBook; }

            set
            {
                _ShowDataGridPhoneBook = value;
                OnPropertyChanged("ShowDataGridPhoneBook");
            }
        }
        #endregion


        #region Veri ekle guncelle sil butonlarınacsahıp gridin acilmasi

        bool _ShowBottomButtonsPhoneBook { get; set; }
        public bool ShowBottomButtonsPhoneBook
        {
            get { return _ShowBottomButtonsPhoneBook; }

            set
            {
                _ShowBottomButtonsPhoneBook = value;
                OnPropertyChanged("ShowBottomButtonsPhoneBook");
            }
        }
        #endregion


        #region Number Grid visiblity

        bool _ShowOtherPanelOfPhoneBook { get; set; }
        public bool ShowOtherPanelOfPhoneBook
        {
            get { return _ShowOtherPanelOfPhoneBook; }

            set
            {
                _ShowOtherPanelOfPhoneBook = value;
                OnPropertyChanged("ShowOtherPanelOfPhoneBook");
            }
        }
        #endregion

        #region SearchTextContact
        string _SearchTextContact { get; set; }

        public string SearchTextContact
        {
            get { return _SearchTextContact; }

            set
            {
                _SearchTextContact = value;
                OnPropertyChanged("SearchTextContact");
            }
        }
        #endregion

        #region methodlar

        /// <summary>
        /// Listenin arama veri listesi eklenme panelini gösterir.
        /// </summary>
        public void showdatapanelofcontact()
        {
            // This is the list view: search bar, grid and buttons are shown and the insert panel
            // is hidden. showinsertpanelofcontact sets the exact inverse.
            ShowSearchBarOfPhoneBook = true;
            ShowDataGridPhoneBook = true;
            ShowBottomButtonsPhoneBook = true;
            ShowOtherPanelOfPhoneBook = false;
        }



        /// <summary>
        /// Rehberden yeni kayıt ekleyebilmek için gerekli paneli acar. Eklenecek Kayıtlar. SurNametoAdd vb. verilerinin elde edileceği panel
        /// </summary>
        public void showinsertpanelofcontact()
        {
            // The inputs are cleared before the insert panel appears, so values from an earlier
            // add or edit don't carry over. Clearing them also disables the add command until new
            // input arrives.
            NametoAdd = String.Empty;
            SurnametoAdd = String.Empty;
            PhoneNumbertoAdd = String.Empty;

            ShowSearchBarOfPhoneBook = false;
            ShowDataGridPhoneBook = false;
            ShowBottomButtonsPhoneBook = false;
            ShowOtherPanelOfPhoneBook = true;
        }

        List<string> searchScopeList { get; set; }
        public List<string> SearchScopeList
        {
            get { return searchScopeList; }

            set
            {
                searchScopeList = value;
                OnPropertyChanged("SearchScopeList");
            }
        }
        string _SearchScope { get; set; }
        public string SearchScope
        {
            get { return _SearchScope; }

            set
            {
                _SearchScope = value;
                OnPropertyChanged("SearchScope");
            }
        }

        /// <summary>
        /// LdapHost, LdapPort, Ldapusername, Ldappassword, LdapNameAttr and LdapNumberAttr live
        /// only in this instance. They start as null, or 0 for the port, in each new view model and
        /// are sent to connectLdap unchanged.
        /// </summary>
        string _LdapHost { get; set; }

        public string LdapHost
        {
            get { return _LdapHost; }

            set
            {
                _LdapHost = value;
                OnPropertyChanged("LdapHost");
            }
        }

        int _LdapPort { get; set; }

        public int LdapPort
        {
            get { return _LdapPort; }

            set
            {
                _LdapPort = value;
                OnPropertyChanged("LdapPort");
            }
        }

        string _Ldapusername { get; set; }

        public string Ldapusername
        {
            get { return _Ldapusername; }

            set
            {
                _Ldapusername = value;
                OnPropertyChanged("Ldapusername");
            }
        }

        public string LdapCredentialRoute
        {
            // Unlike the other LDAP fields, this value and LdapSearchBase read from and write
            // through to Settings.Default. Each assignment calls Save immediately, so the values
            // survive restarts.
            get { return Settings.Default.LdapCredentialRoute; }

            set
            {
                Settings.Default.LdapCredentialRoute = value;
                Settings.Default.Save();
                OnPropertyChanged("LdapCredentialRoute");
            }
        }

        public string LdapSearchBase
        {
            get { return Settings.Default.LdapSearchBase; }

            set
            {
                Settings.Default.LdapSearchBase = value;
                Settings.Default.Save();
                OnPropertyChanged("LdapSearchBase");
            }
        }

        string _Ldappassword { get; set; }

        public string Ldappassword
        {
            get { return _Ldappassword; }

            set
            {
                _Ldappassword = value;
                OnPropertyChanged("Ldappassword");
            }
        }

        string _LdapNameAttr { get; set; }

        public string LdapNameAttr
        {
            get { return _LdapNameAttr; }

            set
            {
                _LdapNameAttr = value;
                OnPropertyChanged("LdapNameAttr");
            }
        }

        string _LdapNumberAttr { get; set; }

        public string LdapNumberAttr
        {
            get { return _LdapNumberAttr; }

            set
            {
                _LdapNumberAttr = value;
                OnPropertyChanged("LdapNumberAttr");
            }
        }

        #endregion

        #region        LDAPSearch 

        /// <summary>
        /// Kullanici ekranına Netsantral'a aktarilacak rehbedeki veriler
        /// </summary>
        List<Contacts> _contactBookListforNetsantral;

        /// <summary>
        /// This is the second list shown to the user. It is loaded in the constructor and
        /// afterwards replaced only by FilterContactForNetsantralExecute, using the same
        /// SearchTextContact as the main filter.
        /// </summary>
        public List<Contacts> contactBookListforNetsantral
        {
            get
            {
                return _contactBookListforNetsantral;
            }
            set
            {
                if (_contactBookListforNetsantral == value)
                    return;
                _contactBookListforNetsantral = value;
                OnPropertyChanged("contactBookListforNetsantral");
            }
        }
        /// <summary>
        /// This selection is kept separately from SelectedContact, so choosing a row in one grid
        /// leaves the other grid's selection alone.
        /// </summary>
        Contacts _SelectedContactforNetsantral;

        /// <summary>
        /// Veritabanından secilen kaydın tasındıgı informasyonların erişimi
        /// </summary>
        public Contacts SelectedContactforNetsantral
        {
            get { return _SelectedContactforNetsantral; }
            set
            {
                if (_SelectedContactforNetsantral == value) return;

                _SelectedContactforNetsantral = value;

                OnPropertyChanged("SelectedContactforNetsantral");
            }
        }
        #endregion

        #region RelayCommand Section
        private ICommand _LDAPSearch;

        public ICommand LDAPSearch
        {
            get
            {
                if (this._LDAPSearch == null)
                {
                    // The command is created on first read and cached, so bindings share one
                    // instance. Its can-execute delegate always returns true, so the button is
                    // never disabled.
                    this._LDAPSearch = new RelayCommandGeneral(this.LDAPSearchExecute, this.CanLDAPSearchExecute);
                }
                return this._LDAPSearch;
            }
        }

        private bool CanLDAPSearchExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// This reads the directory, inserts each returned entry into the contact table and sums
        /// the returned row counts. It then reloads the list and shows a success or failure toast.
        /// There is no try/catch here, so a failing connection or insert propagates out of the
        /// command.
        /// </summary>
        private void LDAPSearchExecute(object obj)
        {
            Ldapclient ldapclient = new Ldapclient();
            List<DirectoryData> list = ldapclient.connectLdap(LdapHost, LdapPort, Ldapusername,
                Ldappassword, SearchScope, LdapNameAttr, LdapNumberAttr);


            // list.Count is read straight from connectLdap's result, so the log records how many
            // directory entries came back before any insert happens.
            log4galtezo.Debug("LDAP kayıt sayısı:" + list.Count.ToString());

            log4galtezo.Debug("Rehbere eklenecek kayıtlar:");
            int effectedrow = 0;
            foreach (DirectoryData contact in list)
            {
                log4galtezo.Debug("Name:" + contact.Name + " Number:" + contact.TelephoneNumber);
                // Directory entries carry only a name and a number, so the surname is inserted as
                // "". Each insert's return value is added, and a positive total counts as success.
                effectedrow = effectedrow + this.contactstodatabase.InsertToContacts(contact.Name, "", contact.TelephoneNumber);
                // This pauses the calling thread for 250 ms per record, so 40 directory entries
                // add about 10 seconds before the list reloads and the toast appears.
                Thread.Sleep(250);
            }

            // The reload happens whether or not any insert succeeded, so the grid always reflects
            // the table after the import.
            contactBookList = contactstodatabase.SelectFromContacts();

            // clear the toast notification history
            ToastNotificationManagerCompat.History.Clear();

            // The toast is chosen from the summed count. For example, three entries that each
            // return 1 give 3 and the green toast. If every insert returns 0, the total stays 0
            // and the red toast is shown. The history is cleared first so only this result remains
            // listed.
            if (effectedrow > 0)
                NotificationServiceFactory.CreateNotificationService().ShowToast("LDAP Kayıtları Rehbere Eklendi.", this.iconFilePath + @"toastIcons\green.png");
            else
                NotificationServiceFactory.CreateNotificationService().ShowToast("Rehbere Kayıt Eklenemedi.", this.iconFilePath + @"toastIcons\redwhite.png");
        }



        public ICommand _FetchNumsFromLDAPCommand;

        //LDAP kayıtlarını csv veya excel olarak dışarıya aktarmak için
        public ICommand FetchNumsFromLDAPCommand
        {
            get
            {
                if(_FetchNumsFromLDAPCommand == null)
                {
                    _FetchNumsFromLDAPCommand = new RelayCommandGeneral(this.SubmitFetchNumsFromLDAP, this.CanSubmitFetchNumsFromLDAP);
                }
                return _FetchNumsFromLDAPCommand;

            }
        }

        public bool CanSubmitFetchNumsFromLDAP(object sender)
        {
            return true;
        }



        /// <summary>
        /// The command parameter picks the export format: "csv" passes 1 and "excel" passes 2 to
        /// LDAPExporterControl, and the match is case-sensitive. Any other value, including null or
        /// a non-string, skips both branches without contacting LDAP, leaves effectedrow at 0 and
        /// shows the failure toast.
        /// </summary>
        public void SubmitFetchNumsFromLDAP(object sender)
        {
            try
            {

                Ldapclient ldapclient = new Ldapclient();
                int effectedrow = 0;
                if ((sender as string) == "csv")
                {
                    List<DirectoryData> list = ldapclient.connectLdap(LdapHost, LdapPort, Ldapusername,
                        Ldappassword, SearchScope, LdapNameAttr, LdapNumberAttr);
                    log4galtezo.Debug("LDAP kayıt sayısı:" + list.Count.ToString());
                     effectedrow = LDAPExporter.LDAPExporterControl(list, 1);
                }
                else if ((sender as string) == "excel")
                {
                    List<DirectoryData> list = ldapclient.connectLdap(LdapHost, LdapPort, Ldapusername,
                        Ldappassword, SearchScope, LdapNameAttr, LdapNumberAttr);
                    log4galtezo.Debug("LDAP kayıt sayısı:" + list.Count.ToString());
                    effectedrow = LDAPExporter.LDAPExporterControl(list, 2);
                }

                 
                // A positive return from LDAPExporterControl is treated as success, the same rule
                // the LDAP import uses for its row total.
                if (effectedrow > 0)
                    NotificationServiceFactory.CreateNotificationService().ShowToast("LDAP Kayıtları Export Edildi.", this.iconFilePath + @"toastIcons\green.png");
                else
                    NotificationServiceFactory.CreateNotificationService().ShowToast("LDAP Kayıtları Export Edilemedi.", this.iconFilePath + @"toastIcons\redwhite.png");


            }
            catch(Exception ex)
            {
                // Only the exception message is logged, and no toast is shown, so a failure inside
                // connectLdap or the exporter leaves the user without on-screen feedback.
                log4galtezo.Error("Rehberden excel'e veri yüklenirken hata ile karşılaşıldı " + ex.Message);
            }


        }
        #endregion




        #region FetchNumsFromCSVCommand
        public ICommand _FetchNumsFromCSVCommand;

        public ICommand FetchNumsFromCSVCommand
        {
            get
            {
                if (this._FetchNumsFromCSVCommand == null)
                {
                    this._FetchNumsFromCSVCommand = new RelayCommandGeneral(this.SubmitFetchNumsFromCSVCommandExecute,
                        this.CanSubmitFetchNumsFromCSVCommandExecute);
                }
                return this._FetchNumsFromCSVCommand;
            }
        }

        private bool CanSubmitFetchNumsFromCSVCommandExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// ContactsCSVtoDatabase is called without arguments, so the source file is chosen inside
        /// csvtodatabase. The list is reloaded only after the import returns without throwing.
        /// </summary>
        private void SubmitFetchNumsFromCSVCommandExecute(object obj)
        {
            
            try
            {
                ContactsCSVtoDatabase contactscsvtodb = new ContactsCSVtoDatabase();
                contactscsvtodb.csvtodatabase();
                // If csvtodatabase throws, this reload is skipped and the grid keeps its previous
                // list, while the error is logged.
                contactBookList = contactstodatabase.SelectFromContacts();
                log4galtezo.Info("Csv'den Contact listesi yenilendi.");
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Csv'den Contact listesi yenilenirken hata oldu." + ex.Message);
            }
        }
        #endregion


        #region FilterContactCommand

        private ICommand _FilterContactCommand;

        public ICommand FilterContactCommand
        {
            get
            {
                if (this._FilterContactCommand == null)
                {
                    this._FilterContactCommand = new RelayCommandGeneral(this.FilterContactExecute,
                        this.CanFilterContactExecute);
                }
                return this._FilterContactCommand;
            }
        }

        private bool CanFilterContactExecute(object obj)
        {
            return true;
        }

        private void FilterContactExecute(object obj)
        {
            // The search result replaces the full list. It stays filtered until another command
            // assigns the full SelectFromContacts result again.
            contactBookList = contactstodatabase.SelectFromContactSearch(SearchTextContact);

        }
        #endregion



        #region FetchContact2ScreenCommand

        private ICommand _FetchContacttoScreenCommand;
        
        public ICommand FetchContacttoScreenCommand
        {
            get
            {
                if (this._FetchContacttoScreenCommand == null)
                {
                    this._FetchContacttoScreenCommand = new RelayCommandGeneral(this.FetchContacttoScreenExecute,
                        this.CanFetchContacttoScreenExecute);
                }
                return this._FetchContacttoScreenCommand;
            }
        }

        private bool CanFetchContacttoScreenExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// This copies the selected contact's number to the clipboard and the dialer field, then
        /// switches the main view's selected index. With no selection, SelectedContact is null, and
        /// the resulting exception is caught and logged with its full stack.
        /// </summary>
        private void FetchContacttoScreenExecute(object obj)
        {
            try
            {
                // A contact whose Telefon is null is ignored: nothing is copied and the view
                // doesn't switch.
                if (SelectedContact.Telefon != null)
                {
                    System.Windows.Clipboard.Clear();
                    System.Windows.Clipboard.SetText(SelectedContact.Telefon.ToString());
                    mainvmcont.SendMessage4FocusTextBox();
                    // Clearing NumtoCall first means the next assignment is always a change from
                    // empty, even when the same number was already in the field.
                    mainvmcont.NumtoCall = String.Empty;
                    mainvmcont.NumtoCall = SelectedContact.Telefon.ToString();
                    mainvmcont.SelectedIndex = 2;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Rehberden arayüze numara çekerken hata ile karşılaşıldı " + ex.ToString());
            }
        }

      
       



        #endregion


        #region onReturnMainGridPhoneBook Method
        public ICommand ReturnMainScreenCommand
        {
            get
            {
                // Unlike the cached commands above, each read of this property builds a new
                // RelayCommandSwitch whose action just returns to the list view.
                return new RelayCommandSwitch((param) =>
                {
                    onReturnMainGridPhoneBook();
                });

            }
        }
        public void onReturnMainGridPhoneBook()
        {
            showdatapanelofcontact();
        }
        #endregion





        #region onReturnOtherPanelPhoneBook Method

        public ICommand ReturnOtherPanelPhoneBook
        {
            get
            {
                return new RelayCommandSwitch((param) =>
                {
                    onReturnOtherPanelPhoneBook();
                });

            }
        }
        public void onReturnOtherPanelPhoneBook()
        {
            showinsertpanelofcontact();
        }
        #endregion


        #region PhoneBookCommand Method
        public ICommand _PhoneBookCommand;

        public ICommand PhoneBookCommand
        {
            get
            {
                if (_PhoneBookCommand == null)
                {
                    _PhoneBookCommand = new RelayCommandGeneral(this.SubmitExecutePhoneBook, this.CanSubmitExecutePhoneBook);
                }

                return _PhoneBookCommand;
            }


        }

        /// <summary>
        /// A success toast appears only when InsertToContacts returns a positive count. Even when
        /// it returns 0, the list is reloaded and the panel switches back to the list view, so a
        /// failed insert looks like a plain return.
        /// </summary>
        public void SubmitExecutePhoneBook(object sender)
        {
            try
            {
                if (contactstodatabase.InsertToContacts(NametoAdd, SurnametoAdd, PhoneNumbertoAdd) > 0)
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastcontact, iconFilePath + @"toastIcons\green.png");
                contactBookList = contactstodatabase.SelectFromContacts();
                showdatapanelofcontact();
            }
            catch(Exception ex)
            {
                log4galtezo.Error("Rehbere arayüzden veri eklenirken hata ile karşılaşıldı " + ex.ToString());
            }

        }

        public bool CanSubmitExecutePhoneBook(object sender)
        {
            // All three inputs must be non-empty, and every character of the phone number must
            // satisfy Char.IsDigit. For example, "05321234567" passes, while "0532 123" fails on
            // the space and "+90532" fails on the plus sign.
            if (!String.IsNullOrEmpty(NametoAdd) && !String.IsNullOrEmpty(SurnametoAdd) && !String.IsNullOrEmpty(PhoneNumbertoAdd) && PhoneNumbertoAdd.All(System.Char.IsDigit))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion


        #region DeleteContact
        private ICommand _DeleteContactCommand;

        public ICommand DeleteContactCommand
        {
            get
            {
                if (this._DeleteContactCommand == null)
                {
                    this._DeleteContactCommand = new RelayCommandGeneral(this.SubmitExecuteContactDelete,
                        this.CanSubmitExecuteContactDelete);
                }
                return this._DeleteContactCommand;
            }
        }

        private bool CanSubmitExecuteContactDelete(object obj)
        {
            return true;
        }

        private void SubmitExecuteContactDelete(object obj)
        {
            try
            {
                // The row to delete is identified by the selected contact's name, surname and
                // number together. The table is then re-queried so the grid drops the removed row.
                contactstodatabase.DeleteFromContacts(SelectedContact.Ad, SelectedContact.Soyad, SelectedContact.Telefon);
                contactBookList = contactstodatabase.SelectFromContacts();
                          
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Rehberden veri silinirken hata ile karşılaşıldı " + ex.ToString());
            }
        }
        #endregion

        #region DeleteContact

        private ICommand _DeletePhoneBookCommand;

        public ICommand DeletePhoneBookCommand
        {
            get
            {
                if (this._DeletePhoneBookCommand == null)
                {
                    this._DeletePhoneBookCommand = new RelayCommandGeneral(this.SubmitExecutePhoneBookDelete,
                        this.CanSubmitExecutePhoneBookDelete);
                }
                return this._DeletePhoneBookCommand;
            }
        }

        private bool CanSubmitExecutePhoneBookDelete(object obj)
        {
            return true;
        }

        private void SubmitExecutePhoneBookDelete(object obj)
        {
            try
            {
                // The dialog result's name is upper-cased and compared with "YES", so only the Yes
                // button deletes. No or Cancel fall through to the reload without changing
                // anything.
                if (Xceed.Wpf.Toolkit.MessageBox.Show("Rehberinizdeki tüm kayıtları silmek istediğinizden emin misiniz ?", "EVBENEX Uyarı", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation).ToString().ToUpper().Equals("YES"))
                {
                    contactstodatabase.DeletePhoneBook();
                }                
                contactBookList = contactstodatabase.SelectFromContacts();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Rehberden tüm veri silinirken hata ile karşılaşıldı " + ex.ToString());
            }
        }
        #endregion

        #region EditContact
        private ICommand _EditPhoneBookCommand;

        public ICommand EditPhoneBookCommand
        {
            get
            {
                if (this._EditPhoneBookCommand == null)
                {
                    this._EditPhoneBookCommand = new RelayCommandGeneral(this.SubmitExecuteEditPhoneBook,
                        this.CanSubmitExecuteEditPhoneBook);
                }
                return this._EditPhoneBookCommand;
            }
        }

        private void SubmitExecuteEditPhoneBook(object obj)
        {
            
            // The update is driven only by the three input fields, with no reference to
            // SelectedContact. Which record changes is therefore decided from these values alone.
            // There is no try/catch, so database errors propagate.
            contactstodatabase.UpdateContact(NametoAdd, SurnametoAdd, PhoneNumbertoAdd);       
            contactBookList = contactstodatabase.SelectFromContacts();
        }

        private bool CanSubmitExecuteEditPhoneBook(object obj)
        {
            return true;
        }
        #endregion
        


        #region FilterContactCommandForNetsantral
        private ICommand _FilterContactCommandForNetsantral;

        public ICommand FilterContactCommandForNetsantral
        {
            get
            {
                if (this._FilterContactCommandForNetsantral == null)
                {
                    this._FilterContactCommandForNetsantral = new RelayCommandGeneral(this.FilterContactForNetsantralExecute,
                        this.CanFilterContactForNetsantralExecute);
                }
                return this._FilterContactCommandForNetsantral;
            }
        }

        private bool CanFilterContactForNetsantralExecute(object obj)
        {
            return true;
        }

        private void FilterContactForNetsantralExecute(object obj)
        {
            // This uses the same SearchTextContact as the main filter but replaces only
            // contactBookListforNetsantral, leaving contactBookList as it was.
            contactBookListforNetsantral = contactstodatabase.SelectFromContactSearchForNetsantral(SearchTextContact);
        }


        #endregion
        /// <summary>
        /// adres defterinden arama ekranına kişiyi basılan hat ile uyumlu olarak gönderme. bu method class yapısı olarak birşeye baglı degil. 
        /// </summary>
        private void EventController_PhonebookSend(object sender, EventController.PhonebookEventArgs e)
        {
            // The event arguments supply the line name ("Hat-1", "Hat-2" or "Hat-3") and whether
            // the call is incoming.
            getPhoneBookInfo2Screen(e.Line, e.IsIncoming);
        }

        /// <summary>
        /// This holds the shared MediaHandler. Its call, call2 and call3 fields are the active
        /// calls for the three line names, and both labelling methods read them.
        /// </summary>
        public MediaHandler mediaHandler;

        /// <summary>
        /// This has the same outcome as getPhoneBookInfo2Screen, but it resolves the line through
        /// GetCallInfo and picks the number once instead of repeating a branch per line. An empty
        /// or null line does nothing. An unknown line's ArgumentException, or any other error, is
        /// logged here rather than rethrown.
        /// </summary>
        public void GetPhoneBookInfoToScreen(string line, bool isIncoming)
        {
            try
            {
                if (!string.IsNullOrEmpty(line))
                {
                    IPhoneCall call = GetCallInfo(line);

                    if (contactBookList != null && contactBookList.Count > 0)
                    {
                        // Incoming calls are matched on the caller ID and outgoing calls on the
                        // dialed string.
                        string phoneNumber = isIncoming ? call.DialInfo.CallerID : call.DialInfo.DialedString;
                       
                        // The match is an exact string comparison, so "05321234567" does not match
                        // a stored "5321234567". A contact with a null Telefon throws here, and
                        // that exception is caught and logged.
                        var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(phoneNumber)).ToList();

                        if (matchingContacts.Any())
                        {
                            // When several contacts share a number, this uses the first match,
                            // whereas the loop in getPhoneBookInfo2Screen ends on the last one.
                            string phonebookContact = $"Rehber : {matchingContacts[0].Ad} {matchingContacts[0].Soyad} - {matchingContacts[0].Telefon}";
                            // AddOrUpdate on the same key replaces any label already attached to
                            // this call, so repeated events leave exactly one label.
                            call.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebookContact);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("rehberden kişi bilgisi çekerken hata oldu." + ex.Message);
            }
        }

        /// <summary>
        /// This maps the three line names to the MediaHandler call fields. The comparison is exact
        /// and case-sensitive, so "hat-1" falls to the default case.
        /// </summary>
        private IPhoneCall GetCallInfo(string line)
        {
            switch (line)
            {
                case "Hat-1":
                    return mediaHandler.call;
                case "Hat-2":
                    return mediaHandler.call2;
                case "Hat-3":
                    return mediaHandler.call3;
                default:
                    throw new ArgumentException("Invalid line value");
            }
        }

        /// <summary>
        /// Galtezo Write Contact Name information to UI when Calling
        /// </summary>
        public void getPhoneBookInfo2Screen(string line, bool IsIncoming)
        {
            // This repeats one pattern six times, once per line and direction. It picks the call
            // slot, matches its caller ID (incoming) or dialed string (outgoing) against
            // contactBookList and stores the label under "phonebooknameandsurname". An
            // unrecognized line does nothing, a null line throws, and errors are rethrown to
            // whoever raised PhonebookSend.
            try
            {
                if (line.Equals("Hat-1"))
                {
                    if (!IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call.DialInfo.DialedString)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        // Each pass overwrites the label, so with two contacts
                                        // sharing a number, "A B" first and "C D" second, the
                                        // stored text is "Rehber : C D - " followed by the number.
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        // The label is attached to the call object itself under a
                                        // fixed key, and AddOrUpdate replaces an earlier value on
                                        // the same call.
                                        mediaHandler.call.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }
                    else if (IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call.DialInfo.CallerID)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        mediaHandler.call.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (line.Equals("Hat-2"))
                {
                    if (!IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call2.DialInfo.DialedString)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        mediaHandler.call2.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }
                    else if (IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call2.DialInfo.CallerID)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        mediaHandler.call2.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (line.Equals("Hat-3"))
                {
                    if (!IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                // This branch is the same again, reading mediaHandler.call3 for
                                // "Hat-3". Any change to the matching rule has to be repeated in
                                // all six branches and in GetPhoneBookInfoToScreen.
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call3.DialInfo.DialedString)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        mediaHandler.call3.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }
                    else if (IsIncoming)
                    {
                        if (contactBookList != null)
                        {
                            if (contactBookList.Count > 0)
                            {
                                var matchingContacts = contactBookList.Where(contact => contact.Telefon.Equals(mediaHandler.call3.DialInfo.CallerID)).ToList();

                                if (matchingContacts.Any())
                                {
                                    string phonebooknamesurname = string.Empty;
                                    foreach (var matchingContact in matchingContacts)
                                    {
                                        phonebooknamesurname = "Rehber : " + matchingContact.Ad + " " + matchingContact.Soyad + " - " + matchingContact.Telefon;
                                    }

                                    if (!string.IsNullOrEmpty(phonebooknamesurname))
                                    {
                                        mediaHandler.call3.CustomProperties.AddOrUpdate("phonebooknameandsurname", phonebooknamesurname);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace intact, so the exception
                // surfaces in the event raiser unchanged.
                throw;
            }
        }

        #region Contact Manager için gerekli alanlar

        /// <summary>
        /// icon veri yolunun cekilmesi icon güncellemesi icin ihtiyac duyulacak
        /// </summary>
        string iconFilePath { get; set; }

        /// <summary>
        /// This single database wrapper serves every query and change in this view model. Because
        /// it is public and settable, replacing it changes where all later reloads read from.
        /// </summary>
        public ContactsToDatabase contactstodatabase { get; set; }
 
        public MigrateFiles migrateFiles;

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the handler to a local first means a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException. Every
            // caller here passes an explicit name, so the CallerMemberName default is not relied
            // on.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
