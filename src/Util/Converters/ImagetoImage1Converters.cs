/*
 * Binding converter that ignores the bound value and returns the application resource
 * PhoneLightThemeVisibility, cast to Visibility; converting back throws.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace PeopleGroup.Util.Converters
{
    public class ImagetoImage1Converters : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility)Application.Current.Resources["PhoneLightThemeVisibility"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
