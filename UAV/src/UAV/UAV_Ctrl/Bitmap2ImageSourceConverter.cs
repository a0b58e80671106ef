/*
 * WPF binding converter that turns a System.Drawing Bitmap into a WPF image source through
 * CStaticResources.WPFImageFromBitmap; binding works one way only, because ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Drawing;
using System.Resources;
using UAV.Resources;

namespace UAV.UAV_Ctrl
{
    class Bitmap2ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return CStaticResources.WPFImageFromBitmap((Bitmap)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
