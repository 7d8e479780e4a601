/*
 * Keeps the window in the bottom-right corner of the desktop work area by recomputing Left and Top
 * from its actual size whenever that size changes.
 */
using System.Windows;


namespace Galtezo.View
{
    public partial class NotificationOfCall : Window
    {
        public NotificationOfCall()
        {
            this.SizeChanged += (o, e) =>
            {
                System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
                this.Left = workingArea.Right - this.ActualWidth;
                this.Top = workingArea.Bottom - this.ActualHeight;
            };
            InitializeComponent();
        }
    }
}
