// Stand-in for ZXing.Net.Mobile and its Forms views: the scanners hand back the text in
// TORDARIO_SCAN_TEXT (as a barcode of the format named by TORDARIO_SCAN_FORMAT, CODE_128 when
// unset; no result when the text is unset), and the barcode image view really encodes its value
// with ZXing.Net into a BitMatrix.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public Task<Result> Scan()
        {
            return Task.FromResult(Read());
        }

        /// <summary>What the camera sees: the code in the environment, or null.</summary>
        internal static Result Read()
        {
            string text = Environment.GetEnvironmentVariable("TORDARIO_SCAN_TEXT");
            if (text == null)
            {
                return null;
            }
            string name = Environment.GetEnvironmentVariable("TORDARIO_SCAN_FORMAT");
            var format = string.IsNullOrEmpty(name) ? BarcodeFormat.CODE_128 : Enum.Parse<BarcodeFormat>(name, true);
            return new Result(text, null, null, format);
        }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    /// <summary>A scanning page: once on screen it scans, raising OnScanResult for a code read.</summary>
    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
            var result = ZXing.Mobile.MobileBarcodeScanner.Read();
            if (result != null && IsScanning)
            {
                OnScanResult?.Invoke(result);
            }
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            base.OnDisappearing();
        }
    }

    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty =
            BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), string.Empty,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

        public static readonly BindableProperty BarcodeOptionsProperty =
            BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode(),
                defaultValueCreator: b => new EncodingOptions());

        public BarcodeFormat BarcodeFormat
        {
            get { return (BarcodeFormat)GetValue(BarcodeFormatProperty); }
            set { SetValue(BarcodeFormatProperty, value); }
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        /// <summary>Size and margin of the code; changes to its fields apply at the next encode.</summary>
        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        /// <summary>The modules of the encoded BarcodeValue (true = dark), null while there is no value.</summary>
        public BitMatrix Matrix { get; private set; }

        private void Encode()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                Matrix = null;
                return;
            }
            var writer = new BarcodeWriterGeneric { Format = BarcodeFormat, Options = BarcodeOptions };
            Matrix = writer.Encode(BarcodeValue);
        }
    }
}
