/*
 * Returns "0" only when the first bound value is true and the second is the int 0. It returns "1"
 * for any other pair, or when the array is null or not exactly two long.
 */
using System;
using UAV.Comms;
using System.Windows.Data;
using System.Linq;

namespace UAV.UAV_Ctrl
{
    class waypointTypeToVisibilityConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Count() == 2) {

                if( (!((bool)values[0])) || ((int)values[1]) != 0)
                    return "1";
                else
                    return "0";
            }else {
                return "1";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so the converter works only in one-way bindings.
            throw new NotImplementedException();
        }
    }
}
