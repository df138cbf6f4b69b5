/*
 * Shows a centered spinner with a caption whose text and spinner size are set at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressPage : StackLayout
    {
        public ProgressPage()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates lblProcess, and replaces the
            // markup's caption.
            lblProcess.Text = AppCode.Dictionary.LABEL_PROCESSING_VALUE;
            // Any other platform keeps the indicator's default scale.
            if (Device.RuntimePlatform == "iOS")
            {
                this.aiProgress.Scale = 3;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                this.aiProgress.Scale = 1;
            }
        }
    }
}
