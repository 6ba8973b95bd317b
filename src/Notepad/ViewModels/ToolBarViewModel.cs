/*
 * Keeps the formatting toolbar and a RichTextBoxView in step in both directions. When the text or
 * selection changes, UpdateStyles walks up from the selection start and reads font, colours,
 * weight, style, underline, alignment and list type into the toolbar properties. When the user
 * changes a font or colour property, its setter stores the value, refocuses the editor and applies
 * it to the selection. Loaded takes the editor from the ToolBarView, and the RichTextBox setter
 * moves the event subscriptions to it. InsertPicture adds an image at the caret.
 */
using NetPowerTools.Mvvm;
using Notepad.Models;
using Notepad.Properties;
using Notepad.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Notepad.ViewModels
{
    internal sealed partial class ToolBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Both lists are filled once by LoadFontResources in the constructor.
        /// </summary>
        public List<FontFamily> FontFamilies { get; set; }
        public List<double> FontSizes { get; set; }

        public RelayCommand InsertPictureCommand { get; }

        public ToolBarViewModel()
        {
            LoadFontResources();
            InsertPictureCommand = new RelayCommand(InsertPicture);
        }

        private RichTextBoxView richTextBox;
        public RichTextBoxView RichTextBox
        {
            get => richTextBox;
            // Handlers are removed from the old editor before Set and added to the new one after.
            // This way only the current editor drives UpdateStyles, and assigning the same editor
            // again does not double-subscribe.
            set
            {
                //取消监听文本变化
                if (richTextBox != null)
                {
                    richTextBox.TextChanged -= UpdateStyles;
                    richTextBox.SelectionChanged -= UpdateStyles;
                }

                Set(ref richTextBox, value);

                //监听文本选择
                if (richTextBox != null)
                {
                    richTextBox.TextChanged += UpdateStyles;
                    richTextBox.SelectionChanged += UpdateStyles;
                }
            }
        }

        private bool folderVisible = true;
        public bool FolderVisible
        {
            get => folderVisible;
            set => ChangeStyle(nameof(FolderVisible), ref folderVisible, value);
        }

        private bool isBold;
        /// <summary>
        /// The bool flags only store the value and refocus the editor. Unlike the font and colour
        /// setters, they do not change the selection.
        /// </summary>
        public bool IsBold
        {
            get => isBold;
            set => ChangeStyle(nameof(IsBold), ref isBold, value);
        }

        private bool isItalic;
        public bool IsItalic
        {
            get => isItalic;
            set => ChangeStyle(nameof(IsItalic), ref isItalic, value);
        }

        private bool isUnderline;
        public bool IsUnderline
        {
            get => isUnderline;
            set => ChangeStyle(nameof(IsUnderline), ref isUnderline, value);
        }

        private bool isAlignLeft;
        public bool IsAlignLeft
        {
            get => isAlignLeft;
            set => ChangeStyle(nameof(IsAlignLeft), ref isAlignLeft, value);
        }

        private bool isAlignCenter;
        public bool IsAlignCenter
        {
            get => isAlignCenter;
            set => ChangeStyle(nameof(IsAlignCenter), ref isAlignCenter, value);
        }

        private bool isAlignRight;
        public bool IsAlignRight
        {
            get => isAlignRight;
            set => ChangeStyle(nameof(IsAlignRight), ref isAlignRight, value);
        }

        private bool isNumbering;
        public bool IsNumbering
        {
            get => isNumbering;
            set => ChangeStyle(nameof(IsNumbering), ref isNumbering, value);
        }

        private bool isBullets;
        public bool IsBullets
        {
            get => isBullets;
            set => ChangeStyle(nameof(IsBullets), ref isBullets, value);
        }

        private Brush foreground;
        public Brush Foreground
        {
            get => foreground;
            set
            {
                ChangeStyle(nameof(Foreground), ref foreground, value);
                // The value is applied only when the selection start lies inside a TextElement.
                // With no editor, FindSelectedElement returns null and nothing is applied.
                if (FindSelectedElement<TextElement>() != null)
                {
                    RichTextBox.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, value);
                }
            }
        }

        private Brush background;
        public Brush Background
        {
            get => background;
            set
            {
                ChangeStyle(nameof(Background), ref background, value);
                if (FindSelectedElement<TextElement>() != null)
                {
                    RichTextBox.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, value);
                }
            }
        }

        private double fontSize;
        public double FontSize
        {
            get => fontSize;
            set
            {
                ChangeStyle(nameof(FontSize), ref fontSize, value);
                if (FindSelectedElement<TextElement>() != null)
                {
                    RichTextBox.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, value);
                }
            }
        }

        private FontFamily fontFamily;
        public FontFamily FontFamily
        {
            get => fontFamily;
            set
            {
                ChangeStyle(nameof(FontFamily), ref fontFamily, value);
                if (FindSelectedElement<TextElement>() != null)
                {
                    RichTextBox.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, value);
                }
            }
        }

        /// <summary>
        /// 初始化字体资源
        /// </summary>
        private void LoadFontResources()
        {
            //字体大小
            FontSizes = new List<double> { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

            //注意:由于直接使用控件枚举的字体集合时会导致动态切换语言时出现问题，所以使用字体名称来做字体的加载
            //字体名称
            FontFamilies = new List<FontFamily>();
            using (var ifc = new System.Drawing.Text.InstalledFontCollection())
            {
                var sysFamilies = ifc.Families.ToList();
                sysFamilies.Reverse();
                // Installed families are reversed before use, and each entry is rebuilt from its
                // name alone.
                sysFamilies.ForEach(item => FontFamilies.Add(new FontFamily(item.Name)));
            }

            //设置默认字体
            FontFamily = new FontFamily(System.Drawing.SystemFonts.DefaultFont.Name);
            FontSize = 18;
        }

        /// <summary>
        /// 当文本编辑器的光标位置改变时更新各种属性
        /// </summary>
        private void UpdateStyles(object sender, RoutedEventArgs e)
        {
            // For a read-only editor the toolbar keeps its previous state.
            if (RichTextBox.IsReadOnly) return;

            //当该面板有可用实例且文本编辑器的光标所在处的元素有效的时候
            //在选中多个不同属性文本时此处会产生错误的样式
            var element = FindSelectedElement<TextElement>();
            if (element != null)
            {
                //更新各种属性
                fontFamily = element.FontFamily;
                fontSize = element.FontSize;
                foreground = element.Foreground;
                background = element.Background;
                // IsBold and IsItalic go through their setters, which only store the value and
                // refocus the editor.
                IsBold = element.FontWeight == FontWeights.Bold;
                IsItalic = element.FontStyle == FontStyles.Italic;
            }
            else
            {
                //不选中任何字体则设置属性为默认值
                foreground = Brushes.Black;
                background = Brushes.Transparent;
                IsBold = false;
                IsItalic = false;
            }

            RaisePropertyChanged(nameof(FontFamily));
            RaisePropertyChanged(nameof(FontSize));
            RaisePropertyChanged(nameof(Foreground));
            RaisePropertyChanged(nameof(Background));

            // The nearest Inline decides underline, and with none IsUnderline is false.
            var inline = FindSelectedElement<Inline>();
            if (inline != null)
            {
                IsUnderline = inline.TextDecorations == TextDecorations.Underline;
            }
            else
            {
                IsUnderline = false;
            }

            // All three flags are cleared first so at most one ends true. Justify or no Block
            // leaves all three false.
            IsAlignLeft = IsAlignCenter = IsAlignRight = false;
            var block = FindSelectedElement<Block>();
            if (block != null)
            {
                switch (block.TextAlignment)
                {
                    case TextAlignment.Left:
                        IsAlignLeft = true;
                        break;
                    case TextAlignment.Center:
                        IsAlignCenter = true;
                        break;
                    case TextAlignment.Right:
                        IsAlignRight = true;
                        break;
                }
            }

            // Only Disc and Decimal markers map to a flag, and any other marker style leaves both
            // false.
            IsNumbering = IsBullets = false;
            var list = FindSelectedElement<System.Windows.Documents.List>();
            if (list != null)
            {
                switch (list.MarkerStyle)
                {
                    case TextMarkerStyle.Disc:
                        IsBullets = true;
                        break;
                    case TextMarkerStyle.Decimal:
                        IsNumbering = true;
                        break;
                }
            }
        }

        /// <summary>
        /// 光标所在处最近的T类型元素, 没有编辑器或没有该元素时为null
        /// </summary>
        private T FindSelectedElement<T>() where T : TextElement
        {
            // Climbing starts at the selection start's parent and continues while parents are
            // TextElements. It stops at the FlowDocument or at null. For example, Run, Paragraph,
            // ListItem, List yields the List when T is List.
            var parent = RichTextBox?.Selection.Start.Parent;
            while (parent is TextElement element)
            {
                if (element is T found)
                {
                    return found;
                }
                parent = element.Parent;
            }
            return null;
        }

        /// <summary>
        /// 改变各种属性
        /// </summary>
        private void ChangeStyle<T>(string propertyName, ref T field, T value)
        {
            // Set raises the change under the given name, and the editor then takes keyboard focus
            // back from the toolbar control.
            Set(propertyName, ref field, value);
            if (RichTextBox != null)
            {
                System.Windows.Input.Keyboard.Focus(RichTextBox);
            }
        }

        private void InsertPicture()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "(Picture)|*.jpg;*.png;*.bmp;*.gif;*.jpeg",
                Multiselect = false,
            };

            // ShowDialog returns true only when a file was chosen, and cancelling returns false.
            if (dlg.ShowDialog().Value)
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(dlg.FileName);
                bitmapImage.EndInit();
                // Passing the caret position to the InlineUIContainer constructor inserts the
                // image there. The image is capped at 400 by 400 and scaled uniformly.
                var imageContainer = new InlineUIContainer(new Image
                {
                    MaxWidth = 400,
                    MaxHeight = 400,
                    Source = bitmapImage.Clone(),
                    Stretch = Stretch.Uniform,
                }, RichTextBox.CaretPosition);

                // Moving the caret past the container lets typing continue after the picture.
                RichTextBox.CaretPosition = imageContainer.ContentEnd;
                RichTextBox.Focus();
            }
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            var toolBarView = sender as ToolBarView;
            // Assigning the view's editor runs the RichTextBox setter, which subscribes
            // UpdateStyles to it.
            RichTextBox = toolBarView.RichTextBox;
        }
    }
}
