/*
 * Wraps the app's popup dialogs in one async method per dialog kind, built on the Rg.Plugins.Popup
 * navigation stack. Each method builds a dialog, turns off closing on a background tap and pushes
 * it with PopupNavigation.Instance. Methods that return an answer first put a fresh
 * TaskCompletionSource into a static field on AppCode.Constants, then await its task, so the
 * caller resumes only when that source gets a result. On an InvalidOperationException inside the
 * try, all but ShowProgressPopup pop every popup, set Constants.OPEN_PAGE to false and return a
 * fallback value.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using XamarinTordaRioApp.Views;

namespace XamarinTordaRioApp.Services
{
    public class DialogService
    {
        /// <summary>
        /// Loading popup from the latest ShowProgressPopup call; each call replaces it with a new
        /// instance, and it is null until the first call.
        /// </summary>
        public MyLoadingView progressPage;

        /// <summary>
        /// Shows a message with a single OK button and returns once the push completes, without
        /// waiting for the user to close it.
        /// </summary>
        public async Task ShowAlertPopup(string strMessage, string strTitle, string strType)
        {
            try
            {
                var dialog = new Views.Popups.AlertDialog(strTitle, strMessage, strType, "OK");
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                // Recovery when the push fails: clears every open popup, resets the shared
                // OPEN_PAGE flag and returns normally, so the caller sees no exception. The same
                // handling appears in every method below except ShowProgressPopup.
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

       

        /// <summary>
        /// Shows a titled image; strSource goes to the dialog unchanged.
        /// </summary>
        public async Task ShowImagePopup(string strTitle, string strSource)
        {
            try
            {
                var dialog = new Views.Popups.ImageDialog(strTitle, strSource);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// The ticket and ticket-detail popups take the same three strings but build different
        /// dialog types.
        /// </summary>
        public async Task ShowTicketPopup(string strMessage, string strFolio, string strTicketType)
        {
            try
            {
                var dialog = new Views.Popups.TicketDialog(strMessage, strFolio, strTicketType);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

        public async Task ShowTicketDetailsPopup(string strMessage, string strFolio, string strTicketType)
        {
            try
            {
                var dialog = new Views.Popups.TicketDetailsDialog(strMessage, strFolio, strTicketType);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Asks whether to close the app and returns the bool later set on Constants.TCS, or false
        /// if the push fails.
        /// </summary>
        public async Task<bool> ShowCloseAppPopup()
        {
            try
            {
                // Replaced before the push because an earlier popup may already have completed the
                // shared source, and awaiting a completed source would return its old answer at
                // once.
                AppCode.Constants.TCS = new TaskCompletionSource<bool>();
                var dialog = new Views.Popups.CloseAppDialog();
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                // Suspends until a result is set on this source; nothing in this method sets it.
                return await AppCode.Constants.TCS.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            // Reached only through the catch, so a failed push reads as a negative answer.
            return false;
        }

        /// <summary>
        /// Same flow as ShowCloseAppPopup, with caller-supplied title, message and button captions.
        /// It shares Constants.TCS, so a second bool popup opened before the first is answered
        /// replaces the source that the field points to.
        /// </summary>
        public async Task<bool> ShowQuestionPopup(string strMessage, string strTitle, string strBtnOk, string strBtnCancel)
        {
            try
            {
                AppCode.Constants.TCS = new TaskCompletionSource<bool>();
                var dialog = new Views.Popups.QuestionDialog(strTitle, strMessage, strBtnOk, strBtnCancel);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCS.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            return false;
        }

        /// <summary>
        /// Session prompt; its result comes from Constants.TCS, like the other bool dialogs.
        /// </summary>
        public async Task<bool> ShowSessionPopup()
        {
            try
            {
                AppCode.Constants.TCS = new TaskCompletionSource<bool>();
                var dialog = new Views.Popups.SessionDialog();
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCS.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            return false;
        }

        /// <summary>
        /// Shows a list picker and returns the object set on Constants.TCSJSONLISTVIEW, or null
        /// after a failed push; swShowFind defaults to false and is passed through to the dialog.
        /// </summary>
        public async Task<object> ShowListViewPopup(string strSource, string strPage, string strCode, bool swShowFind = false)
        {
            try
            {
                AppCode.Constants.TCSJSONLISTVIEW = new TaskCompletionSource<object>();
                var dialog = new Views.Popups.ListViewDialog(strSource, strPage, strCode, swShowFind);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCSJSONLISTVIEW.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            return null;
        }

        /// <summary>
        /// Language list variant; it shares TCSJSONLISTVIEW with ShowListViewPopup.
        /// </summary>
        public async Task<object> ShowListViewLangPopup(string strLanguage)
        {
            try
            {
                AppCode.Constants.TCSJSONLISTVIEW = new TaskCompletionSource<object>();
                var dialog = new Views.Popups.ListViewLangDialog(strLanguage);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCSJSONLISTVIEW.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            return null;
        }

        /// <summary>
        /// Text prompt that returns the string set on Constants.TCSSTRING; strPage is passed
        /// through to the dialog unchanged.
        /// </summary>
        public async Task<string> ShowPromptPopup(string strTitle, string strMenssage, string strPage)
        {
            try
            {
                AppCode.Constants.TCSSTRING = new TaskCompletionSource<string>();
                var dialog = new Views.Popups.PromptDialog(strTitle, strMenssage, strPage);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCSSTRING.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }

            // The fallback here is string.Empty, while the two prompts below return null, so
            // callers that handle all three should test with string.IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// E-mail prompt; on failure it returns null from inside the catch.
        /// </summary>
        public async Task<string> ShowPromptEmailPopup(string strTitle, string strMenssage)
        {
            try
            {
                AppCode.Constants.TCSSTRING = new TaskCompletionSource<string>();
                var dialog = new Views.Popups.PromptEmailDialog(strTitle, strMenssage);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCSSTRING.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false; return null;
            }
        }

        /// <summary>
        /// Passes the product text to the items dialog and returns the string later set on
        /// TCSSTRING, or null on failure.
        /// </summary>
        public async Task<string> ShowEcogasPopup(string strProducts)
        {
            try
            {
                AppCode.Constants.TCSSTRING = new TaskCompletionSource<string>();
                var dialog = new Views.Popups.EcogasItemsDialog(strProducts);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
                return await AppCode.Constants.TCSSTRING.Task;
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false; 
                return null;
            }
        }
        
        /// <summary>
        /// The ten values are handed to the dialog positionally in the order received, so swapping
        /// two decimals here swaps them on screen.
        /// </summary>
        public async Task ShowDepositDetailsPopup(string strProduct, string strReference, string strDate, 
            string strDatePayment, string strBankReference, string strFolio, decimal dcmAmount, 
            decimal dcmChargeDeposit, decimal dcmIva, decimal dcmChargeTrx)
        {
            try
            {
                var dialog = new Views.Popups.DepositDetailDialog(strProduct,strReference,strDate,
                    strDatePayment, strBankReference, strFolio, dcmAmount, dcmChargeDeposit, dcmIva, dcmChargeTrx);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Returns once the notification is pushed, not when it is closed.
        /// </summary>
        public async Task ShowNotificationPopup(string strTitle, string strMessage, string strImage)
        {
            try
            {
                var dialog = new Views.Popups.NotificationDialog(strTitle, strMessage, strImage);
                dialog.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(dialog, true);
            }
            catch (InvalidOperationException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                AppCode.Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Pushes a fresh loading popup and records it in progressPage. On an
        /// InvalidOperationException it returns without popping other popups or touching OPEN_PAGE,
        /// and progressPage still refers to the new instance.
        /// </summary>
        public async Task ShowProgressPopup()
        {
            try
            {
                progressPage = new MyLoadingView();
                progressPage.CloseWhenBackgroundIsClicked = false;
                // Animation is off here, unlike the other pushes.
                await PopupNavigation.Instance.PushAsync(progressPage, false);
            }
            catch (InvalidOperationException ex)
            {

            }
        }
    }
}
