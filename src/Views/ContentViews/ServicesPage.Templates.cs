/*
 * Builds the row template for the services list: each row is a label bound to the item's
 * "itemText" inside a padded stack layout wrapped in a ViewCell.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public partial class ServicesPage : Xamarin.Forms.ContentPage
    {
        #region Templates
        /// <summary>
        /// Plantilla visual de cada renglón de la lista de servicios
        /// </summary>
        DataTemplate CreateServiceItemTemplate()
        {
            // The factory runs once for each row created, so every row gets its own label and
            // layout.
            return new DataTemplate(() =>
            {
                //texto del servicio centrado verticalmente
                var lblItem = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // The binding resolves against each row's list item, so items need an itemText
                // property.
                lblItem.SetBinding(Label.TextProperty, "itemText");

                // Padding is left, top, right, bottom: 20 at the sides, 10 above and below.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(20, 10, 20, 10),
                        Children = { lblItem }
                    }
                };
            });
        }
        #endregion
    }
}
