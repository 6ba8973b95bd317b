/*
 * Main window: the navigation bar and toolbar are given the same editor, the maximize behaviour is
 * repaired before the native window exists, and closing may end with an upload prompt.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Notepad.Modes;
using Notepad.Views;

namespace Notepad {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        public MainWindow() {
            InitializeComponent();
            // 笔记列表与工具栏共用同一个编辑器
            navigationBar.RichTextBox = editor;
            toolBar.RichTextBox = editor;
        }

        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);
            Helpers.FullScreenManager.RepairWpfWindowFullScreenBehavior(this);
        }

        /// <summary>
        /// 先由 Closing 事件保存当前笔记, 再询问是否上传笔记本
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            // This is skipped when a Closing handler has cancelled, so a window that stays open
            // asks nothing; ShowDialog holds the close until the prompt is dismissed.
            if (!e.Cancel && !ConfigHelper.NotPromptUpload) {
                new UploadPromptView().ShowDialog();
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
