/*
 * Shows a window that CloseWindow can close, and applies the shared full-screen repair once the
 * window is initialised.
 */
using System;
using System.Windows;
using Notepad.Modes;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Notepad.Views
{
    public partial class CloudWindow : Window
    {
        public CloudWindow()
        {
            InitializeComponent();
        }
        protected override void OnInitialized(EventArgs e)
        {
            // The base call comes first so the Initialized event is raised before the helper
            // adjusts the window.
            base.OnInitialized(e);
            Helpers.FullScreenManager.RepairWpfWindowFullScreenBehavior(this);
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LoadNoteItems() 
        {
            
        }
    }
}
