/*
 * A one-way value converter that maps a float wind speed to one of three shared, frozen brushes
 * for a binding's fill.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace WpfMap.Marker
{
    internal class WindVelFillConverter : IValueConverter
    {
        // Create brushes to return as needed.
        private static SolidColorBrush yellow;
        private static SolidColorBrush orange;
        private static SolidColorBrush red;

        // Static initializer to create the brushes.
        static WindVelFillConverter()
        {
            // Freezing makes the brushes unmodifiable and usable from any thread, so the single
            // static instances can be returned to every binding.
            yellow = new SolidColorBrush(Colors.Yellow);
            orange = new SolidColorBrush(Colors.Orange);
            red = new SolidColorBrush(Colors.Red);

            yellow.Freeze();
            orange.Freeze();
            red.Freeze();
        }

        public object Convert(object value, Type targetType,
                        object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-float value makes this cast throw. Speeds below 6.1 give yellow, 6.1
            // up to below 8.1 give orange, and 8.1 or more give red, so 7.0 gives orange; NaN
            // fails both tests and gives red.
            float windVel = (float)value;
            if (windVel < 6.1)
            {
                return yellow;
            }
            else if (windVel < 8.1)
            {
                return orange;
            }
            else
            {
                return red;
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // This always throws, so bindings that use this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
