/*
 * A multi-value converter that turns a bool and an int into the string "1" or "0". A switch read
 * once from the GroundAttact app setting can force "1".
 */
using System;
using UAV.Comms;
using System.Windows.Data;
using System.Linq;

namespace UAV.UAV_Ctrl
{
    class waypointTypeGroundAttackToVisibilityConverter : IMultiValueConverter{

        static int view = 0;

        static waypointTypeGroundAttackToVisibilityConverter() {
            try {
                // view stays 0 when the setting is non-numeric, because the exception is
                // swallowed.
                view = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["GroundAttact"]);
            } catch (Exception) {}
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Count() == 2) {

                // Returns "0" only when values[0] is true, values[1] is 0 and view is nonzero;
                // (true, 0) with view 1 gives "0". Values of other types make the casts throw.
                if( (!((bool)values[0])) || ((int)values[1]) != 0 || view == 0)
                    return "1";
                else
                    return "0";
            }else {
                return "1";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so this converter supports only bindings that never write back.
            throw new NotImplementedException();
        }
    }
}
