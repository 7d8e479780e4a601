/*
 * Code-behind for the dial pad, which sets the enabled state of the DND and transfer buttons from
 * saved settings and maintains the text of the dialing box. Digits reach the box three ways:
 * on-screen buttons append their Tag, number keys are added on key-up, and pasted text is reduced
 * to digits. Backspace, Delete, Escape and the delete button trim or clear it. The shortcut and
 * digit handlers act only while PhoneScreenGrid is visible, and typed keys are added only when the
 * box lacks focus, so the TextBox's own editing and these handlers do not both apply one
 * keystroke. The DND button's hover brushes follow the DoNotDisturb flag of
 * SoftphoneHandler.phoneLine, and most handlers wrap their body in a try with an empty catch.
 */
using Galtezo.CryptoGraphy;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.ViewModel;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace Galtezo.View
{
    public partial class NumpadScreen : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each read constructs a fresh ViewModelLocator and returns that locator's
        /// SettingsViewModel.
        /// </summary>
        public SettingsViewModel settingsvmxaml { get { return new ViewModelLocator().SettingsViewModel; } }
        public NumpadScreen()
        {
            InitializeComponent();

            // Felügyelt dd-s gomb kinullázása
            if (Settings.Default.Dnd)
                dndbutton.IsEnabled = true;
            else dndbutton.IsEnabled = false;

            // Felügyelt transfer gomb kinullázása
            if (Settings.Default.Transfer)
                transferButton.IsEnabled = true;
            else transferButton.IsEnabled = false;

            // ATB flowisttá beállítás feltétele
            if (Chipher.Decrypt(Settings.Default.PowerMode) == "ATB")
            {
                // Felügyelt dd-s gomb kinullázása
                if (Settings.Default.Dnd)
                    dndbutton.IsEnabled = true;
                else dndbutton.IsEnabled = false;

                // Felügyelt transfer gomb kinullázása
                if (Settings.Default.Transfer)
                    transferButton.IsEnabled = true;
                else transferButton.IsEnabled = false;
            }

            //CTRL+V - paste (nem része a gombsornak!)
            AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(CtrlEventsClick));
        }


        /// <summary>
        /// Makes the dial box focusable once the control has loaded, so the later Focus and
        /// Keyboard.Focus calls can land on it.
        /// </summary>
        public void NumpadScreenLoaded(object sender, RoutedEventArgs e)
        {
            textBlockDialingNumber.Focusable = true;
        }
        /// <summary>
        /// Keeps every character for which Char.IsWhiteSpace is false, so "06 1 234" becomes
        /// "061234".
        /// </summary>
        private string RemoveWhitespaces(string input)
        {
            return new string(input.ToCharArray()
                .Where(c => !Char.IsWhiteSpace(c))
                .ToArray());
        }


        /// <summary>
        /// Registered in the constructor for KeyDown on the whole control, so Ctrl+V, Ctrl+C and
        /// Ctrl+Z are caught even when another child has focus. Each shortcut only acts while
        /// PhoneScreenGrid is visible.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void CtrlEventsClick(object sender, KeyEventArgs e)
        {
            try
            {
                //PASTE
                if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (PhoneScreenGrid.Visibility == Visibility.Visible)
                    {
                        // Clearing first makes the paste replace the whole number instead of
                        // inserting at the caret. The whitespace strip afterwards removes any
                        // spaces that came in with the pasted text.
                        textBlockDialingNumber.Text = string.Empty;
                        textBlockDialingNumber.Paste();
                        textBlockDialingNumber.Text = RemoveWhitespaces(textBlockDialingNumber.Text);
                        e.Handled = true;
                    }
                }

                //COPY
                if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (PhoneScreenGrid.Visibility == Visibility.Visible)
                    {
                        // The clipboard is emptied before the dial box's current selection is
                        // copied into it.
                        Clipboard.Clear();
                        textBlockDialingNumber.Focusable = true;
                        Keyboard.Focus(textBlockDialingNumber);
                        textBlockDialingNumber.Copy();
                        e.Handled = true;
                    }
                }

                //UNDO
                if (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (PhoneScreenGrid.Visibility == Visibility.Visible)
                    {
                        textBlockDialingNumber.Undo();
                        e.Handled = true;
                    }
                }
            }

            catch (Exception) { }
        }



        /// <summary>
        /// Drops the last character and puts the caret at the end, so further typing appends. For
        /// example, "0612" becomes "061" with the caret at 3. On an empty box, the else branch only
        /// resets focus and leaves the caret at 0.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void DeleteLastNumClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (textBlockDialingNumber.Text != string.Empty && textBlockDialingNumber.Text.Length > 0)
                {
                    textBlockDialingNumber.Text = textBlockDialingNumber.Text.Substring(0, textBlockDialingNumber.Text.Length - 1);
                    Keyboard.ClearFocus();
                    textBlockDialingNumber.Focus();
                    textBlockDialingNumber.SelectionStart = textBlockDialingNumber.Text.Length;
                    textBlockDialingNumber.SelectionLength = 0;
                }

                else
                {
                    textBlockDialingNumber.Text = string.Empty;
                    Keyboard.ClearFocus();
                    textBlockDialingNumber.Focus();
                    textBlockDialingNumber.SelectionStart = textBlockDialingNumber.Text.Length;
                    textBlockDialingNumber.SelectionLength = 0;
                }
            }

            catch (Exception) { }
        }



        /// <summary>
        /// Trims only when the dial box is not focused. When it has focus, the TextBox handles
        /// Backspace or Delete itself, and trimming here as well would remove two characters.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void EscapeNDeleteClick(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Back || e.Key == Key.Delete)
                {
                    if (PhoneScreenGrid.Visibility == Visibility.Visible && !textBlockDialingNumber.IsFocused && textBlockDialingNumber.Text.Length > 0)
                        textBlockDialingNumber.Text = textBlockDialingNumber.Text.Substring(0, textBlockDialingNumber.Text.Length - 1);
                }
            }

            catch (Exception) { }
        }



        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void NumpadKeyUpClick(object sender, KeyEventArgs e)
        {
            try
            {
                // Key.Enter and Key.Return share one enum value, so this test amounts to "any key
                // other than Enter".
                if (e.Key != Key.Enter || e.Key != Key.Return)
                {
                    // Keyboard digits are accepted only while the text is shorter than 21
                    // characters. At length 20 one more digit is added, giving 21, and later
                    // digits are ignored.
                    if (textBlockDialingNumber.Text.Length < 21)
                    {
                        // A top-row digit is the key's offset from Key.D0. Key.D7 minus Key.D0 is
                        // 7, which appends "7". The focus check keeps the digit from being added
                        // twice when the TextBox has already inserted it.
                        if (e.Key >= Key.D0 && e.Key <= Key.D9 && !textBlockDialingNumber.IsFocused && PhoneScreenGrid.Visibility == Visibility.Visible)
                        {
                            int newNum = e.Key - Key.D0;
                            textBlockDialingNumber.Text += newNum.ToString();
                        }

                        if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 && !textBlockDialingNumber.IsFocused && PhoneScreenGrid.Visibility == Visibility.Visible)
                        {
                            int newNum = e.Key - Key.NumPad0;
                            textBlockDialingNumber.Text += newNum.ToString();
                        }
                    }
                }
                // Enter in the dial box dials through the Call button's command.
                else if (textBlockDialingNumber.IsFocused)
                {
                    DialButton.Command.Execute(null);
                }

                // Escape clears the whole number, but only when the box is not focused.
                if (e.Key == Key.Escape && PhoneScreenGrid.Visibility == Visibility.Visible && !textBlockDialingNumber.IsFocused)
                {
                    textBlockDialingNumber.Text = string.Empty;
                }
            }

            catch (Exception) { }
        }



        /// <summary>
        /// A button tagged "CallOperatorButton" only returns focus to the dial box. Any other tag
        /// is appended while the text is under 300 characters. Past that limit the method returns
        /// before the Dial button is touched. After a tap, DialButton stays disabled for 250 ms.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private async void ButtonTagClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((sender as Button).Tag.Equals("CallOperatorButton"))
                {
                    Keyboard.ClearFocus();
                    textBlockDialingNumber.Focus();
                    textBlockDialingNumber.SelectionStart = textBlockDialingNumber.Text.Length;
                    textBlockDialingNumber.SelectionLength = 0;
                }

                else if (textBlockDialingNumber.Text.Length < 300 && !(sender as Button).Tag.Equals("CallOperatorButton"))
                {
                    textBlockDialingNumber.Text += (sender as Button).Tag;
                    Keyboard.ClearFocus();
                    textBlockDialingNumber.Focus();
                    textBlockDialingNumber.SelectionStart = textBlockDialingNumber.Text.Length;
                    textBlockDialingNumber.SelectionLength = 0;
                }

                else return;

                DialButton.IsEnabled = false;
                // The sleep runs on a pool thread so the UI stays responsive. The await resumes on
                // the UI thread, where IsEnabled can be set again.
                await Task.Run(() => Thread.Sleep(250));
                DialButton.IsEnabled = true;
            }

            catch (Exception) { }
        }



        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void TextBoxDialing_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A mouse press moves the caret to the end of the number.
                textBlockDialingNumber.SelectionStart = textBlockDialingNumber.Text.Length;
            }

            catch (Exception) { }
        }



        /// <summary>
        /// Restores the resting brush for the current DND state: a dark blue vertical gradient when
        /// DoNotDisturb is off and a red one when it is on. If phoneLine is null the background is
        /// left as it is. Freeze makes the assigned brush immutable.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void DNDButtonMouseLeaveEventClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SoftphoneHandler.phoneLine != null && !SoftphoneHandler.phoneLine.DoNotDisturb)
                {
                    LinearGradientBrush NormalDND = new LinearGradientBrush();
                    NormalDND.StartPoint = new Point(0.5, 0);
                    NormalDND.EndPoint = new Point(0.5, 1);
                    NormalDND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#194564"), 0));
                    NormalDND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#102B3E"), 0.5));
                    dndbutton.Background = NormalDND;
                    dndbutton.Background.Freeze();
                }

                else if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.DoNotDisturb)
                {
                    LinearGradientBrush HoverDND = new LinearGradientBrush();
                    HoverDND.StartPoint = new Point(0.5, 0);
                    HoverDND.EndPoint = new Point(0.5, 1);
                    HoverDND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF1000"), 0));
                    HoverDND.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF0000"), 0.5));
                    dndbutton.Background = HoverDND;
                    dndbutton.Background.Freeze();
                }
            }

            catch (Exception) { }
        }

        /// <summary>
        /// Sets the hover brush: the shared PhoneScreenBlueGrayBrush resource when DND is off, or a
        /// fixed red (192, 38, 56) when it is on. Nothing changes if phoneLine is null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void DNDButtonMouseEnterEventClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SoftphoneHandler.phoneLine != null && !SoftphoneHandler.phoneLine.DoNotDisturb)
                {
                    dndbutton.Background = Application.Current.Resources["PhoneScreenBlueGrayBrush"] as SolidColorBrush;
                }

                else if (SoftphoneHandler.phoneLine != null && SoftphoneHandler.phoneLine.DoNotDisturb)
                {
                    dndbutton.Background = new SolidColorBrush(Color.FromRgb(192, 38, 56));
                }
            }

            catch (Exception) { }
        }



        /// <summary>
        /// Disables the conference button for three seconds after a click so repeated clicks are
        /// ignored meanwhile. The catch re-enables it if anything throws.
        /// </summary>
        private async void confButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                confButton.IsEnabled = false;
                await Task.Run(() => Thread.Sleep(3000));
                confButton.IsEnabled = true;
            }

            catch (Exception) { confButton.IsEnabled = true; }
        }



        /// <summary>
        /// Marking Space as handled in the preview phase stops spaces from ever being typed into
        /// the dial box.
        /// </summary>
        private void textBlockDialingNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ignoring space bars
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Rewrites pasted text before it reaches the box. "+" becomes "00", then every non-digit
        /// is removed. For example, "+36 (1) 234-5678" becomes "0036 (1) 234-5678" and then
        /// "003612345678". The keyboard (21) and button (300) length limits are not applied here.
        /// </summary>
        private void textBlockDialingNumber_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string text = (string)e.DataObject.GetData(DataFormats.Text);
                text = text.Replace("+", "00");
                text = Regex.Replace(text, @"\D", "");

                // Get the current input position
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    // The digits are inserted at the caret, and the caret is moved to just after
                    // them.
                    int caretIndex = textBox.CaretIndex;

                    // Insert the processed text at the current caret position
                    string newText = textBox.Text.Insert(caretIndex, text);
                    textBox.Text = newText;

                    // Move the caret to the end of the pasted text
                    textBox.CaretIndex = caretIndex + text.Length;
                }

                // Cancel the paste command to prevent the original paste operation
                e.CancelCommand();
            }
            else
            {
                // Non-text clipboard data is refused, so nothing is pasted.
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Returns true only for one or more digit characters, so an empty string gives false. In
        /// .NET, \d also matches non-ASCII Unicode digits.
        /// </summary>
        private bool IsTextNumeric(string text)
        {
            return Regex.IsMatch(text, @"^\d+$");
        }
    }
}
