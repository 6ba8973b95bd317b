/*
 * Provides a depth-first search for the first element of a given type in the WPF visual tree, a
 * one-level search in the logical tree, and four value converters for bindings: inverted bool to
 * Visibility, double to percent text and back, null to bool, and null to Visibility. The
 * converters that don't support ConvertBack throw NotSupportedException, so they only suit
 * bindings that never write back to the source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Helpers
{
    internal static class UIChildFinder
    {
        /// <summary>
        /// Find the first visual child in the tree
        /// </summary>
        /// <typeparam name="UIChild">类型</typeparam>
        /// <param name="obj">父母控件</param>
        /// <returns>找到的第一个符合类型的控件</returns>
        public static UIChild FindVisualChild<UIChild>(DependencyObject obj) where UIChild : DependencyObject
        {
            // Walks depth-first: each child is tested, then its whole subtree is searched before
            // the next sibling. The result is therefore the first match in pre-order, not
            // necessarily the shallowest one.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is UIChild found)
                {
                    return found;
                }

                UIChild childOfChild = FindVisualChild<UIChild>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            // Reached when obj has no children or no descendant of type UIChild.
            return null;
        }

        /// <summary>
        /// 从逻辑树中找出第一个子元素
        /// </summary>
        /// <typeparam name="UIChild">子元素类型</typeparam>
        /// <param name="obj">父级元素</param>
        /// <returns>第一个子元素</returns>
        public static UIChild FindLogicalChild<UIChild>(DependencyObject obj) where UIChild : DependencyObject
        {
            // Only the direct logical children are checked, with no recursion. Children that
            // aren't DependencyObjects, such as plain strings, never match because UIChild must
            // derive from DependencyObject.
            foreach (object child in LogicalTreeHelper.GetChildren(obj))
            {
                if (child is UIChild childOfChild)
                {
                    return childOfChild;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// bool 反转 Visibility
    /// </summary>
    class ReverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value 是从绑定的数据源取得的值  
            if (value is bool booleanValue)
            {
                // 此属性方便逆转值  
                return booleanValue ? Visibility.Collapsed : Visibility.Visible;
            }
            // Any value that isn't a bool, including null, leaves the element visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    class DoubleToPercentageConverter : IValueConverter
    {
        /// <summary>
        /// 双精度到百分比转换器
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域名称</param>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                // For 0.25 this gives 25%; ToString uses the current thread culture, not the
                // culture argument.
                return (doubleValue * 100.0).ToString() + "%";
            }
            throw new System.ArgumentException("value");
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = value as string;
            // Null, or text without a trailing %, fails this test; 25% becomes 25, parses, and
            // returns 0.25.
            if (text?.EndsWith("%") == true)
            {
                text = text.Substring(0, text.Length - 1);
                if (double.TryParse(text, out double doubleValue))
                {
                    return doubleValue / 100;
                }
            }
            // Reached when the % is missing or the number won't parse.
            throw new System.ArgumentException("value");
        }
    }

    class NullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-null value, even false or an empty string, gives true.
            return value != null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed removes the element from layout, unlike Hidden, which keeps its space.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
