/*
 * Binding converter that makes a count visible only when it is positive; converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeopleGroup.Util.Converters
{
    public class IntToVisibilityConverter : IValueConverter
    {

        #region Convert

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int, otherwise the cast throws. For example, 3 gives
            // Visible, while 0 or -1 give Collapsed.
            int no = (int)value;

            if (no > 0)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        #endregion

        #region Convert Back

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();

        }

        #endregion
    }
}
