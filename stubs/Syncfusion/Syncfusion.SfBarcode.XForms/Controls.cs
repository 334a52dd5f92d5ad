// Stand-in for Syncfusion.SfBarcode.XForms: a label that shows the text the barcode encodes.
using Xamarin.Forms;

namespace Syncfusion.SfBarcode.XForms
{
    public enum BarcodeType { QR, Code128 }

    public class SfBarcode : Label
    {
        public double BarcodeHeight { get; set; }
        public BarcodeType BarcodeType { get; set; }
        public string Placeholder { get; set; }
    }
}
