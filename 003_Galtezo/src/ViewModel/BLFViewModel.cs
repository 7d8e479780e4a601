using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Win32;
using Galtezo.Commands;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.Properties.Languages;
using Ozeki.VoIP;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Messenger = GalaSoft.MvvmLight.Messaging.Messenger;
using Galtezo.Logger;
using static Galtezo.Logger.Log4Net;
using Newtonsoft.Json;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using System.Xml;
using Galtezo.Model.BLF;
using System.Reflection;
using Galtezo.Model.NotificationService;

namespace Galtezo.ViewModel
{
    public class BLFViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region BLF MainWindow Değerleri
        /// <summary>
        /// Shared media handler, taken from MediaHandler.Instance in the constructor.
        /// DialBLFExecute reads its two call fields, call and call2, to decide whether to hold an
        /// active call, refuse to dial, or start a new call.
        /// </summary>
        public MediaHandler mediaHandler;
        /// <summary>
        /// Builds a new ViewModelLocator on every read and returns its MainViewModel. Its
        /// RegisteredAccount4Screen is the own extension, which makeInitialBLF skips and
        /// CanSaveBLFOperationFromOtherPanel refuses as a slot number.
        /// </summary>
        public MainViewModel mainvmblf { get { return new ViewModelLocator().MainViewModel; } }
        /// <summary>
        /// Builds a new ViewModelLocator on every read and returns its SettingsViewModel.
        /// </summary>
        public SettingsViewModel settingsblf { get { return new ViewModelLocator().SettingsViewModel; } }
        /// <summary>
        /// Backing store for slot 1's display name. It is a public auto-property, so writing _BLF1
        /// directly changes the value without raising PropertyChanged, and the bound view does not
        /// refresh.
        /// </summary>
        public string _BLF1 { get; set; }
        /// <summary>
        /// Display name shown on slot 1, where an empty string marks the slot as free. The digit in
        /// the name is the slot index: other code reaches this property by reflection as "BLF" +
        /// index, so renaming it or its siblings breaks those lookups silently instead of failing
        /// to compile.
        /// </summary>
        public string BLF1
        {
            get
            {
                return _BLF1;
            }
            set
            {
                // Returns early when the value is unchanged, so bindings are not notified for
                // writes that change nothing. The string comparison is by value, so null and empty
                // count as different values and switching between them does notify.
                if (_BLF1 == value)
                {
                    return;
                }
                _BLF1 = value;
                OnPropertyChanged("BLF1");
            }
        }
        public string _BLF2 { get; set; }
        /// <summary>
        /// Slot 2 follows the same pattern as slot 1, as do all 34 slot name properties; only the
        /// index in the property name and in the notified name differs.
        /// </summary>
        public string BLF2
        {
            get
            {
                return _BLF2;
            }
            set
            {
                if (_BLF2 == value)
                {
                    return;
                }
                _BLF2 = value;
                OnPropertyChanged("BLF2");
            }
        }
        public string _BLF3 { get; set; }
        public string BLF3
        {
            get
            {
                return _BLF3;
            }
            set
            {
                if (_BLF3 == value)
                {
                    return;
                }
                _BLF3 = value;
                OnPropertyChanged("BLF3");
            }
        }
        public string _BLF4 { get; set; }
        public string BLF4
        {
            get
            {
                return _BLF4;
            }
            set
            {
                if (_BLF4 == value)
                {
                    return;
                }
                _BLF4 = value;
                OnPropertyChanged("BLF4");
            }
        }
        public string _BLF5 { get; set; }
        public string BLF5
        {
            get
            {
                return _BLF5;
            }
            set
            {
                if (_BLF5 == value)
                {
                    return;
                }
                _BLF5 = value;
                OnPropertyChanged("BLF5");
            }
        }
        public string _BLF6 { get; set; }
        public string BLF6
        {
            get
            {
                return _BLF6;
            }
            set
            {
                if (_BLF6 == value)
                {
                    return;
                }
                _BLF6 = value;
                OnPropertyChanged("BLF6");
            }
        }
        public string _BLF7 { get; set; }
        public string BLF7
        {
            get
            {
                return _BLF7;
            }
            set
            {
                if (_BLF7 == value)
                {
                    return;
                }
                _BLF7 = value;
                OnPropertyChanged("BLF7");
            }
        }
        public string _BLF8 { get; set; }
        public string BLF8
        {
            get
            {
                return _BLF8;
            }
            set
            {
                if (_BLF8 == value)
                {
                    return;
                }
                _BLF8 = value;
                OnPropertyChanged("BLF8");
            }
        }
        public string _BLF9 { get; set; }
        public string BLF9
        {
            get
            {
                return _BLF9;
            }
            set
            {
                if (_BLF9 == value)
                {
                    return;
                }
                _BLF9 = value;
                OnPropertyChanged("BLF9");
            }
        }
        public string _BLF10 { get; set; }
        public string BLF10
        {
            get
            {
                return _BLF10;
            }
            set
            {
                if (_BLF10 == value)
                {
                    return;
                }
                _BLF10 = value;
                OnPropertyChanged("BLF10");
            }
        }
        public string _BLF11 { get; set; }
        public string BLF11
        {
            get
            {
                return _BLF11;
            }
            set
            {
                if (_BLF11 == value)
                {
                    return;
                }
                _BLF11 = value;
                OnPropertyChanged("BLF11");
            }
        }
        public string _BLF12 { get; set; }
        public string BLF12
        {
            get
            {
                return _BLF12;
            }
            set
            {
                if (_BLF12 == value)
                {
                    return;
                }
                _BLF12 = value;
                OnPropertyChanged("BLF12");
            }
        }
        public string _BLF13 { get; set; }
        public string BLF13
        {
            get
            {
                return _BLF13;
            }
            set
            {
                if (_BLF13 == value)
                {
                    return;
                }
                _BLF13 = value;
                OnPropertyChanged("BLF13");
            }
        }
        public string _BLF14 { get; set; }
        public string BLF14
        {
            get
            {
                return _BLF14;
            }
            set
            {
                if (_BLF14 == value)
                {
                    return;
                }
                _BLF14 = value;
                OnPropertyChanged("BLF14");
            }
        }
        public string _BLF15 { get; set; }
        public string BLF15
        {
            get
            {
                return _BLF15;
            }
            set
            {
                if (_BLF15 == value)
                {
                    return;
                }
                _BLF15 = value;
                OnPropertyChanged("BLF15");
            }
        }
        public string _BLF16 { get; set; }
        public string BLF16
        {
            get
            {
                return _BLF16;
            }
            set
            {
                if (_BLF16 == value)
                {
                    return;
                }
                _BLF16 = value;
                OnPropertyChanged("BLF16");
            }
        }
        public string _BLF17 { get; set; }
        public string BLF17
        {
            get
            {
                return _BLF17;
            }
            set
            {
                if (_BLF17 == value)
                {
                    return;
                }
                _BLF17 = value;
                OnPropertyChanged("BLF17");
            }
        }
        public string _BLF18 { get; set; }
        public string BLF18
        {
            get
            {
                return _BLF18;
            }
            set
            {
                if (_BLF18 == value)
                {
                    return;
                }
                _BLF18 = value;
                OnPropertyChanged("BLF18");
            }
        }
        public string _BLF19 { get; set; }
        public string BLF19
        {
            get
            {
                return _BLF19;
            }
            set
            {
                if (_BLF19 == value)
                {
                    return;
                }
                _BLF19 = value;
                OnPropertyChanged("BLF19");
            }
        }
        public string _BLF20 { get; set; }
        public string BLF20
        {
            get
            {
                return _BLF20;
            }
            set
            {
                if (_BLF20 == value)
                {
                    return;
                }
                _BLF20 = value;
                OnPropertyChanged("BLF20");
            }
        }
        public string _BLF21 { get; set; }
        public string BLF21
        {
            get
            {
                return _BLF21;
            }
            set
            {
                if (_BLF21 == value)
                {
                    return;
                }
                _BLF21 = value;
                OnPropertyChanged("BLF21");
            }
        }
        public string _BLF22 { get; set; }
        public string BLF22
        {
            get
            {
                return _BLF22;
            }
            set
            {
                if (_BLF22 == value)
                {
                    return;
                }
                _BLF22 = value;
                OnPropertyChanged("BLF22");
            }
        }
        public string _BLF23 { get; set; }
        public string BLF23
        {
            get
            {
                return _BLF23;
            }
            set
            {
                if (_BLF23 == value)
                {
                    return;
                }
                _BLF23 = value;
                OnPropertyChanged("BLF23");
            }
        }
        public string _BLF24 { get; set; }
        public string BLF24
        {
            get
            {
                return _BLF24;
            }
            set
            {
                if (_BLF24 == value)
                {
                    return;
                }
                _BLF24 = value;
                OnPropertyChanged("BLF24");
            }
        }
        public string _BLF25 { get; set; }
        public string BLF25
        {
            get
            {
                return _BLF25;
            }
            set
            {
                if (_BLF25 == value)
                {
                    return;
                }
                _BLF25 = value;
                OnPropertyChanged("BLF25");
            }
        }
        public string _BLF26 { get; set; }
        public string BLF26
        {
            get
            {
                return _BLF26;
            }
            set
            {
                if (_BLF26 == value)
                {
                    return;
                }
                _BLF26 = value;
                OnPropertyChanged("BLF26");
            }
        }
        public string _BLF27 { get; set; }
        public string BLF27
        {
            get
            {
                return _BLF27;
            }
            set
            {
                if (_BLF27 == value)
                {
                    return;
                }
                _BLF27 = value;
                OnPropertyChanged("BLF27");
            }
        }
        public string _BLF28 { get; set; }
        public string BLF28
        {
            get
            {
                return _BLF28;
            }
            set
            {
                if (_BLF28 == value)
                {
                    return;
                }
                _BLF28 = value;
                OnPropertyChanged("BLF28");
            }
        }
        public string _BLF29 { get; set; }
        public string BLF29
        {
            get
            {
                return _BLF29;
            }
            set
            {
                if (_BLF29 == value)
                {
                    return;
                }
                _BLF29 = value;
                OnPropertyChanged("BLF29");
            }
        }
        public string _BLF30 { get; set; }
        public string BLF30
        {
            get
            {
                return _BLF30;
            }
            set
            {
                if (_BLF30 == value)
                {
                    return;
                }
                _BLF30 = value;
                OnPropertyChanged("BLF30");
            }
        }
        public string _BLF31 { get; set; }
        public string BLF31
        {
            get
            {
                return _BLF31;
            }
            set
            {
                if (_BLF31 == value)
                {
                    return;
                }
                _BLF31 = value;
                OnPropertyChanged("BLF31");
            }
        }
        public string _BLF32 { get; set; }
        public string BLF32
        {
            get
            {
                return _BLF32;
            }
            set
            {
                if (_BLF32 == value)
                {
                    return;
                }
                _BLF32 = value;
                OnPropertyChanged("BLF32");
            }
        }
        public string _BLF33 { get; set; }
        public string BLF33
        {
            get
            {
                return _BLF33;
            }
            set
            {
                if (_BLF33 == value)
                {
                    return;
                }
                _BLF33 = value;
                OnPropertyChanged("BLF33");
            }
        }
        public string _BLF34 { get; set; }
        /// <summary>
        /// Slot 34 is the highest index. The 34-entry limits in makeInitialBLF and the add path,
        /// the 1 to 34 loops and the 1 to 34 keys of textboxdetectormap all assume this is the last
        /// slot.
        /// </summary>
        public string BLF34
        {
            get
            {
                return _BLF34;
            }
            set
            {
                if (_BLF34 == value)
                {
                    return;
                }
                _BLF34 = value;
                OnPropertyChanged("BLF34");
            }
        }
        public string _BLF1ToolTip { get; set; }
        /// <summary>
        /// Tooltip for slot 1, which holds the number of the watched extension. The add path writes
        /// the number passed to it, and makeInitialBLF writes the part of the stored entry before
        /// '@'. Every free or reset slot has an empty tooltip.
        /// </summary>
        public string BLF1ToolTip
        {
            get
            {
                return _BLF1ToolTip;
            }
            set
            {
                if (_BLF1ToolTip == value)
                {
                    return;
                }
                _BLF1ToolTip = value;
                OnPropertyChanged("BLF1ToolTip");
            }
        }
        public string _BLF2ToolTip { get; set; }
        /// <summary>
        /// The remaining tooltip properties repeat the slot 1 pattern for slots 2 to 34. Reflection
        /// reaches them as "BLF" + index + "ToolTip".
        /// </summary>
        public string BLF2ToolTip
        {
            get
            {
                return _BLF2ToolTip;
            }
            set
            {
                if (_BLF2ToolTip == value)
                {
                    return;
                }
                _BLF2ToolTip = value;
                OnPropertyChanged("BLF2ToolTip");
            }
        }
        public string _BLF3ToolTip { get; set; }
        public string BLF3ToolTip
        {
            get
            {
                return _BLF3ToolTip;
            }
            set
            {
                if (_BLF3ToolTip == value)
                {
                    return;
                }
                _BLF3ToolTip = value;
                OnPropertyChanged("BLF3ToolTip");
            }
        }
        public string _BLF4ToolTip { get; set; }
        public string BLF4ToolTip
        {
            get
            {
                return _BLF4ToolTip;
            }
            set
            {
                if (_BLF4ToolTip == value)
                {
                    return;
                }
                _BLF4ToolTip = value;
                OnPropertyChanged("BLF4ToolTip");
            }
        }
        public string _BLF5ToolTip { get; set; }
        public string BLF5ToolTip
        {
            get
            {
                return _BLF5ToolTip;
            }
            set
            {
                if (_BLF5ToolTip == value)
                {
                    return;
                }
                _BLF5ToolTip = value;
                OnPropertyChanged("BLF5ToolTip");
            }
        }
        public string _BLF6ToolTip { get; set; }
        public string BLF6ToolTip
        {
            get
            {
                return _BLF6ToolTip;
            }
            set
            {
                if (_BLF6ToolTip == value)
                {
                    return;
                }
                _BLF6ToolTip = value;
                OnPropertyChanged("BLF6ToolTip");
            }
        }
        public string _BLF7ToolTip { get; set; }
        public string BLF7ToolTip
        {
            get
            {
                return _BLF7ToolTip;
            }
            set
            {
                if (_BLF7ToolTip == value)
                {
                    return;
                }
                _BLF7ToolTip = value;
                OnPropertyChanged("BLF7ToolTip");
            }
        }
        public string _BLF8ToolTip { get; set; }
        public string BLF8ToolTip
        {
            get
            {
                return _BLF8ToolTip;
            }
            set
            {
                if (_BLF8ToolTip == value)
                {
                    return;
                }
                _BLF8ToolTip = value;
                OnPropertyChanged("BLF8ToolTip");
            }
        }
        public string _BLF9ToolTip { get; set; }
        public string BLF9ToolTip
        {
            get
            {
                return _BLF9ToolTip;
            }
            set
            {
                if (_BLF9ToolTip == value)
                {
                    return;
                }
                _BLF9ToolTip = value;
                OnPropertyChanged("BLF9ToolTip");
            }
        }
        public string _BLF10ToolTip { get; set; }
        public string BLF10ToolTip
        {
            get
            {
                return _BLF10ToolTip;
            }
            set
            {
                if (_BLF10ToolTip == value)
                {
                    return;
                }
                _BLF10ToolTip = value;
                OnPropertyChanged("BLF10ToolTip");
            }
        }
        public string _BLF11ToolTip { get; set; }
        public string BLF11ToolTip
        {
            get
            {
                return _BLF11ToolTip;
            }
            set
            {
                if (_BLF11ToolTip == value)
                {
                    return;
                }
                _BLF11ToolTip = value;
                OnPropertyChanged("BLF11ToolTip");
            }
        }
        public string _BLF12ToolTip { get; set; }
        public string BLF12ToolTip
        {
            get
            {
                return _BLF12ToolTip;
            }
            set
            {
                if (_BLF12ToolTip == value)
                {
                    return;
                }
                _BLF12ToolTip = value;
                OnPropertyChanged("BLF12ToolTip");
            }
        }
        public string _BLF13ToolTip { get; set; }
        public string BLF13ToolTip
        {
            get
            {
                return _BLF13ToolTip;
            }
            set
            {
                if (_BLF13ToolTip == value)
                {
                    return;
                }
                _BLF13ToolTip = value;
                OnPropertyChanged("BLF13ToolTip");
            }
        }
        public string _BLF14ToolTip { get; set; }
        public string BLF14ToolTip
        {
            get
            {
                return _BLF14ToolTip;
            }
            set
            {
                if (_BLF14ToolTip == value)
                {
                    return;
                }
                _BLF14ToolTip = value;
                OnPropertyChanged("BLF14ToolTip");
            }
        }
        public string _BLF15ToolTip { get; set; }
        public string BLF15ToolTip
        {
            get
            {
                return _BLF15ToolTip;
            }
            set
            {
                if (_BLF15ToolTip == value)
                {
                    return;
                }
                _BLF15ToolTip = value;
                OnPropertyChanged("BLF15ToolTip");
            }
        }
        public string _BLF16ToolTip { get; set; }
        public string BLF16ToolTip
        {
            get
            {
                return _BLF16ToolTip;
            }
            set
            {
                if (_BLF16ToolTip == value)
                {
                    return;
                }
                _BLF16ToolTip = value;
                OnPropertyChanged("BLF16ToolTip");
            }
        }
        public string _BLF17ToolTip { get; set; }
        public string BLF17ToolTip
        {
            get
            {
                return _BLF17ToolTip;
            }
            set
            {
                if (_BLF17ToolTip == value)
                {
                    return;
                }
                _BLF17ToolTip = value;
                OnPropertyChanged("BLF17ToolTip");
            }
        }
        public string _BLF18ToolTip { get; set; }
        public string BLF18ToolTip
        {
            get
            {
                return _BLF18ToolTip;
            }
            set
            {
                if (_BLF18ToolTip == value)
                {
                    return;
                }
                _BLF18ToolTip = value;
                OnPropertyChanged("BLF18ToolTip");
            }
        }
        public string _BLF19ToolTip { get; set; }
        public string BLF19ToolTip
        {
            get
            {
                return _BLF19ToolTip;
            }
            set
            {
                if (_BLF19ToolTip == value)
                {
                    return;
                }
                _BLF19ToolTip = value;
                OnPropertyChanged("BLF19ToolTip");
            }
        }
        public string _BLF20ToolTip { get; set; }
        public string BLF20ToolTip
        {
            get
            {
                return _BLF20ToolTip;
            }
            set
            {
                if (_BLF20ToolTip == value)
                {
                    return;
                }
                _BLF20ToolTip = value;
                OnPropertyChanged("BLF20ToolTip");
            }
        }
        public string _BLF21ToolTip { get; set; }
        public string BLF21ToolTip
        {
            get
            {
                return _BLF21ToolTip;
            }
            set
            {
                if (_BLF21ToolTip == value)
                {
                    return;
                }
                _BLF21ToolTip = value;
                OnPropertyChanged("BLF21ToolTip");
            }
        }
        public string _BLF22ToolTip { get; set; }
        public string BLF22ToolTip
        {
            get
            {
                return _BLF22ToolTip;
            }
            set
            {
                if (_BLF22ToolTip == value)
                {
                    return;
                }
                _BLF22ToolTip = value;
                OnPropertyChanged("BLF22ToolTip");
            }
        }
        public string _BLF23ToolTip { get; set; }
        public string BLF23ToolTip
        {
            get
            {
                return _BLF23ToolTip;
            }
            set
            {
                if (_BLF23ToolTip == value)
                {
                    return;
                }
                _BLF23ToolTip = value;
                OnPropertyChanged("BLF23ToolTip");
            }
        }
        public string _BLF24ToolTip { get; set; }
        public string BLF24ToolTip
        {
            get
            {
                return _BLF24ToolTip;
            }
            set
            {
                if (_BLF24ToolTip == value)
                {
                    return;
                }
                _BLF24ToolTip = value;
                OnPropertyChanged("BLF24ToolTip");
            }
        }
        public string _BLF25ToolTip { get; set; }
        public string BLF25ToolTip
        {
            get
            {
                return _BLF25ToolTip;
            }
            set
            {
                if (_BLF25ToolTip == value)
                {
                    return;
                }
                _BLF25ToolTip = value;
                OnPropertyChanged("BLF25ToolTip");
            }
        }
        public string _BLF26ToolTip { get; set; }
        public string BLF26ToolTip
        {
            get
            {
                return _BLF26ToolTip;
            }
            set
            {
                if (_BLF26ToolTip == value)
                {
                    return;
                }
                _BLF26ToolTip = value;
                OnPropertyChanged("BLF26ToolTip");
            }
        }
        public string _BLF27ToolTip { get; set; }
        public string BLF27ToolTip
        {
            get
            {
                return _BLF27ToolTip;
            }
            set
            {
                if (_BLF27ToolTip == value)
                {
                    return;
                }
                _BLF27ToolTip = value;
                OnPropertyChanged("BLF27ToolTip");
            }
        }
        public string _BLF28ToolTip { get; set; }
        public string BLF28ToolTip
        {
            get
            {
                return _BLF28ToolTip;
            }
            set
            {
                if (_BLF28ToolTip == value)
                {
                    return;
                }
                _BLF28ToolTip = value;
                OnPropertyChanged("BLF28ToolTip");
            }
        }
        public string _BLF29ToolTip { get; set; }
        public string BLF29ToolTip
        {
            get
            {
                return _BLF29ToolTip;
            }
            set
            {
                if (_BLF29ToolTip == value)
                {
                    return;
                }
                _BLF29ToolTip = value;
                OnPropertyChanged("BLF29ToolTip");
            }
        }
        public string _BLF30ToolTip { get; set; }
        public string BLF30ToolTip
        {
            get
            {
                return _BLF30ToolTip;
            }
            set
            {
                if (_BLF30ToolTip == value)
                {
                    return;
                }
                _BLF30ToolTip = value;
                OnPropertyChanged("BLF30ToolTip");
            }
        }
        public string _BLF31ToolTip { get; set; }
        public string BLF31ToolTip
        {
            get
            {
                return _BLF31ToolTip;
            }
            set
            {
                if (_BLF31ToolTip == value)
                {
                    return;
                }
                _BLF31ToolTip = value;
                OnPropertyChanged("BLF31ToolTip");
            }
        }
        public string _BLF32ToolTip { get; set; }
        public string BLF32ToolTip
        {
            get
            {
                return _BLF32ToolTip;
            }
            set
            {
                if (_BLF32ToolTip == value)
                {
                    return;
                }
                _BLF32ToolTip = value;
                OnPropertyChanged("BLF32ToolTip");
            }
        }
        public string _BLF33ToolTip { get; set; }
        public string BLF33ToolTip
        {
            get
            {
                return _BLF33ToolTip;
            }
            set
            {
                if (_BLF33ToolTip == value)
                {
                    return;
                }
                _BLF33ToolTip = value;
                OnPropertyChanged("BLF33ToolTip");
            }
        }
        public string _BLF34ToolTip { get; set; }
        public string BLF34ToolTip
        {
            get
            {
                return _BLF34ToolTip;
            }
            set
            {
                if (_BLF34ToolTip == value)
                {
                    return;
                }
                _BLF34ToolTip = value;
                OnPropertyChanged("BLF34ToolTip");
            }
        }
        public string _BLF1ColorToolTip { get; set; }
        /// <summary>
        /// Status text for slot 1 that goes with its color: "Uygun" with green, "Mesgul" with red,
        /// "Caliyor" with yellow and "Aktif Degil" with purple, all set by the add path and the
        /// notification handlers. makeInitialBLF leaves it empty, so after a reload it stays empty
        /// until the first notification arrives.
        /// </summary>
        public string BLF1ColorToolTip
        {
            get
            {
                return _BLF1ColorToolTip;
            }
            set
            {
                if (_BLF1ColorToolTip == value)
                {
                    return;
                }
                _BLF1ColorToolTip = value;
                OnPropertyChanged("BLF1ColorToolTip");
            }
        }
        public string _BLF2ColorToolTip { get; set; }
        /// <summary>
        /// The status tooltips for slots 2 to 34 follow the same pattern and are reached by
        /// reflection as "BLF" + index + "ColorToolTip".
        /// </summary>
        public string BLF2ColorToolTip
        {
            get
            {
                return _BLF2ColorToolTip;
            }
            set
            {
                if (_BLF2ColorToolTip == value)
                {
                    return;
                }
                _BLF2ColorToolTip = value;
                OnPropertyChanged("BLF2ColorToolTip");
            }
        }
        public string _BLF3ColorToolTip { get; set; }
        public string BLF3ColorToolTip
        {
            get
            {
                return _BLF3ColorToolTip;
            }
            set
            {
                if (_BLF3ColorToolTip == value)
                {
                    return;
                }
                _BLF3ColorToolTip = value;
                OnPropertyChanged("BLF3ColorToolTip");
            }
        }
        public string _BLF4ColorToolTip { get; set; }
        public string BLF4ColorToolTip
        {
            get
            {
                return _BLF4ColorToolTip;
            }
            set
            {
                if (_BLF4ColorToolTip == value)
                {
                    return;
                }
                _BLF4ColorToolTip = value;
                OnPropertyChanged("BLF4ColorToolTip");
            }
        }
        public string _BLF5ColorToolTip { get; set; }
        public string BLF5ColorToolTip
        {
            get
            {
                return _BLF5ColorToolTip;
            }
            set
            {
                if (_BLF5ColorToolTip == value)
                {
                    return;
                }
                _BLF5ColorToolTip = value;
                OnPropertyChanged("BLF5ColorToolTip");
            }
        }
        public string _BLF6ColorToolTip { get; set; }
        public string BLF6ColorToolTip
        {
            get
            {
                return _BLF6ColorToolTip;
            }
            set
            {
                if (_BLF6ColorToolTip == value)
                {
                    return;
                }
                _BLF6ColorToolTip = value;
                OnPropertyChanged("BLF6ColorToolTip");
            }
        }
        public string _BLF7ColorToolTip { get; set; }
        public string BLF7ColorToolTip
        {
            get
            {
                return _BLF7ColorToolTip;
            }
            set
            {
                if (_BLF7ColorToolTip == value)
                {
                    return;
                }
                _BLF7ColorToolTip = value;
                OnPropertyChanged("BLF7ColorToolTip");
            }
        }
        public string _BLF8ColorToolTip { get; set; }
        public string BLF8ColorToolTip
        {
            get
            {
                return _BLF8ColorToolTip;
            }
            set
            {
                if (_BLF8ColorToolTip == value)
                {
                    return;
                }
                _BLF8ColorToolTip = value;
                OnPropertyChanged("BLF8ColorToolTip");
            }
        }
        public string _BLF9ColorToolTip { get; set; }
        public string BLF9ColorToolTip
        {
            get
            {
                return _BLF9ColorToolTip;
            }
            set
            {
                if (_BLF9ColorToolTip == value)
                {
                    return;
                }
                _BLF9ColorToolTip = value;
                OnPropertyChanged("BLF9ColorToolTip");
            }
        }
        public string _BLF10ColorToolTip { get; set; }
        public string BLF10ColorToolTip
        {
            get
            {
                return _BLF10ColorToolTip;
            }
            set
            {
                if (_BLF10ColorToolTip == value)
                {
                    return;
                }
                _BLF10ColorToolTip = value;
                OnPropertyChanged("BLF10ColorToolTip");
            }
        }
        public string _BLF11ColorToolTip { get; set; }
        public string BLF11ColorToolTip
        {
            get
            {
                return _BLF11ColorToolTip;
            }
            set
            {
                if (_BLF11ColorToolTip == value)
                {
                    return;
                }
                _BLF11ColorToolTip = value;
                OnPropertyChanged("BLF11ColorToolTip");
            }
        }
        public string _BLF12ColorToolTip { get; set; }
        public string BLF12ColorToolTip
        {
            get
            {
                return _BLF12ColorToolTip;
            }
            set
            {
                if (_BLF12ColorToolTip == value)
                {
                    return;
                }
                _BLF12ColorToolTip = value;
                OnPropertyChanged("BLF12ColorToolTip");
            }
        }
        public string _BLF13ColorToolTip { get; set; }
        public string BLF13ColorToolTip
        {
            get
            {
                return _BLF13ColorToolTip;
            }
            set
            {
                if (_BLF13ColorToolTip == value)
                {
                    return;
                }
                _BLF13ColorToolTip = value;
                OnPropertyChanged("BLF13ColorToolTip");
            }
        }
        public string _BLF14ColorToolTip { get; set; }
        public string BLF14ColorToolTip
        {
            get
            {
                return _BLF14ColorToolTip;
            }
            set
            {
                if (_BLF14ColorToolTip == value)
                {
                    return;
                }
                _BLF14ColorToolTip = value;
                OnPropertyChanged("BLF14ColorToolTip");
            }
        }
        public string _BLF15ColorToolTip { get; set; }
        public string BLF15ColorToolTip
        {
            get
            {
                return _BLF15ColorToolTip;
            }
            set
            {
                if (_BLF15ColorToolTip == value)
                {
                    return;
                }
                _BLF15ColorToolTip = value;
                OnPropertyChanged("BLF15ColorToolTip");
            }
        }
        public string _BLF16ColorToolTip { get; set; }
        public string BLF16ColorToolTip
        {
            get
            {
                return _BLF16ColorToolTip;
            }
            set
            {
                if (_BLF16ColorToolTip == value)
                {
                    return;
                }
                _BLF16ColorToolTip = value;
                OnPropertyChanged("BLF16ColorToolTip");
            }
        }
        public string _BLF17ColorToolTip { get; set; }
        public string BLF17ColorToolTip
        {
            get
            {
                return _BLF17ColorToolTip;
            }
            set
            {
                if (_BLF17ColorToolTip == value)
                {
                    return;
                }
                _BLF17ColorToolTip = value;
                OnPropertyChanged("BLF17ColorToolTip");
            }
        }
        public string _BLF18ColorToolTip { get; set; }
        public string BLF18ColorToolTip
        {
            get
            {
                return _BLF18ColorToolTip;
            }
            set
            {
                if (_BLF18ColorToolTip == value)
                {
                    return;
                }
                _BLF18ColorToolTip = value;
                OnPropertyChanged("BLF18ColorToolTip");
            }
        }
        public string _BLF19ColorToolTip { get; set; }
        public string BLF19ColorToolTip
        {
            get
            {
                return _BLF19ColorToolTip;
            }
            set
            {
                if (_BLF19ColorToolTip == value)
                {
                    return;
                }
                _BLF19ColorToolTip = value;
                OnPropertyChanged("BLF19ColorToolTip");
            }
        }
        public string _BLF20ColorToolTip { get; set; }
        public string BLF20ColorToolTip
        {
            get
            {
                return _BLF20ColorToolTip;
            }
            set
            {
                if (_BLF20ColorToolTip == value)
                {
                    return;
                }
                _BLF20ColorToolTip = value;
                OnPropertyChanged("BLF20ColorToolTip");
            }
        }
        public string _BLF21ColorToolTip { get; set; }
        public string BLF21ColorToolTip
        {
            get
            {
                return _BLF21ColorToolTip;
            }
            set
            {
                if (_BLF21ColorToolTip == value)
                {
                    return;
                }
                _BLF21ColorToolTip = value;
                OnPropertyChanged("BLF21ColorToolTip");
            }
        }
        public string _BLF22ColorToolTip { get; set; }
        public string BLF22ColorToolTip
        {
            get
            {
                return _BLF22ColorToolTip;
            }
            set
            {
                if (_BLF22ColorToolTip == value)
                {
                    return;
                }
                _BLF22ColorToolTip = value;
                OnPropertyChanged("BLF22ColorToolTip");
            }
        }
        public string _BLF23ColorToolTip { get; set; }
        public string BLF23ColorToolTip
        {
            get
            {
                return _BLF23ColorToolTip;
            }
            set
            {
                if (_BLF23ColorToolTip == value)
                {
                    return;
                }
                _BLF23ColorToolTip = value;
                OnPropertyChanged("BLF23ColorToolTip");
            }
        }
        public string _BLF24ColorToolTip { get; set; }
        public string BLF24ColorToolTip
        {
            get
            {
                return _BLF24ColorToolTip;
            }
            set
            {
                if (_BLF24ColorToolTip == value)
                {
                    return;
                }
                _BLF24ColorToolTip = value;
                OnPropertyChanged("BLF24ColorToolTip");
            }
        }
        public string _BLF25ColorToolTip { get; set; }
        public string BLF25ColorToolTip
        {
            get
            {
                return _BLF25ColorToolTip;
            }
            set
            {
                if (_BLF25ColorToolTip == value)
                {
                    return;
                }
                _BLF25ColorToolTip = value;
                OnPropertyChanged("BLF25ColorToolTip");
            }
        }
        public string _BLF26ColorToolTip { get; set; }
        public string BLF26ColorToolTip
        {
            get
            {
                return _BLF26ColorToolTip;
            }
            set
            {
                if (_BLF26ColorToolTip == value)
                {
                    return;
                }
                _BLF26ColorToolTip = value;
                OnPropertyChanged("BLF26ColorToolTip");
            }
        }
        public string _BLF27ColorToolTip { get; set; }
        public string BLF27ColorToolTip
        {
            get
            {
                return _BLF27ColorToolTip;
            }
            set
            {
                if (_BLF27ColorToolTip == value)
                {
                    return;
                }
                _BLF27ColorToolTip = value;
                OnPropertyChanged("BLF27ColorToolTip");
            }
        }
        public string _BLF28ColorToolTip { get; set; }
        public string BLF28ColorToolTip
        {
            get
            {
                return _BLF28ColorToolTip;
            }
            set
            {
                if (_BLF28ColorToolTip == value)
                {
                    return;
                }
                _BLF28ColorToolTip = value;
                OnPropertyChanged("BLF28ColorToolTip");
            }
        }
        public string _BLF29ColorToolTip { get; set; }
        public string BLF29ColorToolTip
        {
            get
            {
                return _BLF29ColorToolTip;
            }
            set
            {
                if (_BLF29ColorToolTip == value)
                {
                    return;
                }
                _BLF29ColorToolTip = value;
                OnPropertyChanged("BLF29ColorToolTip");
            }
        }
        public string _BLF30ColorToolTip { get; set; }
        public string BLF30ColorToolTip
        {
            get
            {
                return _BLF30ColorToolTip;
            }
            set
            {
                if (_BLF30ColorToolTip == value)
                {
                    return;
                }
                _BLF30ColorToolTip = value;
                OnPropertyChanged("BLF30ColorToolTip");
            }
        }
        public string _BLF31ColorToolTip { get; set; }
        public string BLF31ColorToolTip
        {
            get
            {
                return _BLF31ColorToolTip;
            }
            set
            {
                if (_BLF31ColorToolTip == value)
                {
                    return;
                }
                _BLF31ColorToolTip = value;
                OnPropertyChanged("BLF31ColorToolTip");
            }
        }
        public string _BLF32ColorToolTip { get; set; }
        public string BLF32ColorToolTip
        {
            get
            {
                return _BLF32ColorToolTip;
            }
            set
            {
                if (_BLF32ColorToolTip == value)
                {
                    return;
                }
                _BLF32ColorToolTip = value;
                OnPropertyChanged("BLF32ColorToolTip");
            }
        }
        public string _BLF33ColorToolTip { get; set; }
        public string BLF33ColorToolTip
        {
            get
            {
                return _BLF33ColorToolTip;
            }
            set
            {
                if (_BLF33ColorToolTip == value)
                {
                    return;
                }
                _BLF33ColorToolTip = value;
                OnPropertyChanged("BLF33ColorToolTip");
            }
        }
        public string _BLF34ColorToolTip { get; set; }
        public string BLF34ColorToolTip
        {
            get
            {
                return _BLF34ColorToolTip;
            }
            set
            {
                if (_BLF34ColorToolTip == value)
                {
                    return;
                }
                _BLF34ColorToolTip = value;
                OnPropertyChanged("BLF34ColorToolTip");
            }
        }
        public string _BLF1Header { get; set; }
        /// <summary>
        /// Button header for slot 1: "Ekle" while the slot is free and "Düzenle" once it holds an
        /// entry. Only the constructor, the reset methods, makeInitialBLF and the add and remove
        /// paths write it.
        /// </summary>
        public string BLF1Header
        {
            get
            {
                return _BLF1Header;
            }
            set
            {
                if (_BLF1Header == value)
                {
                    return;
                }
                _BLF1Header = value;
                OnPropertyChanged("BLF1Header");
            }
        }
        public string _BLF2Header { get; set; }
        /// <summary>
        /// Headers for slots 2 to 34 follow the slot 1 pattern and are reached by reflection as
        /// "BLF" + index + "Header".
        /// </summary>
        public string BLF2Header
        {
            get
            {
                return _BLF2Header;
            }
            set
            {
                if (_BLF2Header == value)
                {
                    return;
                }
                _BLF2Header = value;
                OnPropertyChanged("BLF2Header");
            }
        }
        public string _BLF3Header { get; set; }
        public string BLF3Header
        {
            get
            {
                return _BLF3Header;
            }
            set
            {
                if (_BLF3Header == value)
                {
                    return;
                }
                _BLF3Header = value;
                OnPropertyChanged("BLF3Header");
            }
        }
        public string _BLF4Header { get; set; }
        public string BLF4Header
        {
            get
            {
                return _BLF4Header;
            }
            set
            {
                if (_BLF4Header == value)
                {
                    return;
                }
                _BLF4Header = value;
                OnPropertyChanged("BLF4Header");
            }
        }
        public string _BLF5Header { get; set; }
        public string BLF5Header
        {
            get
            {
                return _BLF5Header;
            }
            set
            {
                if (_BLF5Header == value)
                {
                    return;
                }
                _BLF5Header = value;
                OnPropertyChanged("BLF5Header");
            }
        }
        public string _BLF6Header { get; set; }
        public string BLF6Header
        {
            get
            {
                return _BLF6Header;
            }
            set
            {
                if (_BLF6Header == value)
                {
                    return;
                }
                _BLF6Header = value;
                OnPropertyChanged("BLF6Header");
            }
        }
        public string _BLF7Header { get; set; }
        public string BLF7Header
        {
            get
            {
                return _BLF7Header;
            }
            set
            {
                if (_BLF7Header == value)
                {
                    return;
                }
                _BLF7Header = value;
                OnPropertyChanged("BLF7Header");
            }
        }
        public string _BLF8Header { get; set; }
        public string BLF8Header
        {
            get
            {
                return _BLF8Header;
            }
            set
            {
                if (_BLF8Header == value)
                {
                    return;
                }
                _BLF8Header = value;
                OnPropertyChanged("BLF8Header");
            }
        }
        public string _BLF9Header { get; set; }
        public string BLF9Header
        {
            get
            {
                return _BLF9Header;
            }
            set
            {
                if (_BLF9Header == value)
                {
                    return;
                }
                _BLF9Header = value;
                OnPropertyChanged("BLF9Header");
            }
        }
        public string _BLF10Header { get; set; }
        public string BLF10Header
        {
            get
            {
                return _BLF10Header;
            }
            set
            {
                if (_BLF10Header == value)
                {
                    return;
                }
                _BLF10Header = value;
                OnPropertyChanged("BLF10Header");
            }
        }
        public string _BLF11Header { get; set; }
        public string BLF11Header
        {
            get
            {
                return _BLF11Header;
            }
            set
            {
                if (_BLF11Header == value)
                {
                    return;
                }
                _BLF11Header = value;
                OnPropertyChanged("BLF11Header");
            }
        }
        public string _BLF12Header { get; set; }
        public string BLF12Header
        {
            get
            {
                return _BLF12Header;
            }
            set
            {
                if (_BLF12Header == value)
                {
                    return;
                }
                _BLF12Header = value;
                OnPropertyChanged("BLF12Header");
            }
        }
        public string _BLF13Header { get; set; }
        public string BLF13Header
        {
            get
            {
                return _BLF13Header;
            }
            set
            {
                if (_BLF13Header == value)
                {
                    return;
                }
                _BLF13Header = value;
                OnPropertyChanged("BLF13Header");
            }
        }
        public string _BLF14Header { get; set; }
        public string BLF14Header
        {
            get
            {
                return _BLF14Header;
            }
            set
            {
                if (_BLF14Header == value)
                {
                    return;
                }
                _BLF14Header = value;
                OnPropertyChanged("BLF14Header");
            }
        }
        public string _BLF15Header { get; set; }
        public string BLF15Header
        {
            get
            {
                return _BLF15Header;
            }
            set
            {
                if (_BLF15Header == value)
                {
                    return;
                }
                _BLF15Header = value;
                OnPropertyChanged("BLF15Header");
            }
        }
        public string _BLF16Header { get; set; }
        public string BLF16Header
        {
            get
            {
                return _BLF16Header;
            }
            set
            {
                if (_BLF16Header == value)
                {
                    return;
                }
                _BLF16Header = value;
                OnPropertyChanged("BLF16Header");
            }
        }
        public string _BLF17Header { get; set; }
        public string BLF17Header
        {
            get
            {
                return _BLF17Header;
            }
            set
            {
                if (_BLF17Header == value)
                {
                    return;
                }
                _BLF17Header = value;
                OnPropertyChanged("BLF17Header");
            }
        }
        public string _BLF18Header { get; set; }
        public string BLF18Header
        {
            get
            {
                return _BLF18Header;
            }
            set
            {
                if (_BLF18Header == value)
                {
                    return;
                }
                _BLF18Header = value;
                OnPropertyChanged("BLF18Header");
            }
        }
        public string _BLF19Header { get; set; }
        public string BLF19Header
        {
            get
            {
                return _BLF19Header;
            }
            set
            {
                if (_BLF19Header == value)
                {
                    return;
                }
                _BLF19Header = value;
                OnPropertyChanged("BLF19Header");
            }
        }
        public string _BLF20Header { get; set; }
        public string BLF20Header
        {
            get
            {
                return _BLF20Header;
            }
            set
            {
                if (_BLF20Header == value)
                {
                    return;
                }
                _BLF20Header = value;
                OnPropertyChanged("BLF20Header");
            }
        }
        public string _BLF21Header { get; set; }
        public string BLF21Header
        {
            get
            {
                return _BLF21Header;
            }
            set
            {
                if (_BLF21Header == value)
                {
                    return;
                }
                _BLF21Header = value;
                OnPropertyChanged("BLF21Header");
            }
        }
        public string _BLF22Header { get; set; }
        public string BLF22Header
        {
            get
            {
                return _BLF22Header;
            }
            set
            {
                if (_BLF22Header == value)
                {
                    return;
                }
                _BLF22Header = value;
                OnPropertyChanged("BLF22Header");
            }
        }
        public string _BLF23Header { get; set; }
        public string BLF23Header
        {
            get
            {
                return _BLF23Header;
            }
            set
            {
                if (_BLF23Header == value)
                {
                    return;
                }
                _BLF23Header = value;
                OnPropertyChanged("BLF23Header");
            }
        }
        public string _BLF24Header { get; set; }
        public string BLF24Header
        {
            get
            {
                return _BLF24Header;
            }
            set
            {
                if (_BLF24Header == value)
                {
                    return;
                }
                _BLF24Header = value;
                OnPropertyChanged("BLF24Header");
            }
        }
        public string _BLF25Header { get; set; }
        public string BLF25Header
        {
            get
            {
                return _BLF25Header;
            }
            set
            {
                if (_BLF25Header == value)
                {
                    return;
                }
                _BLF25Header = value;
                OnPropertyChanged("BLF25Header");
            }
        }
        public string _BLF26Header { get; set; }
        public string BLF26Header
        {
            get
            {
                return _BLF26Header;
            }
            set
            {
                if (_BLF26Header == value)
                {
                    return;
                }
                _BLF26Header = value;
                OnPropertyChanged("BLF26Header");
            }
        }
        public string _BLF27Header { get; set; }
        public string BLF27Header
        {
            get
            {
                return _BLF27Header;
            }
            set
            {
                if (_BLF27Header == value)
                {
                    return;
                }
                _BLF27Header = value;
                OnPropertyChanged("BLF27Header");
            }
        }
        public string _BLF28Header { get; set; }
        public string BLF28Header
        {
            get
            {
                return _BLF28Header;
            }
            set
            {
                if (_BLF28Header == value)
                {
                    return;
                }
                _BLF28Header = value;
                OnPropertyChanged("BLF28Header");
            }
        }
        public string _BLF29Header { get; set; }
        public string BLF29Header
        {
            get
            {
                return _BLF29Header;
            }
            set
            {
                if (_BLF29Header == value)
                {
                    return;
                }
                _BLF29Header = value;
                OnPropertyChanged("BLF29Header");
            }
        }
        public string _BLF30Header { get; set; }
        public string BLF30Header
        {
            get
            {
                return _BLF30Header;
            }
            set
            {
                if (_BLF30Header == value)
                {
                    return;
                }
                _BLF30Header = value;
                OnPropertyChanged("BLF30Header");
            }
        }
        public string _BLF31Header { get; set; }
        public string BLF31Header
        {
            get
            {
                return _BLF31Header;
            }
            set
            {
                if (_BLF31Header == value)
                {
                    return;
                }
                _BLF31Header = value;
                OnPropertyChanged("BLF31Header");
            }
        }
        public string _BLF32Header { get; set; }
        public string BLF32Header
        {
            get
            {
                return _BLF32Header;
            }
            set
            {
                if (_BLF32Header == value)
                {
                    return;
                }
                _BLF32Header = value;
                OnPropertyChanged("BLF32Header");
            }
        }
        public string _BLF33Header { get; set; }
        public string BLF33Header
        {
            get
            {
                return _BLF33Header;
            }
            set
            {
                if (_BLF33Header == value)
                {
                    return;
                }
                _BLF33Header = value;
                OnPropertyChanged("BLF33Header");
            }
        }
        public string _BLF34Header { get; set; }
        public string BLF34Header
        {
            get
            {
                return _BLF34Header;
            }
            set
            {
                if (_BLF34Header == value)
                {
                    return;
                }
                _BLF34Header = value;
                OnPropertyChanged("BLF34Header");
            }
        }
        public string _BLF1Color { get; set; }
        /// <summary>
        /// Color name bound for slot 1. "gray" means free. "green" is set on add or load, on an
        /// online presence notice and on a terminated dialog. "red" is set on a confirmed dialog,
        /// "yellow" on an early dialog and "purple" when presence reports "Not online".
        /// OnMessageSummaryReceived reads it back by reflection to skip writes that would not
        /// change it.
        /// </summary>
        public string BLF1Color
        {
            get
            {
                return _BLF1Color;
            }
            set
            {
                if (_BLF1Color == value)
                {
                    return;
                }
                _BLF1Color = value;
                OnPropertyChanged("BLF1Color");
            }
        }
        public string _BLF2Color { get; set; }
        /// <summary>
        /// Colors for slots 2 to 34 follow the slot 1 pattern and are reached by reflection as
        /// "BLF" + index + "Color".
        /// </summary>
        public string BLF2Color
        {
            get
            {
                return _BLF2Color;
            }
            set
            {
                if (_BLF2Color == value)
                {
                    return;
                }
                _BLF2Color = value;
                OnPropertyChanged("BLF2Color");
            }
        }
        public string _BLF3Color { get; set; }
        public string BLF3Color
        {
            get
            {
                return _BLF3Color;
            }
            set
            {
                if (_BLF3Color == value)
                {
                    return;
                }
                _BLF3Color = value;
                OnPropertyChanged("BLF3Color");
            }
        }
        public string _BLF4Color { get; set; }
        public string BLF4Color
        {
            get
            {
                return _BLF4Color;
            }
            set
            {
                if (_BLF4Color == value)
                {
                    return;
                }
                _BLF4Color = value;
                OnPropertyChanged("BLF4Color");
            }
        }
        public string _BLF5Color { get; set; }
        public string BLF5Color
        {
            get
            {
                return _BLF5Color;
            }
            set
            {
                if (_BLF5Color == value)
                {
                    return;
                }
                _BLF5Color = value;
                OnPropertyChanged("BLF5Color");
            }
        }
        public string _BLF6Color { get; set; }
        public string BLF6Color
        {
            get
            {
                return _BLF6Color;
            }
            set
            {
                if (_BLF6Color == value)
                {
                    return;
                }
                _BLF6Color = value;
                OnPropertyChanged("BLF6Color");
            }
        }
        public string _BLF7Color { get; set; }
        public string BLF7Color
        {
            get
            {
                return _BLF7Color;
            }
            set
            {
                if (_BLF7Color == value)
                {
                    return;
                }
                _BLF7Color = value;
                OnPropertyChanged("BLF7Color");
            }
        }
        public string _BLF8Color { get; set; }
        public string BLF8Color
        {
            get
            {
                return _BLF8Color;
            }
            set
            {
                if (_BLF8Color == value)
                {
                    return;
                }
                _BLF8Color = value;
                OnPropertyChanged("BLF8Color");
            }
        }
        public string _BLF9Color { get; set; }
        public string BLF9Color
        {
            get
            {
                return _BLF9Color;
            }
            set
            {
                if (_BLF9Color == value)
                {
                    return;
                }
                _BLF9Color = value;
                OnPropertyChanged("BLF9Color");
            }
        }
        public string _BLF10Color { get; set; }
        public string BLF10Color
        {
            get
            {
                return _BLF10Color;
            }
            set
            {
                if (_BLF10Color == value)
                {
                    return;
                }
                _BLF10Color = value;
                OnPropertyChanged("BLF10Color");
            }
        }
        public string _BLF11Color { get; set; }
        public string BLF11Color
        {
            get
            {
                return _BLF11Color;
            }
            set
            {
                if (_BLF11Color == value)
                {
                    return;
                }
                _BLF11Color = value;
                OnPropertyChanged("BLF11Color");
            }
        }
        public string _BLF12Color { get; set; }
        public string BLF12Color
        {
            get
            {
                return _BLF12Color;
            }
            set
            {
                if (_BLF12Color == value)
                {
                    return;
                }
                _BLF12Color = value;
                OnPropertyChanged("BLF12Color");
            }
        }
        public string _BLF13Color { get; set; }
        public string BLF13Color
        {
            get
            {
                return _BLF13Color;
            }
            set
            {
                if (_BLF13Color == value)
                {
                    return;
                }
                _BLF13Color = value;
                OnPropertyChanged("BLF13Color");
            }
        }
        public string _BLF14Color { get; set; }
        public string BLF14Color
        {
            get
            {
                return _BLF14Color;
            }
            set
            {
                if (_BLF14Color == value)
                {
                    return;
                }
                _BLF14Color = value;
                OnPropertyChanged("BLF14Color");
            }
        }
        public string _BLF15Color { get; set; }
        public string BLF15Color
        {
            get
            {
                return _BLF15Color;
            }
            set
            {
                if (_BLF15Color == value)
                {
                    return;
                }
                _BLF15Color = value;
                OnPropertyChanged("BLF15Color");
            }
        }
        public string _BLF16Color { get; set; }
        public string BLF16Color
        {
            get
            {
                return _BLF16Color;
            }
            set
            {
                if (_BLF16Color == value)
                {
                    return;
                }
                _BLF16Color = value;
                OnPropertyChanged("BLF16Color");
            }
        }
        public string _BLF17Color { get; set; }
        public string BLF17Color
        {
            get
            {
                return _BLF17Color;
            }
            set
            {
                if (_BLF17Color == value)
                {
                    return;
                }
                _BLF17Color = value;
                OnPropertyChanged("BLF17Color");
            }
        }
        public string _BLF18Color { get; set; }
        public string BLF18Color
        {
            get
            {
                return _BLF18Color;
            }
            set
            {
                if (_BLF18Color == value)
                {
                    return;
                }
                _BLF18Color = value;
                OnPropertyChanged("BLF18Color");
            }
        }
        public string _BLF19Color { get; set; }
        public string BLF19Color
        {
            get
            {
                return _BLF19Color;
            }
            set
            {
                if (_BLF19Color == value)
                {
                    return;
                }
                _BLF19Color = value;
                OnPropertyChanged("BLF19Color");
            }
        }
        public string _BLF20Color { get; set; }
        public string BLF20Color
        {
            get
            {
                return _BLF20Color;
            }
            set
            {
                if (_BLF20Color == value)
                {
                    return;
                }
                _BLF20Color = value;
                OnPropertyChanged("BLF20Color");
            }
        }
        public string _BLF21Color { get; set; }
        public string BLF21Color
        {
            get
            {
                return _BLF21Color;
            }
            set
            {
                if (_BLF21Color == value)
                {
                    return;
                }
                _BLF21Color = value;
                OnPropertyChanged("BLF21Color");
            }
        }
        public string _BLF22Color { get; set; }
        public string BLF22Color
        {
            get
            {
                return _BLF22Color;
            }
            set
            {
                if (_BLF22Color == value)
                {
                    return;
                }
                _BLF22Color = value;
                OnPropertyChanged("BLF22Color");
            }
        }
        public string _BLF23Color { get; set; }
        public string BLF23Color
        {
            get
            {
                return _BLF23Color;
            }
            set
            {
                if (_BLF23Color == value)
                {
                    return;
                }
                _BLF23Color = value;
                OnPropertyChanged("BLF23Color");
            }
        }
        public string _BLF24Color { get; set; }
        public string BLF24Color
        {
            get
            {
                return _BLF24Color;
            }
            set
            {
                if (_BLF24Color == value)
                {
                    return;
                }
                _BLF24Color = value;
                OnPropertyChanged("BLF24Color");
            }
        }
        public string _BLF25Color { get; set; }
        public string BLF25Color
        {
            get
            {
                return _BLF25Color;
            }
            set
            {
                if (_BLF25Color == value)
                {
                    return;
                }
                _BLF25Color = value;
                OnPropertyChanged("BLF25Color");
            }
        }
        public string _BLF26Color { get; set; }
        public string BLF26Color
        {
            get
            {
                return _BLF26Color;
            }
            set
            {
                if (_BLF26Color == value)
                {
                    return;
                }
                _BLF26Color = value;
                OnPropertyChanged("BLF26Color");
            }
        }
        public string _BLF27Color { get; set; }
        public string BLF27Color
        {
            get
            {
                return _BLF27Color;
            }
            set
            {
                if (_BLF27Color == value)
                {
                    return;
                }
                _BLF27Color = value;
                OnPropertyChanged("BLF27Color");
            }
        }
        public string _BLF28Color { get; set; }
        public string BLF28Color
        {
            get
            {
                return _BLF28Color;
            }
            set
            {
                if (_BLF28Color == value)
                {
                    return;
                }
                _BLF28Color = value;
                OnPropertyChanged("BLF28Color");
            }
        }
        public string _BLF29Color { get; set; }
        public string BLF29Color
        {
            get
            {
                return _BLF29Color;
            }
            set
            {
                if (_BLF29Color == value)
                {
                    return;
                }
                _BLF29Color = value;
                OnPropertyChanged("BLF29Color");
            }
        }
        public string _BLF30Color { get; set; }
        public string BLF30Color
        {
            get
            {
                return _BLF30Color;
            }
            set
            {
                if (_BLF30Color == value)
                {
                    return;
                }
                _BLF30Color = value;
                OnPropertyChanged("BLF30Color");
            }
        }
        public string _BLF31Color { get; set; }
        public string BLF31Color
        {
            get
            {
                return _BLF31Color;
            }
            set
            {
                if (_BLF31Color == value)
                {
                    return;
                }
                _BLF31Color = value;
                OnPropertyChanged("BLF31Color");
            }
        }
        public string _BLF32Color { get; set; }
        public string BLF32Color
        {
            get
            {
                return _BLF32Color;
            }
            set
            {
                if (_BLF32Color == value)
                {
                    return;
                }
                _BLF32Color = value;
                OnPropertyChanged("BLF32Color");
            }
        }
        public string _BLF33Color { get; set; }
        public string BLF33Color
        {
            get
            {
                return _BLF33Color;
            }
            set
            {
                if (_BLF33Color == value)
                {
                    return;
                }
                _BLF33Color = value;
                OnPropertyChanged("BLF33Color");
            }
        }
        public string _BLF34Color { get; set; }
        public string BLF34Color
        {
            get
            {
                return _BLF34Color;
            }
            set
            {
                if (_BLF34Color == value)
                {
                    return;
                }
                _BLF34Color = value;
                OnPropertyChanged("BLF34Color");
            }
        }
        #endregion

        #region BLF Commands
        /// <summary>
        /// Command instances created lazily by the public command properties further down, so each
        /// binding read returns the same ICommand object.
        /// </summary>
        private ICommand _DownloadBLFDataCommand;
        private ICommand _RefreshBLFListCommand;
        private ICommand _UploadBLFDataCommand;
        private ICommand _DialFromBLFCommand;
        private ICommand _DeleteBLFAll;
        private ICommand _DeleteBLFCommand;
        private ICommand _OpenEditBLFCommand;
        #endregion

        #region BLF Content Variables
        /// <summary>
        /// Values treated as online. Dialog-state colors apply only to numbers in this list.
        /// makePresenceBLF adds each watched number's digits here up front. Presence notices move
        /// numbers between this list and blacklistpresence, and removing a slot puts its number
        /// back here.
        /// </summary>
        public ObservableCollection<string> whitelistpresence { get; set; }
        /// <summary>
        /// Numbers whose last presence notice said "Not online". OnMessageSummaryReceived skips
        /// every dialog update for a number in this list, so a purple slot is not recolored by call
        /// state until presence reports the number online again.
        /// </summary>
        public ObservableCollection<string> blacklistpresence { get; set; }
        /// <summary>
        /// Maps a slot's display name to its number as an int. Dial, edit and delete use it to find
        /// the number behind a slot, because the slot property holds only the name. Keys are names,
        /// so two entries with the same name share one key, and TryAdd keeps the first.
        /// </summary>
        public ConcurrentDictionary<string, int> blfnameandnumpair { get; set; }
        /// <summary>
        /// Presence subscriptions keyed by the digit run of the watched number.
        /// removepresencesubscription looks entries up by exact key, so callers must pass the
        /// digits alone.
        /// </summary>
        public ConcurrentDictionary<string, ISIPSubscription> blfhashmappresence { get; set; }
        /// <summary>
        /// Dialog subscriptions keyed by the digit run of the watched number. The add path treats
        /// an existing key as a duplicate and shows a toast instead of subscribing again; the
        /// remove path uses the key to find the subscription to cancel.
        /// </summary>
        public ConcurrentDictionary<string, ISIPSubscription> blfhashmap { get; set; }
        /// <summary>
        /// Keyed by phone line, so it holds at most one subscription per line. TryAdd keeps the
        /// first one stored and ignores later ones, and each remove takes out whatever is stored
        /// for the line.
        /// </summary>
        public ConcurrentDictionary<IPhoneLine, ISIPSubscription> subscriptionMap { get; set; }
        /// <summary>
        /// Maps slot index (1 to 34) to the value watched in that slot, where an empty string means
        /// the slot is free. Because the dictionary is sorted, enumeration runs in index order: a
        /// new entry takes the lowest free slot, and FirstOrDefault lookups by number return the
        /// lowest matching slot. Handlers find a slot by checking which value contains the number's
        /// digits.
        /// </summary>
        public SortedDictionary<int, string> textboxdetectormap { get; set; }
        /// <summary>
        /// Raised for each dialog notification, before this class recolors the slot. Subscribers
        /// receive the phone line and the dialog info.
        /// </summary>
        public event EventHandler<BLFMessageSummary> MessageSummaryReceived;
        /// <summary>
        /// Raised for each presence notification, before this class parses the XML body. An
        /// exception thrown by a subscriber skips the parsing and is logged by
        /// Presence_Subscription_NotificationReceived.
        /// </summary>
        public event EventHandler<BLFPresenceMessageSummary> MessageSummaryReceivedPresence;
        /// <summary>
        /// Extension parsed from the entity of the latest dialog notification; for example
        /// "sip:1001@host" gives "1001". It is overwritten for each dialog entry, so its value only
        /// has meaning inside OnMessageSummaryReceived.
        /// </summary>
        public string realAgent4Blf { get; set; }
        /// <summary>
        /// Number of filled slots. The load and add paths refuse more entries once it reaches 34,
        /// the remove path lowers it, and DeleteALLBLF sets it back to 0.
        /// </summary>
        public int totalCountOfBLF { get; set; }
        /// <summary>
        /// Stored entries as "number@name" strings. Joined with commas, this collection is exactly
        /// what is written back to Properties.Settings.Default.BLF after each add, remove or clear,
        /// so it must stay in step with the slots.
        /// </summary>
        public ObservableCollection<string> blfcollection4properties { get; set; }
        /// <summary>
        /// Slot index, as a string, chosen by the last edit or delete command. The add path
        /// converts it with Convert.ToInt32 to know which slot to fill, so it must be empty, null
        /// or a plain number from 1 to 34.
        /// </summary>
        public string lasteditedblf { get; set; }
        #endregion
        /// <summary>
        /// Creates the collections, blanks all 34 slots and registers each one as free in
        /// textboxdetectormap. It neither reads the settings nor subscribes to anything;
        /// makeInitialBLF does that once the line is registered.
        /// </summary>
        public BLFViewModel()
        {
            try
            {
                // In a newly built object every one of these null checks is true, because
                // auto-properties start as null; each collection is therefore created here before
                // anything uses it.
                if (this.mediaHandler == null)
                {
                    this.mediaHandler = MediaHandler.Instance;
                }
                // Starts the filled-slot counter at zero, matching the empty slots set below.
                totalCountOfBLF = 0;
                if (this.whitelistpresence == null)
                {
                    this.whitelistpresence = new ObservableCollection<string>();
                }
                if (this.blacklistpresence == null)
                {
                    this.blacklistpresence = new ObservableCollection<string>();
                }
                if (this.blfhashmap == null)
                {
                    this.blfhashmap = new ConcurrentDictionary<string, ISIPSubscription>();
                }
                if (this.blfhashmappresence == null)
                {
                    this.blfhashmappresence = new ConcurrentDictionary<string, ISIPSubscription>();
                }
                if (this.blfnameandnumpair == null)
                {
                    this.blfnameandnumpair = new ConcurrentDictionary<string, int>();
                }
                if (this.subscriptionMap == null)
                {
                    this.subscriptionMap = new ConcurrentDictionary<IPhoneLine, ISIPSubscription>();
                }
                if (this.textboxdetectormap == null)
                {
                    this.textboxdetectormap = new SortedDictionary<int, string>();
                }
                if(this.blfcollection4properties == null)
                {
                    this.blfcollection4properties = new ObservableCollection<string>();
                }
                // Empty names mark every slot as free. The textboxdetectormap block below copies
                // these values, so they must be set before that step.
                BLF1 = string.Empty;
                BLF2 = string.Empty;
                BLF3 = string.Empty;
                BLF4 = string.Empty;
                BLF5 = string.Empty;
                BLF6 = string.Empty;
                BLF7 = string.Empty;
                BLF8 = string.Empty;
                BLF9 = string.Empty;
                BLF10 = string.Empty;
                BLF11 = string.Empty;
                BLF12 = string.Empty;
                BLF13 = string.Empty;
                BLF14 = string.Empty;
                BLF15 = string.Empty;
                BLF16 = string.Empty;
                BLF17 = string.Empty;
                BLF18 = string.Empty;
                BLF19 = string.Empty;
                BLF20 = string.Empty;
                BLF21 = string.Empty;
                BLF22 = string.Empty;
                BLF23 = string.Empty;
                BLF24 = string.Empty;
                BLF25 = string.Empty;
                BLF26 = string.Empty;
                BLF27 = string.Empty;
                BLF28 = string.Empty;
                BLF29 = string.Empty;
                BLF30 = string.Empty;
                BLF31 = string.Empty;
                BLF32 = string.Empty;
                BLF33 = string.Empty;
                BLF34 = string.Empty;
                // Empties the editor fields and the remembered slot, so no edit target exists
                // until a command sets one.
                BLFEditTicketName = string.Empty;
                BLFEditTicketNumber = string.Empty;
                this.lasteditedblf = string.Empty;
                // Every header starts as "Ekle", the text for a free slot; makeInitialBLF and the
                // add path change it to "Düzenle" when the slot is filled.
                BLF1Header = "Ekle";
                BLF2Header = "Ekle";
                BLF3Header = "Ekle";
                BLF4Header = "Ekle";
                BLF5Header = "Ekle";
                BLF6Header = "Ekle";
                BLF7Header = "Ekle";
                BLF8Header = "Ekle";
                BLF9Header = "Ekle";
                BLF10Header = "Ekle";
                BLF11Header = "Ekle";
                BLF12Header = "Ekle";
                BLF13Header = "Ekle";
                BLF14Header = "Ekle";
                BLF15Header = "Ekle";
                BLF16Header = "Ekle";
                BLF17Header = "Ekle";
                BLF18Header = "Ekle";
                BLF19Header = "Ekle";
                BLF20Header = "Ekle";
                BLF21Header = "Ekle";
                BLF22Header = "Ekle";
                BLF23Header = "Ekle";
                BLF24Header = "Ekle";
                BLF25Header = "Ekle";
                BLF26Header = "Ekle";
                BLF27Header = "Ekle";
                BLF28Header = "Ekle";
                BLF29Header = "Ekle";
                BLF30Header = "Ekle";
                BLF31Header = "Ekle";
                BLF32Header = "Ekle";
                BLF33Header = "Ekle";
                BLF34Header = "Ekle";
                // Tooltips start empty because no number is assigned to any slot yet.
                BLF1ToolTip = string.Empty;
                BLF2ToolTip = string.Empty;
                BLF3ToolTip = string.Empty;
                BLF4ToolTip = string.Empty;
                BLF5ToolTip = string.Empty;
                BLF6ToolTip = string.Empty;
                BLF7ToolTip = string.Empty;
                BLF8ToolTip = string.Empty;
                BLF9ToolTip = string.Empty;
                BLF10ToolTip = string.Empty;
                BLF11ToolTip = string.Empty;
                BLF12ToolTip = string.Empty;
                BLF13ToolTip = string.Empty;
                BLF14ToolTip = string.Empty;
                BLF15ToolTip = string.Empty;
                BLF16ToolTip = string.Empty;
                BLF17ToolTip = string.Empty;
                BLF18ToolTip = string.Empty;
                BLF19ToolTip = string.Empty;
                BLF20ToolTip = string.Empty;
                BLF21ToolTip = string.Empty;
                BLF22ToolTip = string.Empty;
                BLF23ToolTip = string.Empty;
                BLF24ToolTip = string.Empty;
                BLF25ToolTip = string.Empty;
                BLF26ToolTip = string.Empty;
                BLF27ToolTip = string.Empty;
                BLF28ToolTip = string.Empty;
                BLF29ToolTip = string.Empty;
                BLF30ToolTip = string.Empty;
                BLF31ToolTip = string.Empty;
                BLF32ToolTip = string.Empty;
                BLF33ToolTip = string.Empty;
                BLF34ToolTip = string.Empty;
                // Status tooltips start empty; they are filled only by the add path or by
                // notifications.
                BLF1ColorToolTip = string.Empty;
                BLF2ColorToolTip = string.Empty;
                BLF3ColorToolTip = string.Empty;
                BLF4ColorToolTip = string.Empty;
                BLF5ColorToolTip = string.Empty;
                BLF6ColorToolTip = string.Empty;
                BLF7ColorToolTip = string.Empty;
                BLF8ColorToolTip = string.Empty;
                BLF9ColorToolTip = string.Empty;
                BLF10ColorToolTip = string.Empty;
                BLF11ColorToolTip = string.Empty;
                BLF12ColorToolTip = string.Empty;
                BLF13ColorToolTip = string.Empty;
                BLF14ColorToolTip = string.Empty;
                BLF15ColorToolTip = string.Empty;
                BLF16ColorToolTip = string.Empty;
                BLF17ColorToolTip = string.Empty;
                BLF18ColorToolTip = string.Empty;
                BLF19ColorToolTip = string.Empty;
                BLF20ColorToolTip = string.Empty;
                BLF21ColorToolTip = string.Empty;
                BLF22ColorToolTip = string.Empty;
                BLF23ColorToolTip = string.Empty;
                BLF24ColorToolTip = string.Empty;
                BLF25ColorToolTip = string.Empty;
                BLF26ColorToolTip = string.Empty;
                BLF27ColorToolTip = string.Empty;
                BLF28ColorToolTip = string.Empty;
                BLF29ColorToolTip = string.Empty;
                BLF30ColorToolTip = string.Empty;
                BLF31ColorToolTip = string.Empty;
                BLF32ColorToolTip = string.Empty;
                BLF33ColorToolTip = string.Empty;
                BLF34ColorToolTip = string.Empty;
                // Registers slots 1 to 34 as free by copying the empty names just set. Add throws
                // on a repeated key, which is why the reset methods clear the map before they
                // repeat this block.
                if (this.textboxdetectormap != null)
                {
                    this.textboxdetectormap.Add(1, BLF1);
                    this.textboxdetectormap.Add(2, BLF2);
                    this.textboxdetectormap.Add(3, BLF3);
                    this.textboxdetectormap.Add(4, BLF4);
                    this.textboxdetectormap.Add(5, BLF5);
                    this.textboxdetectormap.Add(6, BLF6);
                    this.textboxdetectormap.Add(7, BLF7);
                    this.textboxdetectormap.Add(8, BLF8);
                    this.textboxdetectormap.Add(9, BLF9);
                    this.textboxdetectormap.Add(10, BLF10);
                    this.textboxdetectormap.Add(11, BLF11);
                    this.textboxdetectormap.Add(12, BLF12);
                    this.textboxdetectormap.Add(13, BLF13);
                    this.textboxdetectormap.Add(14, BLF14);
                    this.textboxdetectormap.Add(15, BLF15);
                    this.textboxdetectormap.Add(16, BLF16);
                    this.textboxdetectormap.Add(17, BLF17);
                    this.textboxdetectormap.Add(18, BLF18);
                    this.textboxdetectormap.Add(19, BLF19);
                    this.textboxdetectormap.Add(20, BLF20);
                    this.textboxdetectormap.Add(21, BLF21);
                    this.textboxdetectormap.Add(22, BLF22);
                    this.textboxdetectormap.Add(23, BLF23);
                    this.textboxdetectormap.Add(24, BLF24);
                    this.textboxdetectormap.Add(25, BLF25);
                    this.textboxdetectormap.Add(26, BLF26);
                    this.textboxdetectormap.Add(27, BLF27);
                    this.textboxdetectormap.Add(28, BLF28);
                    this.textboxdetectormap.Add(29, BLF29);
                    this.textboxdetectormap.Add(30, BLF30);
                    this.textboxdetectormap.Add(31, BLF31);
                    this.textboxdetectormap.Add(32, BLF32);
                    this.textboxdetectormap.Add(33, BLF33);
                    this.textboxdetectormap.Add(34, BLF34);
                }
                // Every slot starts "gray", the color of a free slot, until a number is loaded
                // into it.
                BLF1Color = "gray";
                BLF2Color = "gray";
                BLF3Color = "gray";
                BLF4Color = "gray";
                BLF5Color = "gray";
                BLF6Color = "gray";
                BLF7Color = "gray";
                BLF8Color = "gray";
                BLF9Color = "gray";
                BLF10Color = "gray";
                BLF11Color = "gray";
                BLF12Color = "gray";
                BLF13Color = "gray";
                BLF14Color = "gray";
                BLF15Color = "gray";
                BLF16Color = "gray";
                BLF17Color = "gray";
                BLF18Color = "gray";
                BLF19Color = "gray";
                BLF20Color = "gray";
                BLF21Color = "gray";
                BLF22Color = "gray";
                BLF23Color = "gray";
                BLF24Color = "gray";
                BLF25Color = "gray";
                BLF26Color = "gray";
                BLF27Color = "gray";
                BLF28Color = "gray";
                BLF29Color = "gray";
                BLF30Color = "gray";
                BLF31Color = "gray";
                BLF32Color = "gray";
                BLF33Color = "gray";
                BLF34Color = "gray";
            }
            catch (Exception e)
            {
                // Any failure in the constructor is only logged, so the view model can exist with
                // some collections still null.
                log4galtezo.Error("BLF View Model Constructor'da hata meydana geldi " + e.ToString());
            }
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions together with SecurityCritical lets this method's
        /// catch also receive corrupted-state exceptions, such as access violations, on .NET
        /// Framework; without them those exceptions would bypass it. Many methods here carry the
        /// same pair.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void makePresenceBLF(string blfpresenceinitialdatanum)
        {
            try
            {
                // Any registration state except NotRegistered passes, so a subscription can be
                // created while registration is still under way.
                if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegState != RegState.NotRegistered)
                {
                    // Only the first digit run of the argument is used; for example "1001@Desk"
                    // gives a presence subscription for 1001.
                    var subscription = SoftphoneHandler.phoneLine.Subscription.Create(SIPEventType.Presence, System.Text.RegularExpressions.Regex.Match(blfpresenceinitialdatanum, @"\d+").Value);
                    // A null subscription skips all the bookkeeping below, so nothing is recorded
                    // for that number.
                    if(subscription != null)
                    {
                        // Presence subscriptions request a 3600-second lifetime, three times the
                        // 1200 seconds used for dialog subscriptions.
                        subscription.SetExpires(3600);
                        // The number is marked online up front, so dialog colors apply before the
                        // first presence notice arrives; a later "Not online" notice moves it to
                        // blacklistpresence.
                        this.whitelistpresence.Add(System.Text.RegularExpressions.Regex.Match(blfpresenceinitialdatanum, @"\d+").Value);
                        // The handler is attached and the map entry stored before Subscribe runs,
                        // so a notice that arrives right after subscribing already finds both.
                        subscription.NotificationReceived += Presence_Subscription_NotificationReceived;
                        // TryAdd leaves an existing entry in place, so subscribing the same number
                        // twice keeps the first subscription in the map.
                        this.blfhashmappresence.TryAdd(System.Text.RegularExpressions.Regex.Match(blfpresenceinitialdatanum, @"\d+").Value, subscription);
                        SoftphoneHandler.phoneLine.Subscription.Subscribe(subscription);
                    }
                }
            }
            catch (Exception p)
            {
                // Failures are only logged; the number may then already be in whitelistpresence
                // without a stored subscription.
                log4galtezo.Error("Başlangıç Presence BLF verileri yüklenirken hata ile karşılaşıldı" + p.ToString());
            }
        }

        /// <summary>
        /// Undoes makePresenceBLF for one number. It unsubscribes, drops the map entries, detaches
        /// the handler and marks the number online again. The argument must equal the stored key,
        /// meaning digits only; any other form fails the ContainsKey test, and nothing happens.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void removepresencesubscription(string blfpresencetoremove)
        {
            try
            {
                if (this.blfhashmappresence.ContainsKey(blfpresencetoremove))
                {
                    // The subscription to cancel is looked up by the argument's digit run, which
                    // equals the argument when it is digits only.
                    SoftphoneHandler.phoneLine.Subscription.Unsubscribe(blfhashmappresence[System.Text.RegularExpressions.Regex.Match(blfpresencetoremove, @"\d+").Value]);
                    ISIPSubscription removedsubsc;
                    // Also drops whatever dialog subscription is stored for the line in
                    // subscriptionMap; the next TryRemove then overwrites removedsubsc.
                    subscriptionMap.TryRemove(SoftphoneHandler.phoneLine, out removedsubsc);
                    // After this call removedsubsc holds the presence subscription just taken out
                    // of the map, which is the object the handler is detached from next.
                    blfhashmappresence.TryRemove(System.Text.RegularExpressions.Regex.Match(blfpresencetoremove, @"\d+").Value, out removedsubsc);
                    // Detaching the handler stops any notice still delivered for this subscription
                    // from reaching Presence_Subscription_NotificationReceived.
                    removedsubsc.NotificationReceived -= Presence_Subscription_NotificationReceived;
                    // Moves the number out of the offline list, so a number that is watched again
                    // later does not start out purple-listed.
                    if (this.blacklistpresence != null && this.blacklistpresence.Contains(blfpresencetoremove))
                    {
                        this.blacklistpresence.Remove(blfpresencetoremove);
                    }
                    // Adds the number to the online list only when it is absent, so it never
                    // appears there twice.
                    if(this.whitelistpresence != null && !this.whitelistpresence.Contains(blfpresencetoremove))
                    {
                        this.whitelistpresence.Add(blfpresencetoremove);
                    }
                }
            }
            catch(Exception rps)
            {
                log4galtezo.Error("BLF Presence Subscription'ı yok edilirken hata ile karşılaşıldı " + rps.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the slots from Properties.Settings.Default.BLF, a comma-separated list of
        /// entries such as "1001@Desk". For each entry it creates a dialog subscription, takes the
        /// lowest free slot, fills that slot's name, tooltip, color and header, records the entry
        /// and starts a presence subscription. It does not clear slots that are already filled, so
        /// callers reset first through DeleteALLBLF or RemoveAllBLFData.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void makeInitialBLF()
        {
            try
            {
                // An empty setting means nothing is stored, so the method does nothing and shows
                // no toast.
                if (!String.IsNullOrEmpty(Properties.Settings.Default.BLF.ToString()))
                {
                    string blfpresenceinitialdata = Properties.Settings.Default.BLF.ToString();
                    // Splitting "1001@Desk,1002@Lab," gives three items, the last one empty; the
                    // loop skips empty items.
                    blInitialData = blfpresenceinitialdata.Split(',').ToList();
                    // When 34 slots are already filled, the whole stored list is refused with a
                    // toast.
                    if (this.totalCountOfBLF < 34)
                    {
                        // Without a line, or with an unregistered one, the list is parsed but
                        // nothing is subscribed and no slot is filled.
                        if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegState != RegState.NotRegistered)
                        {
                            foreach (string blflistdata in blInitialData)
                            {
                                // Skips empty entries and the user's own registered extension,
                                // so the panel never watches itself.
                                if (!String.IsNullOrEmpty(blflistdata) && !System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value.Equals(mainvmblf.RegisteredAccount4Screen))
                                {
                                    // Each watched number gets a dialog subscription, which drives
                                    // the red, yellow and green colors in
                                    // OnMessageSummaryReceived.
                                    var subscription = SoftphoneHandler.phoneLine.Subscription.Create(SIPEventType.Dialog, System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value);
                                    if (subscription != null)
                                    {
                                        // Dialog subscriptions ask for a 1200-second lifetime.
                                        subscription.SetExpires(1200);
                                        subscription.NotificationReceived += Subscription_NotificationReceived;
                                        // Keyed by the line, so only the first dialog subscription
                                        // on the line is kept here.
                                        this.subscriptionMap.TryAdd(SoftphoneHandler.phoneLine, subscription);
                                        // The digit run is the key that the add path later checks
                                        // for duplicates and the remove path uses to unsubscribe.
                                        this.blfhashmap.TryAdd(System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value, subscription);
                                        // Subscribe runs after the handler is attached, so the
                                        // first notice is not lost.
                                        SoftphoneHandler.phoneLine.Subscription.Subscribe(subscription);
                                        // With an empty map there is no free slot to take; the
                                        // subscription made above then stays in place without a
                                        // slot.
                                        if (!(this.textboxdetectormap.Count == 0))
                                        {
                                            // Walks the slots in ascending index order and stops
                                            // at the first free one, so when all slots are free
                                            // the entries fill slots 1, 2, 3 and onwards in list
                                            // order.
                                            foreach (var maps in textboxdetectormap)
                                            {
                                                // A slot is free when its value is empty; the
                                                // constructor and reset methods register every slot
                                                // this way.
                                                if (string.IsNullOrEmpty(maps.Value.ToString()))
                                                {
                                                    int keyremove = maps.Key;
                                                    // The map is changed inside its own foreach. The
                                                    // break at the end of this block ends the loop
                                                    // before the enumerator moves again, which keeps it
                                                    // from throwing for a modified collection.
                                                    textboxdetectormap.Remove(keyremove);
                                                    // Stores only the digits here, whereas the add path
                                                    // stores "digits@name". Lookups check whether a
                                                    // value contains the digits, so both forms match.
                                                    textboxdetectormap.Add(keyremove, System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value);
                                                    // For "1001@Desk" this gives ["1001", "Desk"]: index
                                                    // 1 becomes the slot's name and index 0 its tooltip.
                                                    // An entry without '@' throws at stringbuffer[1];
                                                    // the outer catch then ends the whole load and
                                                    // leaves the remaining entries unloaded.
                                                    string[] stringbuffer = blflistdata.ToString().Split('@');
                                                    // An int's string is never empty, so this block
                                                    // always runs.
                                                    if (!String.IsNullOrEmpty(maps.Key.ToString()))
                                                    {
                                                        // Writes through the public property setters by
                                                        // name, so each change raises PropertyChanged and
                                                        // the view updates; the "Düzenle" header marks the
                                                        // slot as filled.
                                                        setInstanceProperty(this, "BLF" + maps.Key.ToString(), stringbuffer[1].ToString());
                                                        setInstanceProperty(this, "BLF" + maps.Key.ToString() + "Color", "green");
                                                        setInstanceProperty(this, "BLF" + maps.Key.ToString() + "Header", "Düzenle");
                                                        setInstanceProperty(this, "BLF" + maps.Key.ToString() + "ToolTip", stringbuffer[0].ToString());
                                                    }
                                                    // Keeps the entry exactly as read, so the next save
                                                    // after an add or remove writes it back unchanged.
                                                    this.blfcollection4properties.Add(blflistdata);
                                                    // Maps the display name to the number.
                                                    // Convert.ToInt32 throws for a digit run too long
                                                    // for an int, and the outer catch then ends the load
                                                    // at this entry after its slot has already been
                                                    // filled.
                                                    this.blfnameandnumpair.TryAdd(stringbuffer[1].ToString(), Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value.ToString()));
                                                    // Starts presence for the same number, so the slot
                                                    // can later turn purple or back to green.
                                                    makePresenceBLF(System.Text.RegularExpressions.Regex.Match(blflistdata, @"\d+").Value.ToString());
                                                    // Counts the filled slot; the 34 limit in the add
                                                    // path relies on this count.
                                                    this.totalCountOfBLF++;
                                                    // Stops after one slot, so each entry fills exactly
                                                    // one slot and the modified map is not enumerated
                                                    // further.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The toast uses Lang.Toastmaksblf with the red icon from the application
                        // data resource folder.
                        NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastmaksblf,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\redwhite.png"));
                    }
                }
            }
            catch(Exception e)
            {
                // Logs the failure; entries processed before it keep their slots and
                // subscriptions.
                log4galtezo.Error("Başlangıç BLF verileri yüklenirken hata ile karşılaşıldı" + e.ToString());
            }
            finally
            {
                // Clears the parsed list in every case, including after an exception. The
                // null-conditional covers a failure that happens before the list is assigned.
                blInitialData?.Clear();
            }
        }

        /// <summary>
        /// The central add and remove path. parameter selects "add" or "remove", operationblf is
        /// the number and name4blf the display name; any other parameter does nothing. Add
        /// subscribes and fills the slot named by lasteditedblf, and remove unsubscribes and frees
        /// the slot holding the number. Both then rewrite and save the settings string and start or
        /// end the presence subscription.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void SubmitExecuteBLFOperation(object parameter,string operationblf,string name4blf)
        {
            try
            {
                // A non-string parameter gives null, which matches no case, so the call does
                // nothing.
                string operation4 = parameter as string;
                switch (operation4)
                {
                    case "add":
                        // Adding is refused with a toast once 34 slots are filled.
                        if (this.totalCountOfBLF < 34)
                        {
                            // A number already in blfhashmap counts as a duplicate. The else
                            // branch, which shows the duplicate toast, also runs when there is no
                            // phone line.
                            if (!blfhashmap.ContainsKey(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value) && SoftphoneHandler.phoneLine != null)
                            {
                                // Only the first digit run of the number is subscribed, matching
                                // the key stored in blfhashmap.
                                var subscription = SoftphoneHandler.phoneLine.Subscription.Create(SIPEventType.Dialog, System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value);
                                if (subscription != null)
                                {
                                    // Uses the same 1200-second dialog lifetime as makeInitialBLF.
                                    subscription.SetExpires(1200);
                                    subscription.NotificationReceived += Subscription_NotificationReceived;
                                    // Keyed by the line, so a line that already holds a
                                    // subscription keeps the earlier one here.
                                    this.subscriptionMap.TryAdd(SoftphoneHandler.phoneLine, subscription);
                                    this.blfhashmap.TryAdd(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value, subscription);
                                    // The subscription is active from this point, even if no slot
                                    // ends up filled below.
                                    SoftphoneHandler.phoneLine.Subscription.Subscribe(subscription);
                                    // The slot to fill comes from lasteditedblf, which the edit or
                                    // delete command sets. Without it the subscription is made,
                                    // but no slot, entry or saved setting is updated.
                                    if (!(this.textboxdetectormap.Count == 0) && !String.IsNullOrEmpty(lasteditedblf))
                                    {
                                        // Remove followed by Add replaces the slot's value; the
                                        // value stored here has the form "digits@name", for
                                        // example "1001@Desk".
                                        textboxdetectormap.Remove(Convert.ToInt32(lasteditedblf));
                                        textboxdetectormap.Add(Convert.ToInt32(lasteditedblf), System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value + "@" + name4blf);
                                        // Convert.ToInt32 needs operationblf to be digits only.
                                        // "1001" works, while "1001@x" throws, and the outer catch
                                        // logs it after the subscription and slot value have
                                        // already been changed.
                                        this.blfnameandnumpair.TryAdd(name4blf, Convert.ToInt32(operationblf));
                                        // The slot properties are filled only when the slot index,
                                        // name and number are all non-empty.
                                        if (!String.IsNullOrEmpty(lasteditedblf) && !String.IsNullOrEmpty(name4blf) && !String.IsNullOrEmpty(operationblf))
                                        {
                                            // Sets the slot to its filled state: it shows the
                                            // name, turns "green" with status "Uygun", takes the
                                            // "Düzenle" header and gets the number as tooltip.
                                            setInstanceProperty(this, "BLF" + lasteditedblf, name4blf);
                                            setInstanceProperty(this, "BLF" + lasteditedblf + "Color", "green");
                                            setInstanceProperty(this, "BLF" + lasteditedblf + "ColorToolTip", "Uygun");
                                            setInstanceProperty(this, "BLF" + lasteditedblf + "Header", "Düzenle");
                                            setInstanceProperty(this, "BLF" + lasteditedblf + "ToolTip", operationblf);
                                            // Appends the entry in the "number@name" form that
                                            // makeInitialBLF parses back.
                                            this.blfcollection4properties.Add(operationblf + "@" + name4blf);
                                            // Counts the new slot toward the 34 limit.
                                            this.totalCountOfBLF++;
                                            Properties.Settings.Default.BLF = String.Empty;
                                            // The whole collection is joined with commas and
                                            // saved, so after an add the stored setting mirrors
                                            // blfcollection4properties.
                                            Properties.Settings.Default.BLF = string.Join(",", ConvertAllBLF(this.blfcollection4properties.ToArray(), i => i.ToString()));
                                            Properties.Settings.Default.Save();
                                            // Presence starts last, after the slot is visible, and
                                            // it marks the number online in whitelistpresence.
                                            makePresenceBLF(operationblf);
                                        }
                                        // The log line is written whether or not the slot
                                        // properties were filled.
                                        log4galtezo.Debug("BLF Listesine yeni dahili eklendi numara :" + operationblf + " isim : " + name4blf);
                                    }
                                }
                            }
                            else
                            {
                                // Duplicate toast using Lang.Toastdublicateblf with the red icon.
                                NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastdublicateblf,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\redwhite.png"));
                            }
                        }
                        else
                        {
                            // Limit toast using Lang.Toastmaksblf, the same message makeInitialBLF
                            // shows.
                            NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastmaksblf,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\redwhite.png"));
                        }
                        break;
                    // Removing needs a non-empty number and a phone line; otherwise a toast
                    // reports that there is nothing to remove.
                    case "remove":
                        if (!String.IsNullOrEmpty(operationblf) && SoftphoneHandler.phoneLine != null)
                        {
                            // A number without a dialog subscription is skipped without any
                            // message.
                            if (blfhashmap.ContainsKey(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value))
                            {
                                // Cancels the dialog subscription on the line before the local
                                // bookkeeping is cleared.
                                SoftphoneHandler.phoneLine.Subscription.Unsubscribe(blfhashmap[System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value]);
                                ISIPSubscription removedsubsc;
                                // Takes out whichever subscription subscriptionMap holds for the
                                // line; the next TryRemove overwrites removedsubsc.
                                subscriptionMap.TryRemove(SoftphoneHandler.phoneLine, out removedsubsc);
                                blfhashmap.TryRemove(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value, out removedsubsc);
                                // Detaches the handler from the subscription removed from
                                // blfhashmap, so no further dialog notice for it recolors a slot.
                                removedsubsc.NotificationReceived -= Subscription_NotificationReceived;
                                if (!(this.textboxdetectormap.Count == 0))
                                {
                                    // Finds the first slot, by index, whose value contains the
                                    // number's digits. Matching is by substring, so a value
                                    // holding a longer number that includes these digits also
                                    // matches.
                                    foreach (var maps in textboxdetectormap)
                                    {
                                        if (maps.Value.Contains(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value))
                                        {
                                            // The key is copied before the map changes, since the
                                            // same slot is rewritten next.
                                            int keyremove = maps.Key;
                                            textboxdetectormap.Remove(keyremove);
                                            // Frees the slot by removing it and adding it back
                                            // with an empty value. The break below ends the loop
                                            // right after this change, so the enumerator is not
                                            // advanced over the modified map.
                                            textboxdetectormap.Add(keyremove, string.Empty);
                                            // An int's string is never empty, so the else branch
                                            // always runs.
                                            if (String.IsNullOrEmpty(maps.Key.ToString()))
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // Returns the slot to its free state: empty name,
                                                // "gray", empty status tooltip, header "Ekle" and
                                                // empty tooltip.
                                                setInstanceProperty(this, "BLF" + maps.Key.ToString(), string.Empty);
                                                setInstanceProperty(this, "BLF" + maps.Key.ToString() + "Color", "gray");
                                                setInstanceProperty(this, "BLF" + maps.Key.ToString() + "ColorToolTip", string.Empty);
                                                setInstanceProperty(this, "BLF" + maps.Key.ToString() + "Header", "Ekle");
                                                setInstanceProperty(this, "BLF" + maps.Key.ToString() + "ToolTip", string.Empty);
                                                // Single requires exactly one stored entry that
                                                // contains the digits. Zero or several matches
                                                // throw, and the outer catch logs it with the slot
                                                // already cleared but the count and the saved
                                                // setting unchanged.
                                                this.blfcollection4properties.Remove(blfcollection4properties.Where(i => i.Contains(Regex.Match(operationblf, @"\d+").Value)).Single());
                                                // The count drops only when the stored entry was
                                                // found and removed.
                                                this.totalCountOfBLF--;
                                                Properties.Settings.Default.BLF = "";
                                                // Saves the shortened list, so the removed entry
                                                // does not come back at the next load.
                                                Properties.Settings.Default.BLF = string.Join(",", ConvertAllBLF(this.blfcollection4properties.ToArray(), i => i.ToString()));
                                                Properties.Settings.Default.Save();
                                                log4galtezo.Debug("BLF Listesinden dahili silindi isim : " + name4blf);
                                                // Passes the digits alone, which is the key form
                                                // removepresencesubscription needs; that method also
                                                // moves the number back to whitelistpresence.
                                                removepresencesubscription(System.Text.RegularExpressions.Regex.Match(operationblf, @"\d+").Value);
                                                // Ends the loop right after the map change, so only
                                                // the first matching slot is freed.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastnoblftoremove,
                            System.IO.Path.Combine(
                            (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\redwhite.png"));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the failure; steps already taken, such as unsubscribing, are not rolled
                // back.
                log4galtezo.Error("BLF Operasyonları esnasında hata ile karşıladı " + e.ToString());
            }
        }

        /// <summary>
        /// Re-creates the subscriptions for every filled slot by removing and re-adding its entry
        /// through the remove and add paths.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void RefreshAllBLFData()
        {
            try
            {
                // Both presence lists are emptied first; each filled slot's name is then added to
                // whitelistpresence.
                this.whitelistpresence.Clear();
                this.blacklistpresence.Clear();
                // Index 0 has no BLF0 property, so getInstanceProperty returns an empty string and
                // it is skipped; 1 to 34 are the real slots.
                for (int i = 0; i < 35; i++)
                {
                    if (getInstanceProperty(this, "BLF" + i.ToString()) != null && !String.IsNullOrEmpty(getInstanceProperty(this, "BLF" + i.ToString()).ToString()))
                    {
                        // Reads the slot's display name again; getInstanceProperty never returns
                        // null, so the inner test only filters empty names.
                        object tonameandnumrefreshall = this.getInstanceProperty(this, "BLF" + i.ToString());
                        if (tonameandnumrefreshall != null && !string.IsNullOrEmpty(tonameandnumrefreshall.ToString()))
                        {
                            this.whitelistpresence.Add(tonameandnumrefreshall.ToString());
                            // The indexer throws KeyNotFoundException when a name has no stored
                            // number, and the outer catch then ends the whole loop.
                            int convertednum = this.blfnameandnumpair[tonameandnumrefreshall.ToString()];
                            if (!String.IsNullOrEmpty(convertednum.ToString()))
                            {
                                // The remove path runs first and frees the slot and both
                                // subscriptions; the name-to-number pair is dropped next, so the
                                // add path can store it again.
                                SubmitExecuteBLFOperation("remove", convertednum.ToString(), tonameandnumrefreshall.ToString());
                                // TryRemove hands back the same number it removes, so the add
                                // below uses the number the slot had.
                                this.blfnameandnumpair.TryRemove(tonameandnumrefreshall.ToString(), out convertednum);
                                // Re-adds through the add path, which places the entry in the slot
                                // named by lasteditedblf and skips the slot update when that is
                                // empty.
                                SubmitExecuteBLFOperation("add", convertednum.ToString(), tonameandnumrefreshall.ToString());
                                // Logs the number that was processed for this slot.
                                log4galtezo.Debug("BLF Panelinden dahili silinecek,silinecek dahili(tüm dahililer arasında) : " + convertednum.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception rep)
            {
                log4galtezo.Error("BLF verilerinin tamamı yenilenirken hata ile karşılaşıldı(RefreshAll Operasyonu) " + rep.ToString());
            }
        }

        /// <summary>
        /// Frees every filled slot through the remove path, which unsubscribes, clears the slot and
        /// saves the shrinking list each time, and forgets each name-to-number pair.
        /// UploadBLFExecute calls it before loading an imported list.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void RemoveAllBLFData()
        {
            try
            {
                // The presence lists are emptied; filled slot names are then added to
                // whitelistpresence as they are processed.
                this.whitelistpresence.Clear();
                this.blacklistpresence.Clear();
                // Loops over the real slot indexes 1 to 34.
                for (int i = 1; i < 35; i++)
                {
                    // getInstanceProperty returns an empty string, not null, for a missing or null
                    // property, so ToString here always has an object to work on.
                    if (!String.IsNullOrEmpty(getInstanceProperty(this, "BLF" + i.ToString()).ToString()))
                    {
                        object tonameandnumremoveall = this.getInstanceProperty(this, "BLF" + i.ToString());
                        this.whitelistpresence.Add(tonameandnumremoveall.ToString());
                        if (!string.IsNullOrEmpty(tonameandnumremoveall.ToString()))
                        {
                            // A name with no stored number throws KeyNotFoundException, and the
                            // outer catch stops the remaining slots from being freed.
                            int convertednum = this.blfnameandnumpair[tonameandnumremoveall.ToString()];
                            if (!String.IsNullOrEmpty(convertednum.ToString()))
                            {
                                // The remove path unsubscribes the number, frees its slot, lowers
                                // the count and saves the setting without this entry.
                                SubmitExecuteBLFOperation("remove", convertednum.ToString(), tonameandnumremoveall.ToString());
                                // Drops the pair, so the name can be reused by the next load.
                                this.blfnameandnumpair.TryRemove(tonameandnumremoveall.ToString(), out convertednum);
                            }
                        }
                    }
                }
            }
            catch (Exception ublf)
            {
                // Logs the failure; slots freed before it stay free.
                log4galtezo.Error("BLF verilerinin tümü BLF panelinden silinirken hata ile karşılaşıldı(RemoveAll Operasyonu)" + ublf.ToString());
            }
        }

        /// <summary>
        /// Resets the panel in memory and saves an empty list. Every map and list is cleared, all
        /// 34 slots go back to an empty name, "Ekle" and "gray", and the count returns to 0. Only
        /// the local maps are cleared; no unsubscribe calls are made here. There is no try block,
        /// so an exception reaches the caller's catch.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DeleteALLBLF()
        {
            // textboxdetectormap must be cleared first, because the block further down re-adds
            // keys 1 to 34 and Add would throw on keys still present.
            this.textboxdetectormap.Clear();
            this.whitelistpresence.Clear();
            this.blacklistpresence.Clear();
            this.blfhashmap.Clear();
            this.blfhashmappresence.Clear();
            this.blfnameandnumpair.Clear();
            this.subscriptionMap.Clear();
            // Emptying the entry collection is what makes the save at the end write an empty list.
            this.blfcollection4properties.Clear();
            // Empty names mark every slot as free; the map rebuild below copies these values.
            BLF1 = string.Empty;
            BLF2 = string.Empty;
            BLF3 = string.Empty;
            BLF4 = string.Empty;
            BLF5 = string.Empty;
            BLF6 = string.Empty;
            BLF7 = string.Empty;
            BLF8 = string.Empty;
            BLF9 = string.Empty;
            BLF10 = string.Empty;
            BLF11 = string.Empty;
            BLF12 = string.Empty;
            BLF13 = string.Empty;
            BLF14 = string.Empty;
            BLF15 = string.Empty;
            BLF16 = string.Empty;
            BLF17 = string.Empty;
            BLF18 = string.Empty;
            BLF19 = string.Empty;
            BLF20 = string.Empty;
            BLF21 = string.Empty;
            BLF22 = string.Empty;
            BLF23 = string.Empty;
            BLF24 = string.Empty;
            BLF25 = string.Empty;
            BLF26 = string.Empty;
            BLF27 = string.Empty;
            BLF28 = string.Empty;
            BLF29 = string.Empty;
            BLF30 = string.Empty;
            BLF31 = string.Empty;
            BLF32 = string.Empty;
            BLF33 = string.Empty;
            BLF34 = string.Empty;
            // Clears the editor state and the remembered slot, so a later add has no target until
            // an edit or delete command sets one.
            BLFEditTicketName = string.Empty;
            BLFEditTicketNumber = string.Empty;
            this.lasteditedblf = string.Empty;
            // Headers go back to "Ekle", the free-slot text.
            BLF1Header = "Ekle";
            BLF2Header = "Ekle";
            BLF3Header = "Ekle";
            BLF4Header = "Ekle";
            BLF5Header = "Ekle";
            BLF6Header = "Ekle";
            BLF7Header = "Ekle";
            BLF8Header = "Ekle";
            BLF9Header = "Ekle";
            BLF10Header = "Ekle";
            BLF11Header = "Ekle";
            BLF12Header = "Ekle";
            BLF13Header = "Ekle";
            BLF14Header = "Ekle";
            BLF15Header = "Ekle";
            BLF16Header = "Ekle";
            BLF17Header = "Ekle";
            BLF18Header = "Ekle";
            BLF19Header = "Ekle";
            BLF20Header = "Ekle";
            BLF21Header = "Ekle";
            BLF22Header = "Ekle";
            BLF23Header = "Ekle";
            BLF24Header = "Ekle";
            BLF25Header = "Ekle";
            BLF26Header = "Ekle";
            BLF27Header = "Ekle";
            BLF28Header = "Ekle";
            BLF29Header = "Ekle";
            BLF30Header = "Ekle";
            BLF31Header = "Ekle";
            BLF32Header = "Ekle";
            BLF33Header = "Ekle";
            BLF34Header = "Ekle";
            // Tooltips lose the numbers they held.
            BLF1ToolTip = string.Empty;
            BLF2ToolTip = string.Empty;
            BLF3ToolTip = string.Empty;
            BLF4ToolTip = string.Empty;
            BLF5ToolTip = string.Empty;
            BLF6ToolTip = string.Empty;
            BLF7ToolTip = string.Empty;
            BLF8ToolTip = string.Empty;
            BLF9ToolTip = string.Empty;
            BLF10ToolTip = string.Empty;
            BLF11ToolTip = string.Empty;
            BLF12ToolTip = string.Empty;
            BLF13ToolTip = string.Empty;
            BLF14ToolTip = string.Empty;
            BLF15ToolTip = string.Empty;
            BLF16ToolTip = string.Empty;
            BLF17ToolTip = string.Empty;
            BLF18ToolTip = string.Empty;
            BLF19ToolTip = string.Empty;
            BLF20ToolTip = string.Empty;
            BLF21ToolTip = string.Empty;
            BLF22ToolTip = string.Empty;
            BLF23ToolTip = string.Empty;
            BLF24ToolTip = string.Empty;
            BLF25ToolTip = string.Empty;
            BLF26ToolTip = string.Empty;
            BLF27ToolTip = string.Empty;
            BLF28ToolTip = string.Empty;
            BLF29ToolTip = string.Empty;
            BLF30ToolTip = string.Empty;
            BLF31ToolTip = string.Empty;
            BLF32ToolTip = string.Empty;
            BLF33ToolTip = string.Empty;
            BLF34ToolTip = string.Empty;
            // Status tooltips are cleared, so no stale "Uygun", "Mesgul", "Caliyor" or "Aktif
            // Degil" remains.
            BLF1ColorToolTip = string.Empty;
            BLF2ColorToolTip = string.Empty;
            BLF3ColorToolTip = string.Empty;
            BLF4ColorToolTip = string.Empty;
            BLF5ColorToolTip = string.Empty;
            BLF6ColorToolTip = string.Empty;
            BLF7ColorToolTip = string.Empty;
            BLF8ColorToolTip = string.Empty;
            BLF9ColorToolTip = string.Empty;
            BLF10ColorToolTip = string.Empty;
            BLF11ColorToolTip = string.Empty;
            BLF12ColorToolTip = string.Empty;
            BLF13ColorToolTip = string.Empty;
            BLF14ColorToolTip = string.Empty;
            BLF15ColorToolTip = string.Empty;
            BLF16ColorToolTip = string.Empty;
            BLF17ColorToolTip = string.Empty;
            BLF18ColorToolTip = string.Empty;
            BLF19ColorToolTip = string.Empty;
            BLF20ColorToolTip = string.Empty;
            BLF21ColorToolTip = string.Empty;
            BLF22ColorToolTip = string.Empty;
            BLF23ColorToolTip = string.Empty;
            BLF24ColorToolTip = string.Empty;
            BLF25ColorToolTip = string.Empty;
            BLF26ColorToolTip = string.Empty;
            BLF27ColorToolTip = string.Empty;
            BLF28ColorToolTip = string.Empty;
            BLF29ColorToolTip = string.Empty;
            BLF30ColorToolTip = string.Empty;
            BLF31ColorToolTip = string.Empty;
            BLF32ColorToolTip = string.Empty;
            BLF33ColorToolTip = string.Empty;
            BLF34ColorToolTip = string.Empty;
            // Re-registers all 34 slots as free using the now-empty names.
            if (this.textboxdetectormap != null)
            {
                this.textboxdetectormap.Add(1, BLF1);
                this.textboxdetectormap.Add(2, BLF2);
                this.textboxdetectormap.Add(3, BLF3);
                this.textboxdetectormap.Add(4, BLF4);
                this.textboxdetectormap.Add(5, BLF5);
                this.textboxdetectormap.Add(6, BLF6);
                this.textboxdetectormap.Add(7, BLF7);
                this.textboxdetectormap.Add(8, BLF8);
                this.textboxdetectormap.Add(9, BLF9);
                this.textboxdetectormap.Add(10, BLF10);
                this.textboxdetectormap.Add(11, BLF11);
                this.textboxdetectormap.Add(12, BLF12);
                this.textboxdetectormap.Add(13, BLF13);
                this.textboxdetectormap.Add(14, BLF14);
                this.textboxdetectormap.Add(15, BLF15);
                this.textboxdetectormap.Add(16, BLF16);
                this.textboxdetectormap.Add(17, BLF17);
                this.textboxdetectormap.Add(18, BLF18);
                this.textboxdetectormap.Add(19, BLF19);
                this.textboxdetectormap.Add(20, BLF20);
                this.textboxdetectormap.Add(21, BLF21);
                this.textboxdetectormap.Add(22, BLF22);
                this.textboxdetectormap.Add(23, BLF23);
                this.textboxdetectormap.Add(24, BLF24);
                this.textboxdetectormap.Add(25, BLF25);
                this.textboxdetectormap.Add(26, BLF26);
                this.textboxdetectormap.Add(27, BLF27);
                this.textboxdetectormap.Add(28, BLF28);
                this.textboxdetectormap.Add(29, BLF29);
                this.textboxdetectormap.Add(30, BLF30);
                this.textboxdetectormap.Add(31, BLF31);
                this.textboxdetectormap.Add(32, BLF32);
                this.textboxdetectormap.Add(33, BLF33);
                this.textboxdetectormap.Add(34, BLF34);
            }
            // All slots return to "gray".
            BLF1Color = "gray";
            BLF2Color = "gray";
            BLF3Color = "gray";
            BLF4Color = "gray";
            BLF5Color = "gray";
            BLF6Color = "gray";
            BLF7Color = "gray";
            BLF8Color = "gray";
            BLF9Color = "gray";
            BLF10Color = "gray";
            BLF11Color = "gray";
            BLF12Color = "gray";
            BLF13Color = "gray";
            BLF14Color = "gray";
            BLF15Color = "gray";
            BLF16Color = "gray";
            BLF17Color = "gray";
            BLF18Color = "gray";
            BLF19Color = "gray";
            BLF20Color = "gray";
            BLF21Color = "gray";
            BLF22Color = "gray";
            BLF23Color = "gray";
            BLF24Color = "gray";
            BLF25Color = "gray";
            BLF26Color = "gray";
            BLF27Color = "gray";
            BLF28Color = "gray";
            BLF29Color = "gray";
            BLF30Color = "gray";
            BLF31Color = "gray";
            BLF32Color = "gray";
            BLF33Color = "gray";
            BLF34Color = "gray";
            // The count goes back to zero, matching the empty slots.
            totalCountOfBLF = 0;
            Properties.Settings.Default.BLF = "";
            // The collection was cleared above, so the joined string is empty and the saved
            // setting becomes empty. RefreshBLFList therefore reads the setting before it calls
            // this method.
            Properties.Settings.Default.BLF = string.Join(",", ConvertAllBLF(this.blfcollection4properties.ToArray(), i => i.ToString()));
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Maps each array element through converter into a new array of the same length, the same
        /// way Array.ConvertAll does. Callers pass i =&gt; i.ToString() to turn the entry
        /// collection into strings for joining. A null array or a converter that throws makes it
        /// return an empty array, which the caller would then save as an empty list.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static TOutput[] ConvertAllBLF<TInput, TOutput>(TInput[] array, Converter<TInput, TOutput> converter)
        {
            try
            {
                // The output array has the input's length, so elements keep their positions and
                // the joined order matches the collection.
                TOutput[] converted = new TOutput[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    converted[i] = converter(array[i]);
                }
                return converted;
            }
            catch(Exception e)
            {
                log4galtezo.Error("Tüm BLF verilerini array'e dönüştürülmesi esnasında hata ile karşılaşıldı " + e.ToString());
                // Returns an empty array instead of rethrowing, so the caller's save goes ahead
                // with an empty string.
                return new TOutput[0];
            }
        }

        /// <summary>
        /// Handles presence notices. It checks that the sender is a subscription owned by a phone
        /// line, stores the raw body on the line under "PresenceEventInfo", and passes the notice
        /// on for event raising and recoloring. A sender of any other type is ignored.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Presence_Subscription_NotificationReceived(object sender, SIPEventNotificationArgs e)
        {
            try
            {
                var subscription = sender as ISIPSubscription;
                if (subscription == null)
                {
                    return;
                }
                // A subscription owned by anything other than a phone line is ignored.
                var phoneLine = subscription.Owner as IPhoneLine;
                if (phoneLine == null)
                {
                    return;
                }
                // AddOrUpdate keeps only the latest body for each line, so with several numbers
                // watched on one line the property holds whichever notice came last.
                phoneLine.CustomProperties.AddOrUpdate("PresenceEventInfo", e.Body);
                // Wraps the line and the notice args for OnPresenceMessageSummaryReceived, which
                // raises the event and recolors the slot.
                OnPresenceMessageSummaryReceived(new BLFPresenceMessageSummary(phoneLine, e));
            }
            catch (Exception e2)
            {
                log4galtezo.Error("BLF Presence Subscription Notifikasyonlarına üye olunduğu yerde hata ile karşılaşıldı " + e2.ToString());
            }
        }

        /// <summary>
        /// Raises MessageSummaryReceivedPresence, then reads the body as XML. The text of the first
        /// "note" element decides the status, and the "id" attribute of the first "tuple" element
        /// names the number. "Not online" moves the number to blacklistpresence and turns its slot
        /// purple with "Aktif Degil". Any other non-empty note moves it to whitelistpresence and
        /// turns the slot green with "Uygun".
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnPresenceMessageSummaryReceived(BLFPresenceMessageSummary args)
        {
            // The handler is copied to a local first, so a subscriber leaving between the check
            // and the call cannot cause a null invocation.
            var handler = MessageSummaryReceivedPresence;
            if (handler != null)
                handler(this, args);
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Setting XmlResolver to null stops the parser from fetching external DTDs or
                // entities named in the body.
                xmldoc.XmlResolver = null;
                // LoadXml throws on a body that is not well-formed XML; the catch below logs it,
                // and no list or color changes.
                xmldoc.LoadXml(args.BLFMessageSummaryPresenceArg.Body.ToString());
                // For a body with no "note" element, the [0] lookup returns null and InnerText
                // throws; the catch logs it, and no list or color changes.
                string statusofpresencetoupdate = xmldoc.GetElementsByTagName("note")[0].InnerText;
                // The comparison is exact and case-sensitive, so only the text "Not online" counts
                // as offline.
                if (!string.IsNullOrEmpty(statusofpresencetoupdate) && statusofpresencetoupdate.Equals("Not online"))
                {
                    XmlNodeList tupleelementlist = xmldoc.GetElementsByTagName("tuple");
                    // The tuple id is taken as the number; for example <tuple id="1001"> gives
                    // "1001", which has to match the stored digits for the list and slot lookups
                    // to find it.
                    string statusoftuplexmlstring = tupleelementlist[0].Attributes["id"].Value;
                    if (!string.IsNullOrEmpty(statusoftuplexmlstring))
                    {
                        // Takes the number out of the online list, so dialog updates stop
                        // recoloring its slot.
                        if (this.whitelistpresence.Contains(statusoftuplexmlstring))
                        {
                            this.whitelistpresence.Remove(statusoftuplexmlstring);
                        }
                        // The slot color changes only on the move into blacklistpresence, so
                        // repeated offline notices do not rewrite it.
                        if (!this.blacklistpresence.Contains(statusoftuplexmlstring))
                        {
                            this.blacklistpresence.Add(statusoftuplexmlstring);
                            // When no slot contains the number, FirstOrDefault yields a default
                            // pair whose Key is 0. "BLF0Color" does not exist, so
                            // setInstanceProperty finds no property and nothing changes.
                            int indexvalue = textboxdetectormap.FirstOrDefault(x => x.Value.Contains(statusoftuplexmlstring)).Key;
                            // An int's string is never empty, so this check always passes; the
                            // no-match case is handled by the missing BLF0 properties instead.
                            if (!string.IsNullOrEmpty(indexvalue.ToString()))
                            {
                                setInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color", "purple");
                                setInstanceProperty(this, "BLF" + indexvalue.ToString() + "ColorToolTip", "Aktif Degil");
                            }
                        }
                    }
                    // The two status checks exclude each other, so clearing xmldoc here does not
                    // affect the second block, which runs only for other notes.
                    xmldoc = null;
                }
                if (!string.IsNullOrEmpty(statusofpresencetoupdate) && !statusofpresencetoupdate.Equals("Not online"))
                {
                    XmlNodeList tupleelementlist = xmldoc.GetElementsByTagName("tuple");
                    // The number is read from the first tuple, the same way as in the offline
                    // branch.
                    string statusoftuplexmlstring = tupleelementlist[0].Attributes["id"].Value;
                    if (!string.IsNullOrEmpty(statusoftuplexmlstring))
                    {
                        // Takes the number out of the offline list, so dialog updates apply to its
                        // slot again.
                        if (this.blacklistpresence.Contains(statusoftuplexmlstring))
                        {
                            this.blacklistpresence.Remove(statusoftuplexmlstring);
                        }
                        // The slot turns green only on the move into whitelistpresence. A number
                        // that makePresenceBLF already listed as online keeps whatever dialog
                        // color it has.
                        if (!this.whitelistpresence.Contains(statusoftuplexmlstring))
                        {
                            this.whitelistpresence.Add(statusoftuplexmlstring);
                            // Uses the same lowest-slot substring lookup as the offline branch,
                            // with the same Key 0 result when nothing matches.
                            int indexvalue = textboxdetectormap.FirstOrDefault(x => x.Value.Contains(statusoftuplexmlstring)).Key;
                            if (!string.IsNullOrEmpty(indexvalue.ToString()))
                            {
                                setInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color", "green");
                                setInstanceProperty(this, "BLF" + indexvalue.ToString() + "ColorToolTip", "Uygun");
                            }
                        }
                    }
                    xmldoc = null;
                }
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Presence Verileri güncellenirken hata ile karşılaşıldı " + e.ToString());
            }
        }

        /// <summary>
        /// Handles dialog notices. It checks the sender the same way as the presence handler,
        /// stores the dialog info on the line under "DialogEventInfo", and passes it on as a
        /// BLFMessageSummary.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Subscription_NotificationReceived(object sender, SIPEventNotificationArgs e)
        {
            try
            {
                var subscription = sender as ISIPSubscription;
                if (subscription == null)
                {
                    return;
                }
                var phoneLine = subscription.Owner as IPhoneLine;
                if (phoneLine == null)
                {
                    return;
                }
                // Like the presence body, only the latest dialog info per line is kept.
                phoneLine.CustomProperties.AddOrUpdate("DialogEventInfo", e.DialogEventInfo);
                OnMessageSummaryReceived(new BLFMessageSummary(phoneLine, e.DialogEventInfo));
            }
            catch (Exception e2)
            {
                log4galtezo.Error("DialogEvent'e üye olunurken hata ile karşılaşıldı " + e2.ToString());
            }
        }

        /// <summary>
        /// Raises MessageSummaryReceived, then maps each dialog in the notice to a slot color. The
        /// extension comes from the entity: "sip:1001@host" split at '@' gives "sip:1001", and
        /// split at ':' gives "1001". A confirmed dialog turns the slot red ("Mesgul"), early turns
        /// it yellow ("Caliyor") and terminated turns it green ("Uygun"), but only for numbers in
        /// whitelistpresence.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnMessageSummaryReceived(BLFMessageSummary args)
        {
            try
            {
                var handler = MessageSummaryReceived;
                // The event is raised only when args is not null.
                if (handler != null && args != null)
                    handler(this, args);

                if (args != null)
                {
                    // Each dialog is handled in its own try, so one bad entry is skipped without
                    // stopping the others.
                    foreach (var dialoginfo in args.BLFMessageSummaryArg.Dialog)
                    {
                        try
                        {
                            if (dialoginfo != null)
                            {
                                // The entity is the same for every dialog in one notice, so each
                                // iteration derives the same extension.
                                var entitystring = args.BLFMessageSummaryArg.Entity.ToString().Split('@');
                                // String.Split never returns null or an empty array, so neither of
                                // these guards skips anything.
                                if (entitystring == null) continue;
                                if (entitystring.Length < 1) continue;
                                if (entitystring != null && entitystring.Length >= 1)
                                {
                                    if (entitystring[0] == null) continue;
                                    if (entitystring[0].Length < 1) continue;
                                    // An entity without ':' before the '@', such as "1001@host",
                                    // leaves realagent with one element; realagent[1] then throws,
                                    // and the inner catch skips this dialog.
                                    var realagent = entitystring[0].Split(':');
                                    if (realagent == null || realagent[1] == null) continue;
                                    if (realagent[1].Length < 1) continue;
                                    // Stored in the shared field, which the slot lookups below
                                    // read through their lambdas.
                                    realAgent4Blf = realagent[1].ToString();
                                    if (string.IsNullOrEmpty(realAgent4Blf)) continue;
                                    // A number marked "Not online" keeps its purple slot whatever
                                    // its dialog state is.
                                    if (this.blacklistpresence.Contains(realAgent4Blf)) continue;
                                    // State strings are compared exactly; any state other than
                                    // these three leaves the color as it is.
                                    if (dialoginfo.State.State.Equals("confirmed"))
                                    {
                                        // Finds the lowest slot whose value contains the number.
                                        // With no match Key is 0, and the "BLF0Color" read returns
                                        // an empty string that passes the checks, but the set then
                                        // finds no property and changes nothing.
                                        var indexvalue = textboxdetectormap.FirstOrDefault(x => x.Value.Contains(this.realAgent4Blf)).Key;
                                        // Skips the write when the color is already red, so
                                        // repeated notices in one state do not reset the status
                                        // tooltip.
                                        if (!string.IsNullOrEmpty(indexvalue.ToString()) && getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color") != null && !getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color").Equals("red") && whitelistpresence.Contains(realAgent4Blf))
                                        {
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color", "red");
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "ColorToolTip", "Mesgul");
                                        }
                                    }
                                    else if (dialoginfo.State.State.Equals("early"))
                                    {
                                        // The early state uses the same slot lookup and skips the
                                        // write when the slot is already yellow.
                                        var indexvalue = textboxdetectormap.FirstOrDefault(x => x.Value.Contains(this.realAgent4Blf)).Key;
                                        if (!string.IsNullOrEmpty(indexvalue.ToString()) && getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color") != null && !getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color").Equals("yellow") && whitelistpresence.Contains(realAgent4Blf))
                                        {
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color", "yellow");
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "ColorToolTip", "Caliyor");
                                        }
                                    }
                                    else if (dialoginfo.State.State.Equals("terminated"))
                                    {
                                        // Terminated returns a busy or ringing slot to green,
                                        // unless it is already green.
                                        var indexvalue = textboxdetectormap.FirstOrDefault(x => x.Value.Contains(this.realAgent4Blf)).Key;
                                        if (!string.IsNullOrEmpty(indexvalue.ToString()) && getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color") != null && !getInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color").Equals("green") && whitelistpresence.Contains(realAgent4Blf))
                                        {
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "Color", "green");
                                            setInstanceProperty(this, "BLF" + indexvalue.ToString() + "ColorToolTip", "Uygun");
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch(Exception e)
            {
                // Reached only for failures outside the per-dialog try, such as a subscriber
                // exception or a null dialog list.
                log4galtezo.Error("BLF Renklerini ayarlarken sorun ile karşılaşıldı " + e.ToString());
            }
        }

        /// <summary>
        /// Writes a public instance property by name through reflection. GetProperty asks for a
        /// property whose type is exactly PROPERTY_TYPE and that takes no index parameters, so a
        /// string passed to "BLF5Color" works, while an unknown name or a value of another type
        /// finds nothing and the call does nothing. Only NullReferenceException is caught here;
        /// other reflection errors reach the caller's catch.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void setInstanceProperty<PROPERTY_TYPE>(object instance, string propertyName, PROPERTY_TYPE value)
        {
            try
            {
                if (instance != null)
                {
                    Type instance_type = instance.GetType();
                    if (instance_type != null)
                    {
                        // The empty Type array limits the match to non-indexed properties, and the
                        // exact return type excludes properties of other types with the same name.
                        PropertyInfo property_info = instance_type.GetProperty(propertyName,
                                                                        BindingFlags.Public | BindingFlags.Instance,
                                                                        null,
                                                                        typeof(PROPERTY_TYPE),
                                                                        new Type[0],
                                                                        null);
                        if (property_info != null && instance != null && !string.IsNullOrEmpty(propertyName))
                        {
                            // Setting through the public property runs its setter, so
                            // PropertyChanged fires and the bound view updates; an unchanged value
                            // is filtered out by the setter.
                            property_info.SetValue(instance, value, null);
                        }
                    }
                }
            }
            catch (NullReferenceException nre)
            {
                log4galtezo.Error("BLF'de instance özelliğini ayarlarken hata ile karşılaşıldı " + nre.ToString());
            }
        }

        /// <summary>
        /// Reads a public property by name through reflection and never returns null. A null
        /// source, an empty or unknown name, or a null value all give string.Empty. Callers rely on
        /// this: they treat an empty string as a free slot and call ToString on the result without
        /// a null check.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public object getInstanceProperty(object src, string propName)
        {
            try
            {
                if (src != null && !string.IsNullOrEmpty(propName))
                {
                    if (src.GetType() != null)
                    {
                        // GetProperty with only a name searches public instance and static members
                        // and is case-sensitive, so "blf5" does not find BLF5.
                        if (src.GetType().GetProperty(propName) != null)
                        {
                            if (src.GetType().GetProperty(propName).GetValue(src, null) != null)
                            {
                                // The property is looked up and read again here, so the result is
                                // the value at the moment of this second read.
                                return src.GetType().GetProperty(propName).GetValue(src, null);
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }

                }
                else
                {
                    return string.Empty;
                }
            }
            catch (NullReferenceException nrex)
            {
                log4galtezo.Error("BLF'de instance özelliiği getirilirken hata ile karşılaşıldı " + nrex.ToString());
                // A NullReferenceException also yields an empty string, so callers see the same
                // result as for a free slot.
                return string.Empty;
            }
        }
        #region BLF Edit Commands
        /// <summary>
        /// Working list of the entries split from the settings string during makeInitialBLF; that
        /// method's finally block clears it.
        /// </summary>
        private List<string> blInitialData;
        /// <summary>
        /// Backing fields for the editor's name and number. Writing them directly bypasses
        /// PropertyChanged.
        /// </summary>
        public string _BLFEditTicketName;
        public string _BLFEditTicketNumber;
        /// <summary>
        /// Name typed in the editor. Unlike the slot properties, its setter raises PropertyChanged
        /// on every write, even when the value is unchanged. DeleteBLFExecute also passes it to the
        /// remove path as the name for the log line.
        /// </summary>
        public string BLFEditTicketName
        {
            get
            {
                return _BLFEditTicketName;
            }
            set
            {
                _BLFEditTicketName = value;
                OnPropertyChanged("BLFEditTicketName");
            }
        }

        /// <summary>
        /// Number typed in the editor. The add path passes it through Convert.ToInt32, so it must
        /// be digits only for the slot to be filled.
        /// </summary>
        public string BLFEditTicketNumber
        {
            get
            {
                return _BLFEditTicketNumber;
            }
            set
            {
                _BLFEditTicketNumber = value;
                OnPropertyChanged("BLFEditTicketNumber");
            }
        }

        /// <summary>
        /// Returns a new RelayCommandSwitch on every read, whereas the other commands cache one
        /// instance.
        /// </summary>
        public ICommand CloseBLFEditorCommand
        {
            get { return new RelayCommandSwitch(param => onCloseBLFEditorCommand()); }
        }

        /// <summary>
        /// Clears the editor fields and sends a "CloseBLFEditor" NotificationMessage on the default
        /// messenger; whichever recipient handles that message does the closing. lasteditedblf is
        /// left as it is.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void onCloseBLFEditorCommand()
        {
            try
            {
                BLFEditTicketName = string.Empty;
                BLFEditTicketNumber = string.Empty;
                NotificationMessage msg = new NotificationMessage("CloseBLFEditor");
                Messenger.Default.Send(msg);
                // Dropping the reference has no effect on the sent message.
                msg = null;
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Editor komutu kapatılırken hata ile karşılaşıldı " + e.ToString());
            }
        }

        /// <summary>
        /// Created on first read and cached, and bound to the save method and can-save check below.
        /// </summary>
        public ICommand SaveEditedBLFCommand
        {
            get
            {
                if(this._SaveEditedBLFCommand == null)
                {
                    this._SaveEditedBLFCommand = new RelayCommandGeneral(SaveBLFOperationFromOtherPanel,CanSaveBLFOperationFromOtherPanel, false);
                }
                return this._SaveEditedBLFCommand;
            }
        }
        /// <summary>
        /// Public cache for the save command; assigning it from outside replaces what the property
        /// returns.
        /// </summary>
        public ICommand _SaveEditedBLFCommand;

        /// <summary>
        /// Allows saving only when both editor fields are filled and the number differs from the
        /// own registered extension. For example, name "Desk" with number "1001" passes unless 1001
        /// is the logged-in account.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        bool CanSaveBLFOperationFromOtherPanel(object sender)
        {
            if(!String.IsNullOrEmpty(BLFEditTicketName) && !String.IsNullOrEmpty(BLFEditTicketNumber) && !BLFEditTicketNumber.Equals(this.mainvmblf.RegisteredAccount4Screen))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the editor into the slot held in lasteditedblf. If that slot holds a known name,
        /// the old entry is removed and the edited one added, which is how an edit replaces a
        /// number or name. Otherwise the slot counts as new, and a name already in
        /// blfnameandnumpair only gets a duplicate toast. The editor is closed through the
        /// messenger in both branches.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void SaveBLFOperationFromOtherPanel(object sender)
        {
            try
            {
                // Reads the current name of the slot being edited; a free slot gives an empty
                // string and takes the else branch.
                var valuetoedit = getInstanceProperty(this, "BLF" + this.lasteditedblf);
                if (valuetoedit != null && !String.IsNullOrEmpty(valuetoedit.ToString()) && blfnameandnumpair.ContainsKey(valuetoedit.ToString()))
                {
                    int convertednumedit = blfnameandnumpair[valuetoedit.ToString()];
                    // Remove runs before add, so the old number's subscriptions and slot are
                    // cleared and the count lowered first. In the reverse order an unchanged
                    // number would trip the duplicate check in the add path.
                    SubmitExecuteBLFOperation("remove", convertednumedit.ToString(), valuetoedit.ToString());
                    // Drops the old name so the add path can store the edited name. Without this
                    // an unchanged name would keep its old number, since TryAdd does not
                    // overwrite.
                    blfnameandnumpair.TryRemove(valuetoedit.ToString(), out convertednumedit);
                    // The add fills the slot still named by lasteditedblf, so the edited entry
                    // lands in the same slot it replaces.
                    SubmitExecuteBLFOperation("add", BLFEditTicketNumber, BLFEditTicketName);
                    // Clears the editor, so it opens empty next time unless EditBLFExecute fills
                    // it.
                    BLFEditTicketName = string.Empty;
                    BLFEditTicketNumber = string.Empty;
                    NotificationMessage msg = new NotificationMessage("CloseBLFEditor");
                    Messenger.Default.Send(msg);
                    msg = null;
                }
                else
                {
                    // The duplicate check is by display name here; the add path adds its own
                    // duplicate check by number.
                    if (blfnameandnumpair.ContainsKey(BLFEditTicketName))
                    {
                        NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastdublicateblf,
                                    System.IO.Path.Combine(
                                    (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\redwhite.png"));
                    }
                    else
                    {
                        SubmitExecuteBLFOperation("add", BLFEditTicketNumber, BLFEditTicketName);
                    }
                    // The editor closes even after a duplicate toast, discarding what was typed.
                    NotificationMessage msg = new NotificationMessage("CloseBLFEditor");
                    Messenger.Default.Send(msg);
                    msg = null;
                }
            }
            catch (Exception e)
            {
                log4galtezo.Error("BLF Operasyonunu diğer panelden kaydetme işlemi yapılırken hata ile karşılaşıldı " + e.ToString());
            }
        }
        #endregion
        #region BLF Commands 
        /// <summary>
        /// Exports the stored list to GaltezoBLF.txt in the roaming application data folder,
        /// overwriting any earlier export, and shows a toast. With an empty setting it only shows
        /// the Lang.Toastnoblf toast.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DownloadBLFExecute(object parameter)
        {
            try
            {
                if (!string.IsNullOrEmpty(Properties.Settings.Default.BLF.ToString()))
                {
                    log4galtezo.Debug("BLF Panelinin verileri indirilecek");
                    var filename = "GaltezoBLF.txt";
                    var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), filename);
                    // Uri.LocalPath of a rooted local path gives the same path back in local form.
                    var localpath = new Uri(directory).LocalPath;
                    // The steps up to the last writer leave an empty file: it is created if
                    // missing, a blank line is appended, and then opening with FileMode.Create
                    // truncates it to zero length.
                    if (!System.IO.File.Exists(localpath))
                    {
                        System.IO.File.Create(localpath).Dispose();
                    }
                    using (StreamWriter sw = new StreamWriter(localpath, true))
                    {
                        sw.WriteLine(string.Empty);
                    }
                    using (var stream = new FileStream(localpath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Close();
                    }
                    using (StreamWriter sw = new StreamWriter(localpath, true))
                    {
                        // The file ends up holding the comma-separated setting on one line
                        // followed by a line break; UploadBLFExecute strips such line breaks when
                        // it reads the file back.
                        sw.WriteLine(Properties.Settings.Default.BLF.ToString());
                        // The success toast is shown inside the using block, before the writer
                        // flushes and closes.
                        NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastblfexport,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\blue.png"));
                    }
                }
                else
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastnoblf,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\blue.png"));
                }
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Verileri .txt formatında indirilmeye çalışılırken hata ile karşılaşıldı" + e.ToString());
            }
        }
        /// <summary>
        /// Export is enabled only while the line reports RegistrationSucceeded.
        /// </summary>
        public bool CanDownloadBLFExecute(object parameter)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegState == RegState.RegistrationSucceeded)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Created on first read and cached, with the export method and its registration check.
        /// </summary>
        public ICommand DownloadBLFDataCommand
        {
            get
            {
                if (_DownloadBLFDataCommand == null)
                {
                    _DownloadBLFDataCommand = new RelayCommandGeneral(DownloadBLFExecute, CanDownloadBLFExecute, false);
                }
                return this._DownloadBLFDataCommand;
            }
        }

        /// <summary>
        /// Reloads the panel from the stored list. It removes duplicate entries, resets everything
        /// with DeleteALLBLF, saves the cleaned list and runs makeInitialBLF to subscribe again.
        /// For example "1001@Desk,1002@Lab,1001@Desk" is saved as "1001@Desk,1002@Lab". With
        /// nothing stored it shows a toast instead.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void RefreshBLFListExecute(object parameter)
        {
            try
            {
                if (!string.IsNullOrEmpty(Properties.Settings.Default.BLF.ToString()))
                {
                     log4galtezo.Debug("BLF Panelinin listesi yenilecek");
                     string blfpresenceinitialdata = Properties.Settings.Default.BLF.ToString();
                     // Distinct compares whole entries, so "1001@Desk" and "1001@Front" are both
                     // kept.
                     var parsedstr = string.Join(",", blfpresenceinitialdata.Split(',').Distinct());
                    // parsedstr is read before this call because DeleteALLBLF saves an empty list
                    // over the setting.
                    DeleteALLBLF();
                    Properties.Settings.Default.BLF = string.Empty;
                    Properties.Settings.Default.Save();
                    // Tabs and line breaks are removed, so no entry keeps a trailing break that
                    // would become part of a slot's name.
                    Properties.Settings.Default.BLF = Regex.Replace(parsedstr, @"\t|\n|\r", "");
                    Properties.Settings.Default.Save();
                    // makeInitialBLF reads the setting just saved and fills the slots from slot 1
                    // upward.
                    makeInitialBLF();
                }
                else
                {
                    NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastnoblf,
                               System.IO.Path.Combine(
                               (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + @"Evbenex\Galtezo\" + "netgsmresources\\"), @"toastIcons\blue.png"));
                }
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Listesi yenilenirken hata ile karşılaşıldı" + e.ToString());
            }
        }

        /// <summary>
        /// The same reload as RefreshBLFListExecute, but with no toast for an empty setting and
        /// without the corrupted-state attributes.
        /// </summary>
        public void RefreshBLFList()
        {
            try
            {
                if (!string.IsNullOrEmpty(Properties.Settings.Default.BLF.ToString()))
                {
                    log4galtezo.Debug("BLF Panelinin listesi yenilecek");
                    string blfpresenceinitialdata = Properties.Settings.Default.BLF.ToString();
                    var parsedstr = string.Join(",", blfpresenceinitialdata.Split(',').Distinct());
                    DeleteALLBLF();
                    Properties.Settings.Default.BLF = string.Empty;
                    Properties.Settings.Default.Save();
                    Properties.Settings.Default.BLF = Regex.Replace(parsedstr, @"\t|\n|\r", "");
                    Properties.Settings.Default.Save();
                    makeInitialBLF();
                }
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Listesi yenilenirken hata ile karşılaşıldı" + e.ToString());
            }
        }

        /// <summary>
        /// Uses RegistrationInfo.IsRegistered rather than RegState, unlike the download and upload
        /// checks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public bool CanRefreshBLFListExecute(object parameter)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Created on first read and cached, with the reload method and its registration check.
        /// </summary>
        public ICommand RefreshBLFListCommand
        {
            get
            {
                if(_RefreshBLFListCommand == null)
                {
                    _RefreshBLFListCommand = new RelayCommandGeneral(RefreshBLFListExecute, CanRefreshBLFListExecute, false);
                }
                return this._RefreshBLFListCommand;
            }
        }

        /// <summary>
        /// Imports a list from a .txt file the user picks. The file must be non-empty, contain '@',
        /// have fewer than 35 '@' signs (at most 34 entries) and not already appear within the
        /// stored setting. The method then frees all slots, strips blank lines and then tabs and
        /// line breaks, saves the result as the setting and loads it with makeInitialBLF. Failures
        /// are only logged, and no toast is shown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void UploadBLFExecute(object parameter)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "TEXT Files (*.txt;) |*.txt";
                openFileDialog.FilterIndex = 3;
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Galtezo BLF Verisi Seçimi";
                openFileDialog.InitialDirectory = "Desktop";
                // Cancelling the dialog ends the method with no change.
                if(openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string position = openFileDialog.FileName;
                    string filenameonly = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    string filedata = string.Empty;
                    var fi = new FileInfo(position);
                    // A path that no longer exists is logged and the method returns.
                    if(!fi.Exists)
                    {
                        log4galtezo.Error("Txt'den BLF Paneline veri çekilmeye çalışıldı ancak böyle bir dosya bulunmamaktadır ");
                        return;
                    }
                    else
                    {
                        string extention = fi.Extension;
                        log4galtezo.Debug("BLF için yüklenmek istenen txt dosyasının uzantısı " + extention);
                        log4galtezo.Debug("BLF için yüklenmek istenen txt dosyasının yolu " + position);
                        var stream = File.Open(position, FileMode.Open, FileAccess.Read);
                        // The extension check is exact and case-sensitive, so a file ending in
                        // ".TXT" is refused with a log line.
                        if (extention.Equals(".txt"))
                        {
                            if (stream != null)
                            {
                                // Read as UTF-8, so non-ASCII names survive; disposing the reader
                                // also closes the file stream.
                                using (var readertek = new StreamReader(stream, Encoding.UTF8))
                                {
                                    var read = readertek.ReadToEnd();
                                    if (!string.IsNullOrEmpty(read.ToString()))
                                    {
                                        // Text without '@' cannot hold a "number@name" entry and
                                        // is refused.
                                        if (read.ToString().Contains("@"))
                                        {
                                            // Counting '@' counts entries: "1001@Desk,1002@Lab"
                                            // has 2. A file with 35 or more is dropped without a
                                            // log line.
                                            if (read.ToString().Count(c => c == '@') < 35)
                                            {
                                                // Checks whether the file text appears inside the
                                                // stored setting, so a file equal to the current
                                                // list, or to part of it, is not imported again.
                                                if (!Properties.Settings.Default.BLF.Contains(read))
                                                {
                                                    // Existing slots are freed first, so the imported
                                                    // list replaces the current entries instead of
                                                    // adding to them and running into the 34-slot limit.
                                                    this.RemoveAllBLFData();
                                                    Properties.Settings.Default.BLF = string.Empty;
                                                    Properties.Settings.Default.Save();
                                                    // The multiline pattern removes lines that hold only
                                                    // whitespace, such as a blank line between entries.
                                                    read = Regex.Replace(read.ToString(), @"^\s+$[\r\n]*", string.Empty, RegexOptions.Multiline);
                                                    Properties.Settings.Default.BLF = read.ToString();
                                                    Properties.Settings.Default.Save();
                                                    // The second pass joins what is left into one line;
                                                    // for example "1001@Desk,\r\n1002@Lab" becomes
                                                    // "1001@Desk,1002@Lab".
                                                    Properties.Settings.Default.BLF = Regex.Replace(Properties.Settings.Default.BLF.ToString(), @"\t|\n|\r", "");
                                                    Properties.Settings.Default.Save();
                                                    // Loads the imported list into the now-free slots,
                                                    // subscribing each number.
                                                    makeInitialBLF();
                                                    log4galtezo.Warn("Dışarıdan yüklenen BLF verisinin verileri BLF Paneline aktarılabildi");
                                                }
                                                else
                                                {
                                                    log4galtezo.Warn("Dışarıdan yüklenmeye çalışılan BLF verisi kullanıcı konfigürasyonlarında hali hazırda bulunmaktadır");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            log4galtezo.Warn("Dışarıdan yüklenmeye çalışılan BLF verisi uygun formatta değil");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                log4galtezo.Warn("BLF verisi dışarıdan yüklenirken veri çekme işlemi esnasında hata ile karşılaşıldı");
                            }
                        }
                        else
                        {
                            log4galtezo.Warn("BLF için verilen dosyanın uzantısı dogru verilmedi ");
                        }
                    }
                }
            }
            catch(Exception z)
            {
                log4galtezo.Error("BLF Verilerini Galtezo Uygulamasına Yüklemeye Çalışılırken Hata ile karşılaşıldı" + z.ToString());
            }
        }

        /// <summary>
        /// Import is enabled only while the line reports RegistrationSucceeded.
        /// </summary>
        public bool CanUploadBLFExecute(object parameter)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegState == RegState.RegistrationSucceeded)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Created on first read and cached, with the import method and its registration check.
        /// </summary>
        public ICommand UploadBLFDataCommand
        {
            get
            {
                if (_UploadBLFDataCommand == null)
                {
                    _UploadBLFDataCommand = new RelayCommandGeneral(UploadBLFExecute, CanUploadBLFExecute, false);
                }
                return this._UploadBLFDataCommand;
            }
        }

        /// <summary>
        /// Calls the number behind the slot passed as parameter. An active call on exactly one of
        /// the two call fields is put on hold first. If either field has a call in Setup or
        /// Ringing, nothing is dialed. The number is looked up by the slot's display name.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DialBLFExecute(object parameter)
        {
            try
            {
                var valuetocall = getInstanceProperty(this, "BLF" + parameter);
                // For a free slot the name is an empty string and this lookup throws
                // KeyNotFoundException, so clicking a free slot only logs an error.
                int convertednum = blfnameandnumpair[valuetocall.ToString()];
                if (valuetocall != null && !String.IsNullOrEmpty(valuetocall.ToString()) &&
                    !String.IsNullOrEmpty(convertednum.ToString()))
                {
                    log4galtezo.Debug("BLF panelinden çağrı başlatılacak,aranacak numara : " + convertednum.ToString());
                    // Holds the call only when call is the single call and is InCall; when both
                    // call fields are in use, neither is held.
                    if (mediaHandler.call != null && mediaHandler.call2 == null &&
                        mediaHandler.call.CallState == CallState.InCall)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call);
                    }
                    // The mirror case holds call2 when it is the only call and is InCall.
                    if (mediaHandler.call == null && mediaHandler.call2 != null &&
                                                    mediaHandler.call2.CallState == CallState.InCall)
                    {
                        mediaHandler.HoldTheCall(mediaHandler.call2);
                    }
                    // Any call in Setup or Ringing on either field stops the dial here, after any
                    // hold above has already taken effect.
                    if ((mediaHandler.call != null &&
                        (mediaHandler.call.CallState == CallState.Setup ||
                         mediaHandler.call.CallState == CallState.Ringing)) ||
                        (mediaHandler.call2 != null &&
                        (mediaHandler.call2.CallState == CallState.Setup ||
                         mediaHandler.call2.CallState == CallState.Ringing)))
                    {
                        return;
                    }
                    // The same number string is passed as both CreateCall arguments.
                    mediaHandler.CreateCall(convertednum.ToString(), convertednum.ToString());
                }
            }
            catch (Exception e)
            {
                log4galtezo.Error("BLF Tıklanarak yapılan arama işlemi esnasında hata ile karşılaşıldı" + e.ToString());
            }
        }
        /// <summary>
        /// Always enabled; a free slot is handled by the lookup failing inside DialBLFExecute.
        /// </summary>
        public bool CanDialBLFExecute(object parameter)
        {
            return true;
        }
       
        /// <summary>
        /// Created on first read and cached, with the dial method and its always-true check.
        /// </summary>
        public ICommand DialFromBLFCommand
        {
            get
            {
                if (_DialFromBLFCommand == null)
                {
                    _DialFromBLFCommand = new RelayCommandGeneral(DialBLFExecute, CanDialBLFExecute, false);
                }
                return this._DialFromBLFCommand;
            }
        }

        /// <summary>
        /// After a Yes/No/Cancel confirmation, clears every map, list and slot property the same
        /// way DeleteALLBLF does and saves an empty list. Only Yes goes ahead; No or Cancel change
        /// nothing. As in DeleteALLBLF, no unsubscribe calls are made here.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DeleteBLFAllExecute(object parameter)
        {
            // The dialog result's name is lowercased and compared with "yes", so only
            // MessageBoxResult.Yes passes.
            if(MessageBox.Show("Tüm Blf Kayıtlarını Silmek İstediğinizden Emin misiniz?",
                "EVBENEX Uyarı", MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question).ToString().ToLower().Equals("yes"))
            {
                // Cleared first for the same reason as in DeleteALLBLF: keys 1 to 34 are added
                // again further down.
                this.textboxdetectormap.Clear();
                this.whitelistpresence.Clear();
                this.blacklistpresence.Clear();
                this.blfhashmap.Clear();
                this.blfhashmappresence.Clear();
                this.blfnameandnumpair.Clear();
                this.subscriptionMap.Clear();
                // Emptying the entry collection makes the save at the end write an empty list.
                this.blfcollection4properties.Clear();
                BLF1 = string.Empty;
                BLF2 = string.Empty;
                BLF3 = string.Empty;
                BLF4 = string.Empty;
                BLF5 = string.Empty;
                BLF6 = string.Empty;
                BLF7 = string.Empty;
                BLF8 = string.Empty;
                BLF9 = string.Empty;
                BLF10 = string.Empty;
                BLF11 = string.Empty;
                BLF12 = string.Empty;
                BLF13 = string.Empty;
                BLF14 = string.Empty;
                BLF15 = string.Empty;
                BLF16 = string.Empty;
                BLF17 = string.Empty;
                BLF18 = string.Empty;
                BLF19 = string.Empty;
                BLF20 = string.Empty;
                BLF21 = string.Empty;
                BLF22 = string.Empty;
                BLF23 = string.Empty;
                BLF24 = string.Empty;
                BLF25 = string.Empty;
                BLF26 = string.Empty;
                BLF27 = string.Empty;
                BLF28 = string.Empty;
                BLF29 = string.Empty;
                BLF30 = string.Empty;
                BLF31 = string.Empty;
                BLF32 = string.Empty;
                BLF33 = string.Empty;
                BLF34 = string.Empty;
                BLFEditTicketName = string.Empty;
                BLFEditTicketNumber = string.Empty;
                // Clears the remembered slot together with the editor fields.
                lasteditedblf = string.Empty;
                BLF1Header = "Ekle";
                BLF2Header = "Ekle";
                BLF3Header = "Ekle";
                BLF4Header = "Ekle";
                BLF5Header = "Ekle";
                BLF6Header = "Ekle";
                BLF7Header = "Ekle";
                BLF8Header = "Ekle";
                BLF9Header = "Ekle";
                BLF10Header = "Ekle";
                BLF11Header = "Ekle";
                BLF12Header = "Ekle";
                BLF13Header = "Ekle";
                BLF14Header = "Ekle";
                BLF15Header = "Ekle";
                BLF16Header = "Ekle";
                BLF17Header = "Ekle";
                BLF18Header = "Ekle";
                BLF19Header = "Ekle";
                BLF20Header = "Ekle";
                BLF21Header = "Ekle";
                BLF22Header = "Ekle";
                BLF23Header = "Ekle";
                BLF24Header = "Ekle";
                BLF25Header = "Ekle";
                BLF26Header = "Ekle";
                BLF27Header = "Ekle";
                BLF28Header = "Ekle";
                BLF29Header = "Ekle";
                BLF30Header = "Ekle";
                BLF31Header = "Ekle";
                BLF32Header = "Ekle";
                BLF33Header = "Ekle";
                BLF34Header = "Ekle";
                BLF1ToolTip = string.Empty;
                BLF2ToolTip = string.Empty;
                BLF3ToolTip = string.Empty;
                BLF4ToolTip = string.Empty;
                BLF5ToolTip = string.Empty;
                BLF6ToolTip = string.Empty;
                BLF7ToolTip = string.Empty;
                BLF8ToolTip = string.Empty;
                BLF9ToolTip = string.Empty;
                BLF10ToolTip = string.Empty;
                BLF11ToolTip = string.Empty;
                BLF12ToolTip = string.Empty;
                BLF13ToolTip = string.Empty;
                BLF14ToolTip = string.Empty;
                BLF15ToolTip = string.Empty;
                BLF16ToolTip = string.Empty;
                BLF17ToolTip = string.Empty;
                BLF18ToolTip = string.Empty;
                BLF19ToolTip = string.Empty;
                BLF20ToolTip = string.Empty;
                BLF21ToolTip = string.Empty;
                BLF22ToolTip = string.Empty;
                BLF23ToolTip = string.Empty;
                BLF24ToolTip = string.Empty;
                BLF25ToolTip = string.Empty;
                BLF26ToolTip = string.Empty;
                BLF27ToolTip = string.Empty;
                BLF28ToolTip = string.Empty;
                BLF29ToolTip = string.Empty;
                BLF30ToolTip = string.Empty;
                BLF31ToolTip = string.Empty;
                BLF32ToolTip = string.Empty;
                BLF33ToolTip = string.Empty;
                BLF34ToolTip = string.Empty;
                BLF1ColorToolTip = string.Empty;
                BLF2ColorToolTip = string.Empty;
                BLF3ColorToolTip = string.Empty;
                BLF4ColorToolTip = string.Empty;
                BLF5ColorToolTip = string.Empty;
                BLF6ColorToolTip = string.Empty;
                BLF7ColorToolTip = string.Empty;
                BLF8ColorToolTip = string.Empty;
                BLF9ColorToolTip = string.Empty;
                BLF10ColorToolTip = string.Empty;
                BLF11ColorToolTip = string.Empty;
                BLF12ColorToolTip = string.Empty;
                BLF13ColorToolTip = string.Empty;
                BLF14ColorToolTip = string.Empty;
                BLF15ColorToolTip = string.Empty;
                BLF16ColorToolTip = string.Empty;
                BLF17ColorToolTip = string.Empty;
                BLF18ColorToolTip = string.Empty;
                BLF19ColorToolTip = string.Empty;
                BLF20ColorToolTip = string.Empty;
                BLF21ColorToolTip = string.Empty;
                BLF22ColorToolTip = string.Empty;
                BLF23ColorToolTip = string.Empty;
                BLF24ColorToolTip = string.Empty;
                BLF25ColorToolTip = string.Empty;
                BLF26ColorToolTip = string.Empty;
                BLF27ColorToolTip = string.Empty;
                BLF28ColorToolTip = string.Empty;
                BLF29ColorToolTip = string.Empty;
                BLF30ColorToolTip = string.Empty;
                BLF31ColorToolTip = string.Empty;
                BLF32ColorToolTip = string.Empty;
                BLF33ColorToolTip = string.Empty;
                BLF34ColorToolTip = string.Empty;
                // Re-registers all 34 slots as free using the now-empty names.
                if (this.textboxdetectormap != null)
                {
                    this.textboxdetectormap.Add(1, BLF1);
                    this.textboxdetectormap.Add(2, BLF2);
                    this.textboxdetectormap.Add(3, BLF3);
                    this.textboxdetectormap.Add(4, BLF4);
                    this.textboxdetectormap.Add(5, BLF5);
                    this.textboxdetectormap.Add(6, BLF6);
                    this.textboxdetectormap.Add(7, BLF7);
                    this.textboxdetectormap.Add(8, BLF8);
                    this.textboxdetectormap.Add(9, BLF9);
                    this.textboxdetectormap.Add(10, BLF10);
                    this.textboxdetectormap.Add(11, BLF11);
                    this.textboxdetectormap.Add(12, BLF12);
                    this.textboxdetectormap.Add(13, BLF13);
                    this.textboxdetectormap.Add(14, BLF14);
                    this.textboxdetectormap.Add(15, BLF15);
                    this.textboxdetectormap.Add(16, BLF16);
                    this.textboxdetectormap.Add(17, BLF17);
                    this.textboxdetectormap.Add(18, BLF18);
                    this.textboxdetectormap.Add(19, BLF19);
                    this.textboxdetectormap.Add(20, BLF20);
                    this.textboxdetectormap.Add(21, BLF21);
                    this.textboxdetectormap.Add(22, BLF22);
                    this.textboxdetectormap.Add(23, BLF23);
                    this.textboxdetectormap.Add(24, BLF24);
                    this.textboxdetectormap.Add(25, BLF25);
                    this.textboxdetectormap.Add(26, BLF26);
                    this.textboxdetectormap.Add(27, BLF27);
                    this.textboxdetectormap.Add(28, BLF28);
                    this.textboxdetectormap.Add(29, BLF29);
                    this.textboxdetectormap.Add(30, BLF30);
                    this.textboxdetectormap.Add(31, BLF31);
                    this.textboxdetectormap.Add(32, BLF32);
                    this.textboxdetectormap.Add(33, BLF33);
                    this.textboxdetectormap.Add(34, BLF34);
                }
                BLF1Color = "gray";
                BLF2Color = "gray";
                BLF3Color = "gray";
                BLF4Color = "gray";
                BLF5Color = "gray";
                BLF6Color = "gray";
                BLF7Color = "gray";
                BLF8Color = "gray";
                BLF9Color = "gray";
                BLF10Color = "gray";
                BLF11Color = "gray";
                BLF12Color = "gray";
                BLF13Color = "gray";
                BLF14Color = "gray";
                BLF15Color = "gray";
                BLF16Color = "gray";
                BLF17Color = "gray";
                BLF18Color = "gray";
                BLF19Color = "gray";
                BLF20Color = "gray";
                BLF21Color = "gray";
                BLF22Color = "gray";
                BLF23Color = "gray";
                BLF24Color = "gray";
                BLF25Color = "gray";
                BLF26Color = "gray";
                BLF27Color = "gray";
                BLF28Color = "gray";
                BLF29Color = "gray";
                BLF30Color = "gray";
                BLF31Color = "gray";
                BLF32Color = "gray";
                BLF33Color = "gray";
                BLF34Color = "gray";
                Properties.Settings.Default.BLF = "";
                // Joins the cleared collection, so the setting is saved as an empty string.
                Properties.Settings.Default.BLF = string.Join(",", ConvertAllBLF(this.blfcollection4properties.ToArray(), i => i.ToString()));
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Enabled only while RegistrationInfo reports the line as registered.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public bool CanDeleteBLFAllExecute(object parameter)
        {
            if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.RegistrationInfo.IsRegistered == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Created on first read and cached, with the confirm-and-clear method and its registration
        /// check.
        /// </summary>
        public ICommand DeleteBLFAll
        {
            get
            {
                if(_DeleteBLFAll == null)
                {
                    _DeleteBLFAll = new RelayCommandGeneral(DeleteBLFAllExecute, CanDeleteBLFAllExecute, false);
                }
                return this._DeleteBLFAll;
            }
        }

        /// <summary>
        /// Frees the slot whose index is passed as parameter. It looks up the slot's number by
        /// display name, runs the remove path, forgets the name-to-number pair and marks the number
        /// online. It also stores the index in lasteditedblf, which a later add then targets.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void DeleteBLFExecute(object parameter)
        {
            try
            {
                this.lasteditedblf = parameter as string;
                // A free slot reads as an empty string and the method does nothing.
                var valuetocall = getInstanceProperty(this, "BLF" + parameter);
                if (valuetocall != null && !String.IsNullOrEmpty(valuetocall.ToString()))
                {
                    // A name with no stored number throws KeyNotFoundException, which the catch
                    // logs.
                    int convertednum = blfnameandnumpair[valuetocall.ToString()];
                    if (!String.IsNullOrEmpty(convertednum.ToString()))
                    {
                        log4galtezo.Debug("BLF Panelinden dahili silinecek,silinecek dahili : " + convertednum.ToString());
                        // BLFEditTicketName is passed only as the name for the remove path's log
                        // line.
                        SubmitExecuteBLFOperation("remove", convertednum.ToString(), BLFEditTicketName);
                        // TryRemove gives back the same number, so the list updates below use the
                        // removed number.
                        blfnameandnumpair.TryRemove(valuetocall.ToString(), out convertednum);
                        // removepresencesubscription inside the remove path already moves the
                        // number to whitelistpresence; these checks leave it listed there once.
                        if (this.blacklistpresence.Contains(convertednum.ToString()))
                        {
                            this.blacklistpresence.Remove(convertednum.ToString());
                        }
                        if (!this.whitelistpresence.Contains(convertednum.ToString()))
                        {
                            this.whitelistpresence.Add(convertednum.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Panelinden dahili silme işlemi yapılırken hata ile karşılaşıldı : " + e.ToString());
            }
        }

        public bool CanDeleteBLFExecute(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Created on first read and cached, with the delete method and its always-true check.
        /// </summary>
        public ICommand DeleteBLFCommand
        {
            get
            {
                if (_DeleteBLFCommand == null)
                {
                    _DeleteBLFCommand = new RelayCommandGeneral(DeleteBLFExecute, CanDeleteBLFExecute, false);
                }
                return this._DeleteBLFCommand;
            }
        }

        /// <summary>
        /// Stores the slot index from the parameter in lasteditedblf, fills the editor with that
        /// slot's name and number, or empty fields for a free slot, and sends "OpenBLFEditor" on
        /// the default messenger. The save command later uses lasteditedblf to decide which slot to
        /// write.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void EditBLFExecute(object parameter)
        {
            // A non-string parameter gives null. "BLF" + null reads "BLF", which does not exist,
            // so the editor opens empty, and a later add skips the slot update because
            // lasteditedblf is empty.
            this.lasteditedblf = parameter as string;
            try
            {
                var valuetoedit = getInstanceProperty(this, "BLF" + this.lasteditedblf);
                if (valuetoedit != null)
                {
                    if (!String.IsNullOrEmpty(valuetoedit.ToString()))
                    {
                        BLFEditTicketName = valuetoedit.ToString();
                        // A name without a stored number opens the editor with the name but an
                        // empty number.
                        if (this.blfnameandnumpair.ContainsKey(valuetoedit.ToString()))
                        {
                            // The stored int is turned back into text for the number field.
                            BLFEditTicketNumber = this.blfnameandnumpair[valuetoedit.ToString()].ToString();
                        }
                        else
                        {
                            BLFEditTicketNumber = string.Empty;
                        }
                    }
                    else
                    {
                        BLFEditTicketName = string.Empty;
                        BLFEditTicketNumber = string.Empty;
                    }
                }
                else
                {
                    BLFEditTicketName = string.Empty;
                    BLFEditTicketNumber = string.Empty;
                }
                // The message is sent after the fields are set, so whatever opens the editor finds
                // them filled.
                NotificationMessage msg = new NotificationMessage("OpenBLFEditor");
                Messenger.Default.Send(msg);
                msg = null;
            }
            catch(Exception e)
            {
                log4galtezo.Error("BLF Panelinden dahili düzenleme yapılırken hata ile karşılaşıldı : " + e.ToString());
            }
        }
        public bool CanEditBLFExecute(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Created on first read and cached, with the edit method and its always-true check.
        /// </summary>
        public ICommand OpenEditBLFCommand
        {
            get
            {
                if (_OpenEditBLFCommand == null)
                {
                    _OpenEditBLFCommand = new RelayCommandGeneral(EditBLFExecute, CanEditBLFExecute, false);
                }
                return this._OpenEditBLFCommand;
            }
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. The handler is copied first, so a subscriber
        /// leaving between the check and the call cannot cause a null invocation. Every caller in
        /// this class passes the name explicitly, so the CallerMemberName default is never used.
        /// </summary>
        [Ozeki.Common.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
