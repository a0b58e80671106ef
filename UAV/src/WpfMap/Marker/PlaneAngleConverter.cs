/*
 * Negates a boxed double for a one-way binding, so 30 becomes -30. The input must be a double for
 * the cast to succeed, and converting back throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WpfMap.Marker
{
    class PlaneAngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return -(double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
