/*
 * Code-behind whose constructor fills this resource dictionary from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTheme : ResourceDictionary
    {
        public CustomTheme()
        {
            // Loads every XAML key; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
