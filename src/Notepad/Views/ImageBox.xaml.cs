using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Notepad.Views
{
    /// <summary>
    /// ImageBox.xaml 的交互逻辑
    /// </summary>
    public partial class ImageBox : UserControl
    {
        public ImageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Within 4 units of an edge the cursor shows the resize direction: diagonal at corners,
        /// horizontal or vertical on sides; elsewhere the default cursor. Width and Height must be
        /// set, as NaN never compares true.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var pt = e.GetPosition(this);
            if(pt.X <= 4)
            {
                if(pt.Y <= 4)
                {
                    Cursor = Cursors.SizeNWSE;
                }else if(pt.Y >= Height - 4)
                {
                    Cursor = Cursors.SizeNESW;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                }
            }else if(pt.X >= Width - 4)
            {
                if (pt.Y <= 4)
                {
                    Cursor = Cursors.SizeNESW;
                }
                else if (pt.Y >= Height - 4)
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                }
            }else if(pt.Y <= 4 || pt.Y >= Height - 4)
            {
                Cursor = Cursors.SizeNS;
            }
            else
            {
                Cursor = null;
            }
        }
    }
}
