// Stand-in for the maker's NetPowerTools.Mvvm library: hands on to MVVM Light (MvvmLightLibs),
// adding the CloseAction and Loaded members that the program's view models use.
using System;
using System.Windows;

namespace NetPowerTools.Mvvm
{
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>Ends the view's dialog with the given result once the view has loaded.</summary>
        public Action<bool> CloseAction { get; set; }

        /// <summary>The views wire their Loaded event here.</summary>
        public virtual void Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is Window window)
            {
                CloseAction = result => window.DialogResult = result;
            }
        }
    }

    public class RelayCommand : GalaSoft.MvvmLight.CommandWpf.RelayCommand
    {
        public RelayCommand(Action execute) : base(execute)
        {
        }
    }

    public class RelayCommand<T> : GalaSoft.MvvmLight.CommandWpf.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute) : base(execute)
        {
        }
    }
}
