// Stand-in for Syncfusion.Core.XForms (border, text input layout, gradient view, rotator) and the
// Syncfusion PDF types the notifications export names: plain Xamarin.Forms subclasses.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        /// <summary>
        /// The border colour and width are kept but never drawn, and CornerRadius is not applied
        /// either, unlike the real SfBorder, which draws them around its content.
        /// </summary>
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
    }
}

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled, Outlined, None }

    public class LabelStyle : BindableObject
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(LabelStyle), 0d);
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }

    /// <summary>Shows its input view; the hint and the rest only decorate it.</summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public View InputView { get => Content; set => Content = value; }
        /// <summary>
        /// The hint is stored but never shown, unlike the real layout, which draws it as a label
        /// above the input; the container type, character count and focus colour are only stored
        /// too.
        /// </summary>
        public string Hint { get; set; }
        public bool IsHintAlwaysFloated { get; set; }
        public ContainerType ContainerType { get; set; }
        public bool ShowCharCount { get; set; }
        public int CharMaxLength { get; set; }
        public Color FocusedColor { get; set; }
        public LabelStyle HintLabelStyle { get; set; }
    }
}

namespace Syncfusion.XForms.Graphics
{
    /// <summary>
    /// Draws no gradient, unlike the real view; it only hosts its content.
    /// </summary>
    public class SfGradientView : ContentView { }
}

namespace Syncfusion.SfRotator.XForms
{
    /// <summary>Shows one view per item of ItemsSource, made from ItemTemplate.</summary>
    public class SfRotator : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfRotator), null,
            propertyChanged: (b, o, n) => ((SfRotator)b).Fill());
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get; set; }

        private void Fill()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;
            // Every item gets its view at once, stacked one under another, whereas the real
            // rotator shows one item at a time.
            foreach (var item in ItemsSource)
            {
                var content = ItemTemplate.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}

namespace Syncfusion.Drawing
{
    public struct PointF
    {
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; }
        public float Y { get; }
    }
}

namespace Syncfusion.Pdf
{
    /// <summary>One page: lines of text drawn at a point.</summary>
    public class PdfPage
    {
        public List<string> Lines { get; } = new List<string>();
    }

    public class PdfPageCollection : List<PdfPage>
    {
        public new PdfPage Add() { var page = new PdfPage(); base.Add(page); return page; }
    }

    /// <summary>Writes its pages as a plain one-font PDF file.</summary>
    public class PdfDocument
    {
        public PdfPageCollection Pages { get; } = new PdfPageCollection();

        public void Save(Stream stream)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kids = new List<string>();
            foreach (var page in Pages)
            {
                var text = new StringBuilder("BT /F1 10 Tf 12 TL 20 800 Td");
                foreach (var line in page.Lines) text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
                text.Append(" ET");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                kids.Add($"{objects.Count} 0 R");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Close(bool completely) => Pages.Clear();
    }
}

namespace Syncfusion.XForms.Editors
{
    /// <summary>
    /// Shared base of the numeric stand-ins: an entry whose typed text, parsed and kept within
    /// Minimum and Maximum, becomes Value, and whose Value is shown as text.
    /// </summary>
    public class NumericEntry : Entry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(NumericEntry), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((NumericEntry)b).ShowValue());
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(NumericEntry), double.MinValue);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(NumericEntry), double.MaxValue);
        /// <summary>
        /// Stored only: the entry's own text alignment is never set from it, unlike the real
        /// control, which aligns its text by this value.
        /// </summary>
        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(NumericEntry), TextAlignment.Start);

        public NumericEntry()
        {
            Keyboard = Keyboard.Numeric;
            TextChanged += (s, e) =>
            {
                if (double.TryParse(e.NewTextValue, out var typed))
                    Value = System.Math.Min(Maximum, System.Math.Max(Minimum, typed));
            };
        }

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }

        private void ShowValue()
        {
            var shown = System.Convert.ToString(Value);
            if (!double.TryParse(Text, out var typed) || !Equals(typed, System.Convert.ToDouble(Value ?? 0d))) Text = shown;
        }
    }
}
