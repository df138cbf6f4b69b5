/*
 * Code-behind for a popup page that derives from Rg.Plugins.Popup's PopupPage, has its XAML
 * compiled at build time because of the XamlCompilation attribute, and is built with the
 * deposit's product, reference, dates, bank reference, folio, amount and charges.
 */
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Pages;
using XamarinTordaRioApp.Animations;
using System;
using Rg.Plugins.Popup.Services;
using XamarinTordaRioApp.AppCode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepositDetailDialog : PopupPage
    {
        #region Constructor
        public DepositDetailDialog(string strProduct, string strReference, string strDate,
            string strDatePayment, string strBankReference, string strFolio, decimal dcmAmount,
            decimal dcmChargeDeposit, decimal dcmIva, decimal dcmChargeTrx)
        {
            InitializeComponent();

            fTitle.Text = strProduct + " " + strReference;
            fDateAppliedTitle.Text = Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED_VALUE;
            fDateApplied.Text = strDate;
            fDateTitle.Text = Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT_VALUE;
            fDate.Text = strDatePayment;
            fBankReferenceTitle.Text = Dictionary.LABEL_BANK_REFERENCE_VALUE;
            fBankReference.Text = strBankReference;
            fFolioTitle.Text = Dictionary.LABEL_FOLIO_VALUE;
            fFolio.Text = strFolio;
            fAmountTitle.Text = Dictionary.LABEL_AMOUNT_VALUE;
            fAmount.Text = dcmAmount.ToString("c", Constants.cultureInfo);
            fChargeDepositTitle.Text = Dictionary.LABEL_PAYMENTS_DEPOSIT_CHARGE_VALUE;
            fChargeDeposit.Text = dcmChargeDeposit.ToString("c", Constants.cultureInfo);
            fIvaTitle.Text = Dictionary.LABEL_PAYMENTS_DEPOSIT_IVA_VALUE;
            fIva.Text = dcmIva.ToString("c", Constants.cultureInfo);
            fChargeTrxTitle.Text = Dictionary.LABEL_PAYMENTS_TRX_CHARGE_VALUE;
            fChargeTrx.Text = dcmChargeTrx.ToString("c", Constants.cultureInfo);
            fTotalTitle.Text = Dictionary.LABEL_PAYMENTS_TOTAL_DEPOSIT_VALUE;
            fTotal.Text = (dcmAmount - dcmChargeDeposit - dcmIva - dcmChargeTrx).ToString("c", Constants.cultureInfo);
            fSuccess.Text = Dictionary.LABEL_BUTTON_OK_VALUE;
        }

        void OnClose(object sender, EventArgs e) => PopupNavigation.Instance.PopAsync();
        #endregion


    }
}
