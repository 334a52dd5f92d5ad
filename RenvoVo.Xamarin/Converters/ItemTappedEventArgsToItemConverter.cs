/*
 * Maps a value to the data item behind it: a Cell yields its BindingContext, tap event arguments
 * of a list or grid yield the tapped item, any other value yields null, and converting back always
 * yields null.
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
            if (value is GridTappedEventArgs gridTapped) return gridTapped.RowData;
            if (value is Syncfusion.ListView.XForms.ItemTappedEventArgs listTapped) return listTapped.ItemData;
            if (value is ItemTappedEventArgs itemTapped) return itemTapped.Item;

            // Any other input, including null, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => null;
    }
}
