/*
 * Lays out the logo image, vertically centered; the markup holds everything, so construction only
 * loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace XamarinTordaRioApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressLoginPage : StackLayout
    {
        public ProgressLoginPage()
        {
            InitializeComponent();
        }
    }
}
