/*
 * Loads the display text for each of a fixed set of keys by awaiting SetLabel once per key and
 * writing the result into the Dictionary member with the same name plus _VALUE. A single method
 * holds the whole list and runs the calls strictly one after another, so the members change one by
 * one in list order while it runs. Nothing here reads a _VALUE member back; pages read them
 * afterwards. A caller has to let the returned Task finish before every member is known to hold
 * the result of this run. A failure part way leaves the members further down the list as they
 * were.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Services
{
    public partial class ApiService
    {
        /// <summary>
        /// Returns a Task that completes only after all 274 SetLabel calls have returned and their
        /// results have been stored. Each await waits for its own call before the next line starts.
        /// The calls therefore never overlap, and the total time is the sum of the single calls: if
        /// each took about 50 ms, the whole method would take about 274 × 50 = 13,700 ms. If any
        /// call throws, the method stops at that line, no later line runs, and the exception faults
        /// the returned Task.
        /// </summary>
        public async Task SetLabels()
        {
            // Every line has the same shape: the key member goes in, and the awaited result is
            // written to the member with that name plus _VALUE. Here the result for LABEL_WELCOME
            // goes into LABEL_WELCOME_VALUE. The write happens only after the await resumes, so
            // the member keeps its earlier content while the call is still pending.
            Dictionary.LABEL_WELCOME_VALUE = await SetLabel(Dictionary.LABEL_WELCOME);
            Dictionary.LABEL_TAE_VALUE = await SetLabel(Dictionary.LABEL_TAE);
            Dictionary.LABEL_SERVICES_VALUE = await SetLabel(Dictionary.LABEL_SERVICES);
            Dictionary.LABEL_OTHER_SERVICES_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES);
            Dictionary.LABEL_PAYMENTS_QR_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR);
            Dictionary.LABEL_REPORTS_VALUE = await SetLabel(Dictionary.LABEL_REPORTS);
            // Each await hands control back to the caller while its call is pending, so a page can
            // read these members in the middle of a run. For example, after this line finishes but
            // before the next one does, LABEL_REGISTER_VALUE already holds the new result while
            // LABEL_TRANSFER_VALUE still holds whatever it held before. Readers see this mix of
            // old and new texts until the method finishes.
            Dictionary.LABEL_REGISTER_VALUE = await SetLabel(Dictionary.LABEL_REGISTER);
            Dictionary.LABEL_TRANSFER_VALUE = await SetLabel(Dictionary.LABEL_TRANSFER);
            Dictionary.LABEL_SALES_VALUE = await SetLabel(Dictionary.LABEL_SALES);
            Dictionary.LABEL_TRANSACTIONS_VALUE = await SetLabel(Dictionary.LABEL_TRANSACTIONS);
            Dictionary.LABEL_TRANSFER_RECEIVED_VALUE = await SetLabel(Dictionary.LABEL_TRANSFER_RECEIVED);
            Dictionary.LABEL_CURRENT_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_CURRENT_BALANCE);
            Dictionary.LABEL_CURRENT_BALANCE_TOKA_VALUE = await SetLabel(Dictionary.LABEL_CURRENT_BALANCE_TOKA);
            Dictionary.LABEL_LOGOUT_VALUE = await SetLabel(Dictionary.LABEL_LOGOUT);
            // The key on the right and the member on the left must share a stem, and the compiler
            // does not check that. Writing the LABEL_PHONE key into LABEL_BRAND_VALUE would still
            // build as long as the types fit, and the brand slot would then show the phone text
            // without any error. To add a text, add both members to Dictionary and one line here
            // with matching names.
            Dictionary.LABEL_PHONE_VALUE = await SetLabel(Dictionary.LABEL_PHONE);
            Dictionary.LABEL_BRAND_VALUE = await SetLabel(Dictionary.LABEL_BRAND);
            Dictionary.LABEL_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_AMOUNT);
            Dictionary.LABEL_ADEUDO_VALUE = await SetLabel(Dictionary.LABEL_ADEUDO);
            Dictionary.LABEL_COMMISSION_VALUE = await SetLabel(Dictionary.LABEL_COMMISSION);
            Dictionary.LABEL_TOTAL_VALUE = await SetLabel(Dictionary.LABEL_TOTAL);
            Dictionary.LABEL_FOLIO_VALUE = await SetLabel(Dictionary.LABEL_FOLIO);
            Dictionary.LABEL_NAME_VALUE = await SetLabel(Dictionary.LABEL_NAME);
            // Results are stored exactly as they come back. There is no check for null, empty or
            // whitespace, and no trimming. If the call for LABEL_USER came back empty,
            // LABEL_USER_VALUE would become empty too, and any fallback text has to come from
            // outside this method.
            Dictionary.LABEL_USER_VALUE = await SetLabel(Dictionary.LABEL_USER);
            Dictionary.LABEL_PASSWORD_VALUE = await SetLabel(Dictionary.LABEL_PASSWORD);
            Dictionary.LABEL_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_EMAIL);
            Dictionary.LABEL_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_BALANCE);
            Dictionary.LABEL_LANGUAGE_VALUE = await SetLabel(Dictionary.LABEL_LANGUAGE);
            Dictionary.LABEL_SELECT_VALUE = await SetLabel(Dictionary.LABEL_SELECT);
            // When a call throws, the lines before it have already written their new results and
            // the lines after it never run. A failure at this line, for instance, leaves
            // LABEL_WELCOME_VALUE through LABEL_SELECT_VALUE updated. LABEL_ERROR_VALUE and every
            // member below it keep their earlier content, so texts from two languages can end up
            // side by side.
            Dictionary.LABEL_ERROR_VALUE = await SetLabel(Dictionary.LABEL_ERROR);
            Dictionary.LABEL_INFO_VALUE = await SetLabel(Dictionary.LABEL_INFO);
            Dictionary.LABEL_ERROR_TRANSACTION_VALUE = await SetLabel(Dictionary.LABEL_ERROR_TRANSACTION);
            Dictionary.LABEL_SUCCESS_TRANSACTION_VALUE = await SetLabel(Dictionary.LABEL_SUCCESS_TRANSACTION);
            Dictionary.LABEL_QUESTION_VALUE = await SetLabel(Dictionary.LABEL_QUESTION);
            Dictionary.LABEL_SWITCH_NOT_FORGOT_USERNAME_VALUE = await SetLabel(Dictionary.LABEL_SWITCH_NOT_FORGOT_USERNAME);
            Dictionary.LABEL_SWITCH_NOT_FORGOT_SESSION_VALUE = await SetLabel(Dictionary.LABEL_SWITCH_NOT_FORGOT_SESSION);
            Dictionary.LABEL_NUMBER_PHONE_VALUE = await SetLabel(Dictionary.LABEL_NUMBER_PHONE);
            Dictionary.LABEL_AMOUNT_TAE_VALUE = await SetLabel(Dictionary.LABEL_AMOUNT_TAE);
            Dictionary.LABEL_NO_SERVICES_VALUE = await SetLabel(Dictionary.LABEL_NO_SERVICES);
            Dictionary.LABEL_MORE_SERVICES_VALUE = await SetLabel(Dictionary.LABEL_MORE_SERVICES);
            Dictionary.LABEL_SEARCH_SERVICE_VALUE = await SetLabel(Dictionary.LABEL_SEARCH_SERVICE);
            Dictionary.LABEL_ENTER_REFERENCE_VALUE = await SetLabel(Dictionary.LABEL_ENTER_REFERENCE);
            Dictionary.LABEL_ENTER_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_ENTER_AMOUNT);
            // A line's place in this list decides only when its member is written and whether it
            // gets written after an earlier failure. No line here reads a _VALUE member written by
            // another line, so moving a line does not change what it receives.
            Dictionary.LABEL_ENTER_DV_VALUE = await SetLabel(Dictionary.LABEL_ENTER_DV);
            Dictionary.LABEL_ACCOUNT_VALUE = await SetLabel(Dictionary.LABEL_ACCOUNT);
            Dictionary.LABEL_COMPANY_VALUE = await SetLabel(Dictionary.LABEL_COMPANY);
            Dictionary.LABEL_CLIENT_VALUE = await SetLabel(Dictionary.LABEL_CLIENT);
            Dictionary.LABEL_ALIAS_CLIENT_VALUE = await SetLabel(Dictionary.LABEL_ALIAS_CLIENT);
            Dictionary.LABEL_DEVICE_VERSION_VALUE = await SetLabel(Dictionary.LABEL_DEVICE_VERSION);
            Dictionary.LABEL_DEPOSIT_DATA_VALUE = await SetLabel(Dictionary.LABEL_DEPOSIT_DATA);
            Dictionary.LABEL_DATE_VALUE = await SetLabel(Dictionary.LABEL_DATE);
            Dictionary.LABEL_TIME_VALUE = await SetLabel(Dictionary.LABEL_TIME);
            Dictionary.LABEL_PROOF_VALUE = await SetLabel(Dictionary.LABEL_PROOF);
            Dictionary.LABEL_CAPTURE_PROOF_VALUE = await SetLabel(Dictionary.LABEL_CAPTURE_PROOF);
            Dictionary.LABEL_CUTOFF_DATE_VALUE = await SetLabel(Dictionary.LABEL_CUTOFF_DATE);
            Dictionary.LABEL_DESCRIPTION_VALUE = await SetLabel(Dictionary.LABEL_DESCRIPTION);
            // The key here is LABEL_VALUE, so adding the suffix gives LABEL_VALUE_VALUE. Both
            // names must stay exactly as they are for the pair to match.
            Dictionary.LABEL_VALUE_VALUE = await SetLabel(Dictionary.LABEL_VALUE);
            Dictionary.LABEL_NO_DATA_VALUE = await SetLabel(Dictionary.LABEL_NO_DATA);
            Dictionary.LABEL_REFERENCE_VALUE = await SetLabel(Dictionary.LABEL_REFERENCE);
            Dictionary.LABEL_PRODUCT_VALUE = await SetLabel(Dictionary.LABEL_PRODUCT);
            Dictionary.LABEL_FATHER_NAME_VALUE = await SetLabel(Dictionary.LABEL_FATHER_NAME);
            Dictionary.LABEL_NAME_SALE_VALUE = await SetLabel(Dictionary.LABEL_NAME_SALE);
            Dictionary.LABEL_START_DATE_VALUE = await SetLabel(Dictionary.LABEL_START_DATE);
            Dictionary.LABEL_END_DATE_VALUE = await SetLabel(Dictionary.LABEL_END_DATE);
            Dictionary.LABEL_TODAY_VALUE = await SetLabel(Dictionary.LABEL_TODAY);
            Dictionary.LABEL_YESTERDAY_VALUE = await SetLabel(Dictionary.LABEL_YESTERDAY);
            Dictionary.LABEL_OTHER_DAY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_DAY);
            Dictionary.LABEL_NOMINAL_SALE_VALUE = await SetLabel(Dictionary.LABEL_NOMINAL_SALE);
            Dictionary.LABEL_TRANSFERS_OUT_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_OUT);
            Dictionary.LABEL_TRANSFERS_IN_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_IN);
            Dictionary.LABEL_DISCOUNT_SALE_VALUE = await SetLabel(Dictionary.LABEL_DISCOUNT_SALE);
            Dictionary.LABEL_CHILD_EARNINGS_VALUE = await SetLabel(Dictionary.LABEL_CHILD_EARNINGS);
            Dictionary.LABEL_ACUMULATED_CHILD_EARNINGS_VALUE = await SetLabel(Dictionary.LABEL_ACUMULATED_CHILD_EARNINGS);
            // The LABEL_BUTTON_ keys start here and run through LABEL_BUTTON_GENERATE. A few more
            // button keys appear further down. The grouping follows the prefix only and does not
            // affect behaviour.
            Dictionary.LABEL_BUTTON_SEND_UPPER_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SEND_UPPER);
            Dictionary.LABEL_BUTTON_APPLY_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_APPLY);
            Dictionary.LABEL_BUTTON_OK_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_OK);
            Dictionary.LABEL_BUTTON_CANCEL_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_CANCEL);
            Dictionary.LABEL_BUTTON_BACK_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_BACK);
            Dictionary.LABEL_BUTTON_SEND_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SEND);
            Dictionary.LABEL_BUTTON_CAPTURE_DEPOSIT_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_CAPTURE_DEPOSIT);
            Dictionary.LABEL_BUTTON_SELECT_DEPOSIT_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SELECT_DEPOSIT);
            Dictionary.LABEL_BUTTON_CLOSE_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_CLOSE);
            Dictionary.LABEL_BUTTON_SEND_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SEND_EMAIL);
            Dictionary.LABEL_BUTTON_SEE_TICKET_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SEE_TICKET);
            Dictionary.LABEL_BUTTON_YES_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_YES);
            Dictionary.LABEL_BUTTON_NO_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_NO);
            // SINGIN is spelled the way the Dictionary members are named. Renaming only one side
            // breaks the build, so both must change together.
            Dictionary.LABEL_BUTTON_SINGIN_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SINGIN);
            Dictionary.LABEL_BUTTON_OTHER_USERNAME_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_OTHER_USERNAME);
            Dictionary.LABEL_BUTTON_HELP_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_HELP);
            Dictionary.LABEL_BUTTON_NEXT_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_NEXT);
            Dictionary.LABEL_BUTTON_APPLY_CHANGES_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_APPLY_CHANGES);
            Dictionary.LABEL_BUTTON_GENERATE_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_GENERATE);
            // If SetLabels runs twice at the same time, for example when the language is changed
            // again before the first run ends, both runs write these same members in turn. Each
            // member ends up with the result from whichever run's call for that line finished
            // last. The two languages can therefore end up mixed across members.
            Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE);
            Dictionary.LABEL_QUESTION_TAE_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_TAE);
            Dictionary.LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE);
            Dictionary.LABEL_QUESTION_SERVICES_SEND_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_SERVICES_SEND);
            Dictionary.LABEL_PROMPT_AMOUNT_TITLE_VALUE = await SetLabel(Dictionary.LABEL_PROMPT_AMOUNT_TITLE);
            Dictionary.LABEL_PROMPT_AMOUNT_MESSAGE_VALUE = await SetLabel(Dictionary.LABEL_PROMPT_AMOUNT_MESSAGE);
            Dictionary.LABEL_ERROR_CONFIGURATION_VALUE = await SetLabel(Dictionary.LABEL_ERROR_CONFIGURATION);
            Dictionary.LABEL_ERROR_NOTIFICATIONS_VALUE = await SetLabel(Dictionary.LABEL_ERROR_NOTIFICATIONS);
            Dictionary.LABEL_ERROR_CULTURE_VALUE = await SetLabel(Dictionary.LABEL_ERROR_CULTURE);
            Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_ERROR_CURRENT_BALANCE);
            Dictionary.LABEL_LOGIN_ERROR_USERNAME_VALUE = await SetLabel(Dictionary.LABEL_LOGIN_ERROR_USERNAME);
            Dictionary.LABEL_LOGIN_ERROR_SINGIN_VALUE = await SetLabel(Dictionary.LABEL_LOGIN_ERROR_SINGIN);
            // The PROFILE_ keys here, and DEPOSIT_POPUP_SUCCESS further down, do not start with
            // LABEL_ but follow the same key-to-_VALUE rule. A search for LABEL_ alone will miss
            // them when checking which texts are loaded.
            Dictionary.PROFILE_LABEL_ENGLISH_VALUE = await SetLabel(Dictionary.PROFILE_LABEL_ENGLISH);
            Dictionary.PROFILE_LABEL_SPANISH_VALUE = await SetLabel(Dictionary.PROFILE_LABEL_SPANISH);
            Dictionary.PROFILE_TITLE_VALUE = await SetLabel(Dictionary.PROFILE_TITLE);
            Dictionary.LABEL_LOGIN_ERROR_AUTHORIZATION_CODE_VALUE = await SetLabel(Dictionary.LABEL_LOGIN_ERROR_AUTHORIZATION_CODE);
            Dictionary.LABEL_LOGIN_ERROR_GET_INFORMATION_VALUE = await SetLabel(Dictionary.LABEL_LOGIN_ERROR_GET_INFORMATION);
            Dictionary.LABEL_LOGIN_ERROR_GET_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_LOGIN_ERROR_GET_PRODUCTS);
            Dictionary.LABEL_TAE_ERROR_BRAND_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_BRAND);
            Dictionary.LABEL_TAE_ERROR_PACKAGE_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_PACKAGE);
            Dictionary.LABEL_TAE_ERROR_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_PRODUCTS);
            Dictionary.LABEL_TAE_ERROR_PHONE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_PHONE_EMPTY);
            Dictionary.LABEL_TAE_ERROR_PHONE_LENGHT_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_PHONE_LENGHT);
            Dictionary.LABEL_TAE_ERROR_BRAND_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_BRAND_EMPTY);
            Dictionary.LABEL_TAE_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_TAE_ERROR_SEND_TRANSACTION_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_SEND_TRANSACTION);
            Dictionary.LABEL_SERVICES_ERROR_VALIDATE_REFERENCE_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_VALIDATE_REFERENCE);
            Dictionary.LABEL_SERVICES_ERROR_FEE_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_FEE);
            Dictionary.LABEL_SERVICES_ERROR_BRAND_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_BRAND);
            Dictionary.LABEL_SERVICES_ERROR_DV_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_DV_PRODUCTS);
            Dictionary.LABEL_SERVICES_ERROR_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_PRODUCTS);
            Dictionary.LABEL_SERVICES_ERROR_REFERENCE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_REFERENCE_EMPTY);
            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_SERVICES_ERROR_DV_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_DV_EMPTY);
            Dictionary.LABEL_SERVICES_ERROR_BRAND_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_BRAND_EMPTY);
            Dictionary.LABEL_SERVICES_ERROR_NEXT_STEP_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_NEXT_STEP);
            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO);
            Dictionary.LABEL_SERVICES_ERROR_CODE_QR_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_CODE_QR);
            Dictionary.LABEL_SERVICES_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_SEND);
            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT);
            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_PROMPT_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_PROMPT);
            Dictionary.LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT);
            Dictionary.LABEL_REPORTS_ERROR_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_BALANCE);
            Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE);
            Dictionary.LABEL_REPORTS_ERROR_DATES_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_DATES);
            Dictionary.LABEL_REPORTS_ERROR_END_DATE_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_END_DATE);
            Dictionary.LABEL_REPORTS_ERROR_SALES_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_SALES);
            Dictionary.LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION);
            Dictionary.LABEL_REPORTS_ERROR_TYPE_TRANSACTION_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_TYPE_TRANSACTION);
            Dictionary.LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID);
            Dictionary.LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID);
            Dictionary.DEPOSIT_POPUP_SUCCESS_VALUE = await SetLabel(Dictionary.DEPOSIT_POPUP_SUCCESS);
            Dictionary.LABEL_HOME_VALUE = await SetLabel(Dictionary.LABEL_HOME);
            Dictionary.LABEL_AVAILABLE_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_AVAILABLE_BALANCE);
            Dictionary.LABEL_SEARCH_CLIENT_VALUE = await SetLabel(Dictionary.LABEL_SEARCH_CLIENT);
            Dictionary.LABEL_CLIENT_BALANCE_VALUE = await SetLabel(Dictionary.LABEL_CLIENT_BALANCE);
            Dictionary.LABEL_ENTER_DESCRIPTION_VALUE = await SetLabel(Dictionary.LABEL_ENTER_DESCRIPTION);
            Dictionary.LABEL_TRANSFERS_ERROR_CLIENT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_CLIENT_EMPTY);
            Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY);
            Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_ZERO_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_ZERO);
            Dictionary.LABEL_QUESTION_TRANSFERS_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_TRANSFERS);
            // Keys are not grouped strictly by prefix. LABEL_TAE_ERROR_SELECT_AMOUNT sits among
            // the transfer keys, far from the other LABEL_TAE_ERROR_ lines above, and
            // LABEL_SERVICES_ERROR_MINIMUM_AMOUNT further down is placed the same way. To check
            // whether a key is loaded, search the whole method rather than one block.
            Dictionary.LABEL_TAE_ERROR_SELECT_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_TAE_ERROR_SELECT_AMOUNT);
            Dictionary.LABEL_TRANSFERS_ERROR_CLIENTS_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_CLIENTS);
            Dictionary.LABEL_TRANSFERS_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_TRANSFERS_ERROR_SEND);
            Dictionary.LABEL_PROFILE_ERROR_LANGUAGE_VALUE = await SetLabel(Dictionary.LABEL_PROFILE_ERROR_LANGUAGE);
            Dictionary.LABEL_ENTER_FOLIO_VALUE = await SetLabel(Dictionary.LABEL_ENTER_FOLIO);
            Dictionary.LABEL_DEPOSIT_DATE_VALUE = await SetLabel(Dictionary.LABEL_DEPOSIT_DATE);
            Dictionary.LABEL_DEPOSIT_TIME_VALUE = await SetLabel(Dictionary.LABEL_DEPOSIT_TIME);
            Dictionary.LABEL_DEPOSITS_ERROR_DATE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_DATE_EMPTY);
            Dictionary.LABEL_DEPOSITS_ERROR_TIME_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_TIME_EMPTY);
            Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_DEPOSITS_ERROR_FOLIO_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_FOLIO_EMPTY);
            Dictionary.LABEL_DEPOSITS_ERROR_PROOF_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_PROOF_EMPTY);
            Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_ZERO_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_ZERO);
            Dictionary.LABEL_DEPOSITS_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_SEND);
            Dictionary.LABEL_DEPOSITS_ERROR_CAMERA_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_CAMERA);
            Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO);
            Dictionary.LABEL_DEPOSITS_ERROR_SELECT_PHOTO_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_SELECT_PHOTO);
            Dictionary.LABEL_QUESTION_DEPOSITS_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_DEPOSITS);
            // LABEL_DEPOSITS_IMAGE_URL goes through the same call and is stored unchanged, like
            // every other result. This method treats it no differently from display text.
            Dictionary.LABEL_DEPOSITS_IMAGE_URL_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_IMAGE_URL);
            Dictionary.LABEL_DEPOSITS_ERROR_SELECT_DATE_VALUE = await SetLabel(Dictionary.LABEL_DEPOSITS_ERROR_SELECT_DATE);
            Dictionary.LABEL_SUCCESS_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_SUCCESS_EMAIL);
            Dictionary.LABEL_RECHARGE_VALUE = await SetLabel(Dictionary.LABEL_RECHARGE);
            Dictionary.LABEL_PROCESSING_VALUE = await SetLabel(Dictionary.LABEL_PROCESSING);
            Dictionary.LABEL_SEARCH_LISTVIEW_VALUE = await SetLabel(Dictionary.LABEL_SEARCH_LISTVIEW);
            Dictionary.LABEL_ENTER_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_ENTER_EMAIL);
            Dictionary.LABEL_ERROR_EMAIL_INVALID_VALUE = await SetLabel(Dictionary.LABEL_ERROR_EMAIL_INVALID);
            Dictionary.LABEL_ERROR_EMAIL_SEND_VALUE = await SetLabel(Dictionary.LABEL_ERROR_EMAIL_SEND);
            Dictionary.LABEL_ERROR_TICKET_DETAILS_VALUE = await SetLabel(Dictionary.LABEL_ERROR_TICKET_DETAILS);
            Dictionary.LABEL_REGISTER_EMAIL_TITLE_VALUE = await SetLabel(Dictionary.LABEL_REGISTER_EMAIL_TITLE);
            Dictionary.LABEL_BANK_REFERENCE_VALUE = await SetLabel(Dictionary.LABEL_BANK_REFERENCE);
            Dictionary.LABEL_DEPOSIT_DATE_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_DEPOSIT_DATE_EMAIL);
            Dictionary.LABEL_DEPOSIT_TIME_EMAIL_VALUE = await SetLabel(Dictionary.LABEL_DEPOSIT_TIME_EMAIL);
            Dictionary.LABEL_SERVICES_ERROR_MINIMUM_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_SERVICES_ERROR_MINIMUM_AMOUNT);
            Dictionary.LABEL_OTHER_SERVICES_USER_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_USER);
            Dictionary.LABEL_OTHER_SERVICES_REFERENCE_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_REFERENCE);
            Dictionary.LABEL_OTHER_SERVICES_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_AMOUNT);
            Dictionary.LABEL_OTHER_SERVICES_IDENTITY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_IDENTITY);
            Dictionary.LABEL_OTHER_SERVICES_TITLE_ORDER_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_TITLE_ORDER);
            Dictionary.LABEL_OTHER_SERVICES_AMOUNT_LABEL_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_AMOUNT_LABEL);
            Dictionary.LABEL_OTHER_SERVICES_COMISION_LABEL_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_COMISION_LABEL);
            Dictionary.LABEL_OTHER_SERVICES_TOTAL_LABEL_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_TOTAL_LABEL);
            // Each await here is plain, without ConfigureAwait(false). When SetLabels is started
            // on a thread with a synchronization context, such as the Xamarin.Forms UI thread,
            // each write therefore resumes on that context.
            Dictionary.LABEL_OTHER_SERVICES_BUTTON_SEND_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_BUTTON_SEND);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_IDENTITY_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_IDENTITY_PRODUCTS);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_REFERENCE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_REFERENCE_EMPTY);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_USER_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_USER_EMPTY);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_IDENTITY_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_IDENTITY_EMPTY);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_CREDIT_CLIENTS_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_CREDIT_CLIENTS);
            Dictionary.LABEL_OTHER_SERVICES_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_OTHER_SERVICES_ERROR_SEND);
            Dictionary.LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_IN_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_IN);
            Dictionary.LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_OUT_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_OUT);
            // Each line from here on adds one more awaited call. Because nothing here runs calls
            // side by side, every new key adds the full length of one call to the method's total
            // running time.
            Dictionary.LABEL_VELRATRA_VALUE = await SetLabel(Dictionary.LABEL_VELRATRA);
            Dictionary.LABEL_MORE_VELRATRA_VALUE = await SetLabel(Dictionary.LABEL_MORE_VELRATRA);
            Dictionary.LABEL_QUESTION_VELRATRA_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_VELRATRA);
            Dictionary.LABEL_SEARCH_VELRATRA_VALUE = await SetLabel(Dictionary.LABEL_SEARCH_VELRATRA);
            Dictionary.LABEL_VELRATRA_BUTTON_SEND_VALUE = await SetLabel(Dictionary.LABEL_VELRATRA_BUTTON_SEND);
            Dictionary.LABEL_VELRATRA_ERROR_PHONE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_VELRATRA_ERROR_PHONE_EMPTY);
            Dictionary.LABEL_VELRATRA_ERROR_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_VELRATRA_ERROR_PRODUCTS);
            Dictionary.LABEL_VELRATRA_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_VELRATRA_ERROR_SEND);
            Dictionary.LABEL_REDES_PEAJE_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE);
            Dictionary.LABEL_REDES_PEAJE_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_AMOUNT);
            // The method returns no value of its own; its only effect is the writes. A test
            // therefore has to await SetLabels and then inspect the Dictionary members.
            Dictionary.LABEL_REDES_PEAJE_BUTTON_SEND_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_BUTTON_SEND);
            Dictionary.LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY);
            Dictionary.LABEL_REDES_PEAJE_ERROR_PRODUCTS_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_ERROR_PRODUCTS);
            Dictionary.LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT);
            Dictionary.LABEL_REDES_PEAJE_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_ERROR_SEND);
            Dictionary.LABEL_REDES_PEAJE_ERROR_TAG_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_ERROR_TAG_EMPTY);
            Dictionary.LABEL_REDES_PEAJE_QUESTION_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_QUESTION);
            Dictionary.LABEL_REDES_PEAJE_TAG_VALUE = await SetLabel(Dictionary.LABEL_REDES_PEAJE_TAG);
            Dictionary.LABEL_ORIFLAME_ACCOUNT_VALUE = await SetLabel(Dictionary.LABEL_ORIFLAME_ACCOUNT);
            Dictionary.LABEL_ORIFLAME_AMOUNT_VALUE = await SetLabel(Dictionary.LABEL_ORIFLAME_AMOUNT);
            Dictionary.LABEL_ORIFLAME_CHANGE_ACCOUNT_VALUE = await SetLabel(Dictionary.LABEL_ORIFLAME_CHANGE_ACCOUNT);
            Dictionary.LABEL_ORIFLAME_DATE_VALUE = await SetLabel(Dictionary.LABEL_ORIFLAME_DATE);
            Dictionary.LABEL_ORIFLAME_SELECT_ACCOUNT_VALUE = await SetLabel(Dictionary.LABEL_ORIFLAME_SELECT_ACCOUNT);
            Dictionary.LABEL_ERROR_SEND_WHATSAPP_VALUE = await SetLabel(Dictionary.LABEL_ERROR_SEND_WHATSAPP);
            Dictionary.LABEL_BUTTON_WHATSAPP_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_WHATSAPP);
            Dictionary.LABEL_ENTER_NUMBER_WHATSAPP_VALUE = await SetLabel(Dictionary.LABEL_ENTER_NUMBER_WHATSAPP);
            Dictionary.LABEL_BUTTON_SEND_EMAIL_NEW_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_SEND_EMAIL_NEW);
            Dictionary.LABEL_GET_TICKET_TILTE_VALUE = await SetLabel(Dictionary.LABEL_GET_TICKET_TILTE);
            Dictionary.LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY);
            Dictionary.LABEL_GET_TICKET_ERROR_DATE_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_GET_TICKET_ERROR_DATE_EMPTY);
            Dictionary.LABEL_GET_TICKET_ERROR_FOLIO_EMPTY_VALUE = await SetLabel(Dictionary.LABEL_GET_TICKET_ERROR_FOLIO_EMPTY);
            Dictionary.LABEL_GET_TICKET_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_GET_TICKET_ERROR_SEND);
            // The method takes no cancellation token. Once started, it runs to the last line or to
            // the first failure, and leaving a page does not stop it or undo the writes already
            // made.
            Dictionary.LABEL_PRINT_SETTINGS_TITLE_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_TITLE);
            Dictionary.LABEL_PRINT_SETTINGS_PRINTER_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_PRINTER);
            Dictionary.LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR);
            Dictionary.LABEL_PRINT_SETTINGS_PRINTER_ERROR_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_PRINTER_ERROR);
            Dictionary.LABEL_BUTTON_PRINT_VALUE = await SetLabel(Dictionary.LABEL_BUTTON_PRINT);
            Dictionary.LABEL_ERROR_PRINT_VALUE = await SetLabel(Dictionary.LABEL_ERROR_PRINT);
            Dictionary.LABEL_ERROR_PRINT_NO_PRINTER_VALUE = await SetLabel(Dictionary.LABEL_ERROR_PRINT_NO_PRINTER);
            Dictionary.LABEL_QUESTION_NO_PRINTER_VALUE = await SetLabel(Dictionary.LABEL_QUESTION_NO_PRINTER);
            Dictionary.LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR);
            Dictionary.LABEL_PRINT_SETTINGS_APPLY_ERROR_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_APPLY_ERROR);
            Dictionary.LABEL_PRINT_SETTINGS_STEPS_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS_STEPS);
            Dictionary.LABEL_NOTIFICATIONS_VALUE = await SetLabel(Dictionary.LABEL_NOTIFICATIONS);
            Dictionary.LABEL_DEVICE_CONFIG_VALUE = await SetLabel(Dictionary.LABEL_DEVICE_CONFIG);
            Dictionary.LABEL_PRINT_SETTINGS_VALUE = await SetLabel(Dictionary.LABEL_PRINT_SETTINGS);
            Dictionary.LABEL_TERMINAL_SETTINGS_TITLE_VALUE = await SetLabel(Dictionary.LABEL_TERMINAL_SETTINGS_TITLE);
            Dictionary.LABEL_PAYMENTS_QR_TIME_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_TIME);
            Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO);
            Dictionary.LABEL_PAYMENTS_QR_QUESTION_RETIRO_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_QUESTION_RETIRO);
            Dictionary.LABEL_PAYMENTS_QR_RETIRO_TITLE_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_RETIRO_TITLE);
            Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO);
            Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND);
            Dictionary.LABEL_PAYMENTS_QR_SEND_REVERSE_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_QR_SEND_REVERSE);
            // A caller that starts SetLabels without awaiting it and reads LABEL_PAYMENTS_VALUE
            // right away gets the earlier content. This member changes only when this line's call
            // returns, which is near the end of the run.
            Dictionary.LABEL_PAYMENTS_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS);
            Dictionary.LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS);
            Dictionary.LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID_VALUE = await SetLabel(Dictionary.LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID);
            Dictionary.LABEL_PENDINGS_VALUE = await SetLabel(Dictionary.LABEL_PENDINGS);
            Dictionary.LABEL_APPLIED_VALUE = await SetLabel(Dictionary.LABEL_APPLIED);
            Dictionary.LABEL_NOTIFICATIONS_ERROR_LIST_VALUE = await SetLabel(Dictionary.LABEL_NOTIFICATIONS_ERROR_LIST);
            Dictionary.LABEL_NOTIFICATIONS_PERMISSION_ERROR_VALUE = await SetLabel(Dictionary.LABEL_NOTIFICATIONS_PERMISSION_ERROR);
            Dictionary.LABEL_LOCATION_QUESTION_VALUE = await SetLabel(Dictionary.LABEL_LOCATION_QUESTION);
            Dictionary.LABEL_PAYMENTS_DEPOSIT_DETAILS_TITLE_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_DEPOSIT_DETAILS_TITLE);
            Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT);
            Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED);
            Dictionary.LABEL_PAYMENTS_DEPOSIT_CHARGE_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_DEPOSIT_CHARGE);
            Dictionary.LABEL_PAYMENTS_DEPOSIT_IVA_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_DEPOSIT_IVA);
            Dictionary.LABEL_PAYMENTS_TRX_CHARGE_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_TRX_CHARGE);
            // This is the last pair in the list. Once its result is stored, the method returns and
            // its Task completes. That is the earliest point at which every _VALUE member written
            // here is known to hold a result from this run.
            Dictionary.LABEL_PAYMENTS_TOTAL_DEPOSIT_VALUE = await SetLabel(Dictionary.LABEL_PAYMENTS_TOTAL_DEPOSIT);
        }
    }
}
