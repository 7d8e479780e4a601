#pragma warning disable 1591

namespace Galtezo.View {
    
    
    /// <summary>
    /// Settings
    /// </summary>
    public class SettingsView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 20 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.TextBox tbUserName;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.TextBox tbRegisterName;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.PasswordBox tbPassword;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.TextBox tbDomain;
        
        #line default
        #line hidden
        
        
        #line 45 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.ComboBox transporttype;
        
        #line default
        #line hidden
        
        
        #line 57 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.CheckBox kayit_onay;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.ComboBox cbSpeakerDevices;
        
        #line default
        #line hidden
        
        
        #line 67 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.ComboBox cbMicrophoneDevices;
        
        #line default
        #line hidden
        
        
        #line 76 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.ComboBox cbSpeakerDevices4Ring;
        
        #line default
        #line hidden
        
        
        #line 80 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.ComboBox ringtones;
        
        #line default
        #line hidden
        
        
        #line 84 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
        internal System.Windows.Controls.Button mediarefresh;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public Galtezo.ViewModel.SettingsViewModel settingsvmxaml
        {
            get
            {
                Galtezo.ViewModel.ViewModelLocator locator = new Galtezo.ViewModel.ViewModelLocator();
                return locator.SettingsViewModel;
            }
        }
        public SettingsView()
        {
            InitializeComponent();
            tbPassword.Password = settingsvmxaml.Password;
            tbPassword.PasswordChanged += (sender, e) => settingsvmxaml.Password = tbPassword.Password;
            if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Altavel")
            { 
                tbUserName.IsEnabled = false;
                tbDomain.IsEnabled = false;
                tbPassword.IsEnabled = false;
                tbRegisterName.IsEnabled = false;
                kayit_onay.IsEnabled = false;
            }
            else if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Renravel")
            {
                if (Properties.Settings.Default.SipSettings == "false")
                {
                    tbUserName.IsEnabled = false;
                    tbDomain.IsEnabled = false;
                    tbPassword.IsEnabled = false;
                    tbRegisterName.IsEnabled = false;
                    kayit_onay.IsEnabled = false;
                }
                else
                {
                    tbUserName.IsEnabled = true;
                    tbDomain.IsEnabled = true;
                    tbPassword.IsEnabled = true;
                    tbRegisterName.IsEnabled = true;
                    kayit_onay.IsEnabled = true;
                }
            }
            else if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "Galtezo")
            {
                if (Properties.Settings.Default.SipSettings == "false")
                {
                    tbUserName.IsEnabled = false;
                    tbDomain.IsEnabled = false;
                    tbPassword.IsEnabled = false;
                    tbRegisterName.IsEnabled = false;
                    kayit_onay.IsEnabled = false;
                }
                else
                {
                    tbUserName.IsEnabled = true;
                    tbDomain.IsEnabled = true;
                    tbPassword.IsEnabled = true;
                    tbRegisterName.IsEnabled = true;
                    kayit_onay.IsEnabled = true;
                }
            }
            else if (CryptoGraphy.Chipher.Decrypt(Properties.Settings.Default.PowerMode) == "ATB")
            {
                if (Properties.Settings.Default.SipSettings == "false")
                {
                    tbUserName.IsEnabled = false;
                    tbDomain.IsEnabled = false;
                    tbPassword.IsEnabled = false;
                    tbRegisterName.IsEnabled = false;
                    kayit_onay.IsEnabled = false;
                }
                else
                {
                    tbUserName.IsEnabled = true;
                    tbDomain.IsEnabled = true;
                    tbPassword.IsEnabled = true;
                    tbRegisterName.IsEnabled = true;
                    kayit_onay.IsEnabled = true;
                }
            }
        }
        private void OpenAdvancedSettings(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                bool window = MainWindow.IsWindowOpen<System.Windows.Window>("AdvancedSettingsWindow");
                if (!window)
                {
                    var sw = new AdvancedSettings();
                    sw.Left = System.Windows.Application.Current.MainWindow.Left - 300;
                    sw.Top = System.Windows.Application.Current.MainWindow.Top;
                    sw.Topmost = true;
                    sw.Show();

                    sw.WindowState = System.Windows.WindowState.Normal;
                    sw.Activate();
                }
            }
            catch
            {
                Logger.Log4Net.log4galtezo.Error("AdvancedSettingsWindow Panelini açarken hata ile karşılaşıldı ");
            }
        }

        private void cbMicrophoneDevices_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            settingsvmxaml.changeMediaElements();
        }
        private void cbSpeakerDevices_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            settingsvmxaml.changeMediaElements();
        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Galtezo;component/view/settings.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.tbUserName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.tbRegisterName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.tbPassword = ((System.Windows.Controls.PasswordBox)(target));
            return;
            case 4:
            this.tbDomain = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.transporttype = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 6:
            this.kayit_onay = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.cbSpeakerDevices = ((System.Windows.Controls.ComboBox)(target));
            
            #line 62 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
            this.cbSpeakerDevices.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cbSpeakerDevices_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 8:
            this.cbMicrophoneDevices = ((System.Windows.Controls.ComboBox)(target));
            
            #line 67 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
            this.cbMicrophoneDevices.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cbMicrophoneDevices_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 9:
            this.cbSpeakerDevices4Ring = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 10:
            this.ringtones = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 11:
            this.mediarefresh = ((System.Windows.Controls.Button)(target));
            return;
            case 12:
            
            #line 93 "..\..\..\..\..\Netsipp_Component_Library\View\settings_Window.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OpenAdvancedSettings);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
