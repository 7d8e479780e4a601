/*
 * Carries a snapshot of the call display for one update: the call state, the party, the selected
 * and pressed line, an optional selected index, the number to call, and a color string for each of
 * four lines. All values are read-only and set once by the constructor, which stores them without
 * checks.
 */
using System;
using System.Windows;

namespace Galtezo.Model.SoftphoneEngine
{
    public class CallInfoChangedEventArgs : EventArgs
    {
        public string CallState { get; }
        public string CallParty { get; }
        public string SelectedLine { get; }
        public string PressedLine { get; }
        /// <summary>
        /// Nullable, so a sender may pass null when there is no index.
        /// </summary>
        public int? SelectedIndex { get; }
        public string NumtoCall { get; }
        public string IsLine1ActiveColor { get; }
        public string IsLine2ActiveColor { get; }
        public string IsLine3ActiveColor { get; }
        public string IsLine4ActiveColor { get; }

        public CallInfoChangedEventArgs(string callState, string callParty, string selectedLine, string pressedLine, int? selectedIndex, string numtoCall,
            string isLine1ActiveColor, string isLine2ActiveColor, string isLine3ActiveColor, string isLine4ActiveColor)
        {
            CallState = callState;
            CallParty = callParty;
            SelectedLine = selectedLine;
            PressedLine = pressedLine;
            SelectedIndex = selectedIndex;
            NumtoCall = numtoCall;
            IsLine1ActiveColor = isLine1ActiveColor;
            IsLine2ActiveColor = isLine2ActiveColor;
            IsLine3ActiveColor = isLine3ActiveColor;
            IsLine4ActiveColor = isLine4ActiveColor;
        }
    }
}
