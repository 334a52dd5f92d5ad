/*
 * Maps a value to the data item behind it: a Cell yields its BindingContext, any other value
 * yields null, and converting back always yields null.
 */
using System;
using RenvoVo.Models;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.Converters
{
    public class ItemTappedEventArgsToItemConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Cell cell)
            {
                return cell.BindingContext;
            }

            // Any input that is not a Cell, including null, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => null;
    }
}
