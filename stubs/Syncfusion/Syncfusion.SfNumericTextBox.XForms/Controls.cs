// Stand-in for Syncfusion.SfNumericTextBox.XForms: a numeric entry.
using Xamarin.Forms;
using Syncfusion.XForms.Editors;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox : NumericEntry
    {
        /// <summary>
        /// Stored only; the real control limits shown decimal digits.
        /// </summary>
        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty = BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericTextBox), 2);
        public int MaximumNumberDecimalDigits { get => (int)GetValue(MaximumNumberDecimalDigitsProperty); set => SetValue(MaximumNumberDecimalDigitsProperty, value); }
    }
}
