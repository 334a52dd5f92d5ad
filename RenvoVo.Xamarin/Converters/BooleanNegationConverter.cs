/*
 * Turns true into false and false into true, both ways.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.Converters
{
    public class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
