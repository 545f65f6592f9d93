/*
 * Binding converter that shows an element only when the bound value has non-empty text; converting
 * back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PeopleGroup.Util.Converters
{
    public class StringToVisibilityConverter : IValueConverter
    {

        #region Convert

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // Any object is accepted through ToString. A string of spaces counts as non-empty, so
            // " " gives Visible; null and "" give Collapsed.
            string textValue = value.ToString();

            if (textValue != string.Empty)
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
