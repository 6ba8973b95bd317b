/*
 * Makes the control look like a password box by drawing a row of dots over its text as a
 * strikethrough decoration, and disables the commands the markup routes to
 * CommandBinding_CanExecute.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Notepad.Views
{
    public partial class WMPasswordBox
    {
        public WMPasswordBox()
        {
            InitializeComponent();

            SetPasswordCharDecoration();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Handled stops the query from routing further, so no outer binding can enable these
            // commands.
            e.Handled = true;
        }

        private void SetPasswordCharDecoration()
        {
            var pen = new Pen(Brushes.DarkSlateGray, 10)
            {
                DashCap = PenLineCap.Round,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
                DashStyle = new DashStyle(new double[] { 0, 1.2 }, .6f),
            };
            var decoration = new TextDecoration { Location = TextDecorationLocation.Strikethrough, Pen = pen };
            TextDecorations.Add(decoration);
        }
    }
}
