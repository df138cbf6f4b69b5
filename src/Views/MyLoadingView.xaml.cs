/*
 * Builds the dimmed pop-up with a centered, already-running activity indicator from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLoadingView
    {
        public MyLoadingView()
        {
            InitializeComponent();
        }
    }
}
