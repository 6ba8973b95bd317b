/*
 * Defines list box items for folders, notes and a header; each is a ListBoxItem that raises
 * PropertyChanged for its bindable flags. A FolderItem can hold its notes and the names marked
 * top-most, and a NoteItem points back to its FolderItem. Nothing here sets either link, so
 * outside code must keep them consistent. The header forwards its inner button's click as a
 * CreateNew event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using Notepad.Modes;

namespace Notepad.Views
{
    internal class FolderItem : ListBoxItem, INotifyPropertyChanged
    {
        private bool renameable = false;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts false and the class never changes it, so it only holds what outside code stores.
        /// </summary>
        public bool HasRenamedHandler { get; set; } = false;

        public string DirPath { get; set; } = null;

        public bool Renameable
        {
            // Raises PropertyChanged on every set, even when the value is unchanged.
            get => renameable; set
            {
                renameable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Renameable)));
            }
        }

        public List<NoteItem> NoteItems { set; get; } = null;
        public List<string> TopMostNoteNames { set; get; } = null;
    }
    internal class NoteItem : ListBoxItem, INotifyPropertyChanged
    {
        private bool renameable = false;
        private bool topmost = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasRenamedHandler { get; set; } = false;

        public System.Windows.Documents.FlowDocument Document { get; set; } = null;

        public string FilePath { get; set; } = null;

        public bool Renameable
        {
            get => renameable; set
            {
                renameable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Renameable)));
            }
        }
        public bool TopMost
        {
            get => topmost; set
            {
                topmost = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TopMost)));
            }
        }

        public FolderItem FolderItem { set; get; } = null;
    }
    internal class HeaderItem : ListBoxItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, so the header allows creation until it is set otherwise.
        /// </summary>
        private bool createNewable = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public HeaderItem()
        {
            Loaded += (sender, e) => 
            {
                // The lookup waits for Loaded so the visual tree holds the template's button; if
                // no Button is found, the dereference below throws.
                var createButton = Helpers.UIChildFinder.FindVisualChild<Button>(this);                
                // CreateNew is raised with null sender and args, so a handler cannot tell which
                // header raised it. The handler is removed first, so a second Loaded adds no copy.
                createButton.Click -= CreateButtonClick;
                createButton.Click += CreateButtonClick;
            };
        }

        private void CreateButtonClick(object sender, System.Windows.RoutedEventArgs e) => CreateNew?.Invoke(null, null);

        public bool CreateNewable
        {
            get => createNewable; set
            {
                createNewable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CreateNewable)));
            }
        }

        public event EventHandler CreateNew;
    }
}
