/*
 * Lets staff pick a Bluetooth printer name from the list returned by the platform
 * IBlueToothPrinter service and save it in Utils.Settings.PrinterName. The label texts and any
 * saved name are loaded once, during construction. A tap on the field area fills deviceList, shows
 * the names in a list popup and copies the chosen name into the hidden etyPrinterID entry and the
 * visible etyPrinter box. Apply then saves whatever etyPrinterID holds. The tap, apply and back
 * handlers share the static Constants.OPEN_PAGE flag as a guard, and each of them does nothing
 * while it is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using Newtonsoft.Json;


namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintSettingsPage : ContentPage
    {
        private ApiService apiService;
        private DialogService dialogService;
        private NavigationService navigationService;

        private readonly IBlueToothPrinter _blueToothService;

        List<string> deviceList;
        string _selectedDevice;

        public PrintSettingsPage()
        {
            InitializeComponent();

            // The XAML overlay binds IsVisible to IsBusy, so the page must be its own binding
            // context for IsBusy changes to show or hide the busy layer.
            BindingContext = this;

            //Servicios
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

            _blueToothService = DependencyService.Get<IBlueToothPrinter>();

            //Inicializar varaibles
            deviceList = new List<string>();

            // InitialiceLabels contains no await, so it runs to completion synchronously before
            // Wait returns.
            InitialiceLabels().Wait();

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //Cambiar la pagina actual a principal.
            Constants.ACTUAL_PAGE = "MainPage";
        }

        private async Task InitialiceLabels()
        {
            lblPrintSettingsTitle.Text = Dictionary.LABEL_PRINT_SETTINGS_TITLE_VALUE;
            // The dictionary text holds literal backslash-n pairs, and Replace turns each pair
            // into a real line break. Two more line breaks are appended after the text.
            lblStepsConfiguration.Text = Dictionary.LABEL_PRINT_SETTINGS_STEPS_VALUE.Replace(@"\n", "\n") + "\n\n";
            btnApply.Text = Dictionary.LABEL_BUTTON_APPLY_CHANGES_VALUE;

            // With no saved printer, the visible box shows the select placeholder. Otherwise both
            // the hidden entry that Apply reads and the visible box get the saved name.
            if (String.IsNullOrEmpty(Utils.Settings.PrinterName))
            {
                etyPrinterID.Text = string.Empty;
                etyPrinter.Text = string.Empty;
                etyPrinter.Placeholder = Dictionary.LABEL_SELECT_VALUE;
            }
            else
            {
                etyPrinterID.Text = Utils.Settings.PrinterName;
                etyPrinter.Text = Utils.Settings.PrinterName;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // While the flag is set, taps are ignored. The finally block clears it even when the
            // device query throws.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    IsBusy = true;

                    if (deviceList.Count > 0)
                    {
                        // Clearing first keeps repeated taps from listing the same names twice.
                        deviceList.Clear();
                    }

                    foreach (var device in _blueToothService.GetDeviceList())
                    {
                        deviceList.Add(device);
                    }

                    if (deviceList.Count > 0)
                    {
                        //Mostrar el listado de los dispositivos
                        var result = await dialogService.ShowListViewPopup(JsonConvert.SerializeObject(deviceList), "PrintPage", string.Empty, false);

                        if (result != null)
                        {
                            ListProducts selectedItem = (ListProducts)result;

                            _selectedDevice = selectedItem.itemText;

                            // The hidden entry is what Apply saves, and the disabled visible box
                            // only mirrors it.
                            etyPrinterID.Text = _selectedDevice;
                            etyPrinter.Text = _selectedDevice;

                        }
                    }

                    else
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    }

                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_PRINT_SETTINGS_PRINTER_ERROR_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        private async void btnApply_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // An empty hidden entry shows the select-printer error instead of saving. This
                    // happens, for example, on first use when no printer has been tapped yet.
                    if (String.IsNullOrEmpty(etyPrinterID.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    }
                    else
                    {
                        IsBusy = true;

                        Utils.Settings.PrinterName = etyPrinterID.Text;
                    }

                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_PRINT_SETTINGS_APPLY_ERROR_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                // The flag is taken here, so a second press before the queued popup shows is
                // ignored. The question popup runs on the main thread after this method has
                // already returned. Only a yes answer calls Navigate, with an empty route and a
                // null argument.
                Constants.OPEN_PAGE = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

                    if (result)
                    {
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }
            // Returning true stops the system back action in every case, including while OPEN_PAGE
            // is set.
            return true;
        }
    }
}
