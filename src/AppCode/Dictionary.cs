/*
 * Holds the app's on-screen text as two sets of public static string fields on one static class.
 * One set is key fields, whose string value names a text entry; the other is fields with a _VALUE
 * suffix, which start as empty strings and are given the displayed wording at run time. There are
 * no methods: other code reads a key field to name an entry, and reads or assigns the matching
 * _VALUE field for its text. Nothing is const or readonly, so an assignment replaces the text for
 * every later reader in the process. The two sets pair up by field name, not by declaration order,
 * so a key and its text can sit far apart in the file.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.AppCode
{
    /// <summary>
    /// Static, so it is never instantiated, and its only state is its fields. They are set up once,
    /// when the type is first used, and are then shared by every page and thread in the process.
    /// With no method and no collection, the class gives no lookup from a key string to its text:
    /// the pairing exists only in the field names.
    /// </summary>
    public static class Dictionary
    {
        // App Lables
        public static string LABEL_WELCOME = "LABEL_WELCOME";
        /// <summary>
        /// In this block the string stored in each key is the field's own name, so LABEL_TAE holds
        /// "LABEL_TAE". A key is therefore fixed text that can be compared, logged or used as a map
        /// key by ordinal string equality. Renaming a field without changing its string literal, or
        /// the reverse, separates the identifier that callers compile against from the key string
        /// they get at run time.
        /// </summary>
        public static string LABEL_TAE = "LABEL_TAE";
        public static string LABEL_SERVICES = "LABEL_SERVICES";
        public static string LABEL_OTHER_SERVICES = "LABEL_OTHER_SERVICES";
        public static string LABEL_PAYMENTS_QR = "LABEL_PAYMENTS_QR";
        public static string LABEL_REPORTS = "LABEL_REPORTS";
        public static string LABEL_REGISTER = "LABEL_REGISTER";
        public static string LABEL_TRANSFER = "LABEL_TRANSFER";
        public static string LABEL_SALES = "LABEL_SALES";
        public static string LABEL_TRANSACTIONS = "LABEL_TRANSACTIONS";
        public static string LABEL_TRANSFER_RECEIVED = "LABEL_TRANSFER_RECEIVED";
        public static string LABEL_CURRENT_BALANCE = "LABEL_CURRENT_BALANCE";
        public static string LABEL_LOGOUT = "LABEL_LOGOUT";
        public static string LABEL_PHONE = "LABEL_PHONE";
        public static string LABEL_BRAND = "LABEL_BRAND";
        public static string LABEL_AMOUNT = "LABEL_AMOUNT";
        public static string LABEL_ADEUDO = "LABEL_ADEUDO";
        public static string LABEL_COMMISSION = "LABEL_COMMISSION";
        public static string LABEL_TOTAL = "LABEL_TOTAL";
        public static string LABEL_FOLIO = "LABEL_FOLIO";
        public static string LABEL_NAME = "LABEL_NAME";
        public static string LABEL_USER = "LABEL_USER";
        public static string LABEL_PASSWORD = "LABEL_PASSWORD";
        public static string LABEL_EMAIL = "LABEL_EMAIL";
        public static string LABEL_BALANCE = "LABEL_BALANCE";
        public static string LABEL_LANGUAGE = "LABEL_LANGUAGE";
        public static string LABEL_SELECT = "LABEL_SELECT";
        public static string LABEL_ERROR = "LABEL_ERROR";
        public static string LABEL_INFO = "LABEL_INFO";
        public static string LABEL_ERROR_TRANSACTION = "LABEL_ERROR_TRANSACTION";
        public static string LABEL_SUCCESS_TRANSACTION = "LABEL_SUCCESS_TRANSACTION";
        public static string LABEL_QUESTION = "LABEL_QUESTION";
        /// <summary>
        /// These two keys differ only in their last word. Picking the wrong one still compiles and
        /// only shows the wrong wording at run time. The same holds for the other near-identical
        /// names in this class, such as the several BALANCE keys.
        /// </summary>
        public static string LABEL_SWITCH_NOT_FORGOT_USERNAME = "LABEL_SWITCH_NOT_FORGOT_USERNAME";
        public static string LABEL_SWITCH_NOT_FORGOT_SESSION = "LABEL_SWITCH_NOT_FORGOT_SESSION";
        public static string LABEL_NUMBER_PHONE = "LABEL_NUMBER_PHONE";
        public static string LABEL_AMOUNT_TAE = "LABEL_AMOUNT_TAE";
        public static string LABEL_NO_SERVICES = "LABEL_NO_SERVICES";
        public static string LABEL_MORE_SERVICES = "LABEL_MORE_SERVICES";
        public static string LABEL_SEARCH_SERVICE = "LABEL_SEARCH_SERVICE";
        public static string LABEL_ENTER_REFERENCE = "LABEL_ENTER_REFERENCE";
        public static string LABEL_ENTER_AMOUNT = "LABEL_ENTER_AMOUNT";
        public static string LABEL_ENTER_DV = "LABEL_ENTER_DV";
        public static string LABEL_ACCOUNT = "LABEL_ACCOUNT";
        public static string LABEL_COMPANY = "LABEL_COMPANY";
        public static string LABEL_CLIENT = "LABEL_CLIENT";
        public static string LABEL_ALIAS_CLIENT = "LABEL_ALIAS_CLIENT";
        public static string LABEL_DEVICE_VERSION = "LABEL_DEVICE_VERSION";
        public static string LABEL_DEPOSIT_DATA = "LABEL_DEPOSIT_DATA";
        public static string LABEL_DATE = "LABEL_DATE";
        public static string LABEL_TIME = "LABEL_TIME";
        public static string LABEL_PROOF = "LABEL_PROOF";
        public static string LABEL_CAPTURE_PROOF = "LABEL_CAPTURE_PROOF";
        public static string LABEL_CUTOFF_DATE = "LABEL_CUTOFF_DATE";
        public static string LABEL_DESCRIPTION = "LABEL_DESCRIPTION";
        public static string LABEL_VALUE = "LABEL_VALUE";
        public static string LABEL_NO_DATA = "LABEL_NO_DATA";
        public static string LABEL_REFERENCE = "LABEL_REFERENCE";
        public static string LABEL_PRODUCT = "LABEL_PRODUCT";
        public static string LABEL_FATHER_NAME = "LABEL_FATHER_NAME";
        public static string LABEL_NAME_SALE = "LABEL_NAME_SALE";
        public static string LABEL_START_DATE = "LABEL_START_DATE";
        public static string LABEL_END_DATE = "LABEL_END_DATE";
        public static string LABEL_TODAY = "LABEL_TODAY";
        public static string LABEL_YESTERDAY = "LABEL_YESTERDAY";
        public static string LABEL_OTHER_DAY = "LABEL_OTHER_DAY";
        public static string LABEL_NOMINAL_SALE = "LABEL_NOMINAL_SALE";
        public static string LABEL_TRANSFERS_OUT = "LABEL_TRANSFERS_OUT";
        public static string LABEL_TRANSFERS_IN = "LABEL_TRANSFERS_IN";
        public static string LABEL_DISCOUNT_SALE = "LABEL_DISCOUNT_SALE";
        public static string LABEL_CHILD_EARNINGS = "LABEL_CHILD_EARNINGS";
        public static string LABEL_ACUMULATED_CHILD_EARNINGS = "LABEL_ACUMULATED_CHILD_EARNINGS";


        // App Labels
        public static string LABEL_BUTTON_SEND_UPPER = "LABEL_BUTTON_SEND_UPPER";
        /// <summary>
        /// Button keys follow the same rule: the key string equals the field name.
        /// LABEL_BUTTON_SEND_UPPER and LABEL_BUTTON_SEND, a few lines below, are separate keys with
        /// separate text fields, so the two send captions are stored independently and changing one
        /// leaves the other as it was.
        /// </summary>
        public static string LABEL_BUTTON_APPLY = "LABEL_BUTTON_APPLY";
        public static string LABEL_BUTTON_OK = "LABEL_BUTTON_OK";
        public static string LABEL_BUTTON_CANCEL = "LABEL_BUTTON_CANCEL";
        public static string LABEL_BUTTON_BACK = "LABEL_BUTTON_BACK";
        public static string LABEL_BUTTON_SEND = "LABEL_BUTTON_SEND";
        public static string LABEL_BUTTON_CAPTURE_DEPOSIT = "LABEL_BUTTON_CAPTURE_DEPOSIT";
        public static string LABEL_BUTTON_SELECT_DEPOSIT = "LABEL_BUTTON_SELECT_DEPOSIT";
        public static string LABEL_BUTTON_CLOSE = "LABEL_BUTTON_CLOSE";
        public static string LABEL_BUTTON_SEND_EMAIL = "LABEL_BUTTON_SEND_EMAIL";
        public static string LABEL_BUTTON_SEE_TICKET = "LABEL_BUTTON_SEE_TICKET";
        public static string LABEL_BUTTON_YES = "LABEL_BUTTON_YES";
        public static string LABEL_BUTTON_NO = "LABEL_BUTTON_NO";
        /// <summary>
        /// LABEL_BUTTON_SINGIN keeps this spelling in both the field name and the key string, as do
        /// LABEL_LOGIN_ERROR_SINGIN and both matching _VALUE fields. Code that refers to them must
        /// use the names exactly as written, or it will not compile against this class.
        /// </summary>
        public static string LABEL_BUTTON_SINGIN = "LABEL_BUTTON_SINGIN";
        public static string LABEL_BUTTON_OTHER_USERNAME = "LABEL_BUTTON_OTHER_USERNAME";
        public static string LABEL_BUTTON_HELP = "LABEL_BUTTON_HELP";
        public static string LABEL_BUTTON_NEXT = "LABEL_BUTTON_NEXT";
        public static string LABEL_BUTTON_APPLY_CHANGES = "LABEL_BUTTON_APPLY_CHANGES";
        public static string LABEL_BUTTON_GENERATE = "LABEL_BUTTON_GENERATE";

        // App Questions
        public static string LABEL_QUESTION_CLOSE_APP_MESSAGE = "LABEL_QUESTION_CLOSE_APP_MESSAGE";
        /// <summary>
        /// Question keys form their own group. LABEL_QUESTION, in the first block, is a separate
        /// and shorter key, not a parent of these. The class has no hierarchy, so every key is a
        /// flat, independent string.
        /// </summary>
        public static string LABEL_QUESTION_TAE = "LABEL_QUESTION_TAE";
        public static string LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE = "LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE";
        public static string LABEL_QUESTION_SERVICES_SEND = "LABEL_QUESTION_SERVICES_SEND";

        // App Prompts
        public static string LABEL_PROMPT_AMOUNT_TITLE = "LABEL_PROMPT_AMOUNT_TITLE";
        /// <summary>
        /// The amount prompt needs two keys, one for the title and one for the message. A dialog
        /// that shows both needs both text fields assigned; if only one is set, the other still
        /// shows its empty starting value.
        /// </summary>
        public static string LABEL_PROMPT_AMOUNT_MESSAGE = "LABEL_PROMPT_AMOUNT_MESSAGE";

        // App Errors
        public static string LABEL_ERROR_CONFIGURATION = "LABEL_ERROR_CONFIGURATION";
        /// <summary>
        /// This group holds keys for several areas in one run, grouped only by the comment above.
        /// The part after LABEL_, such as TAE_ERROR_, SERVICES_ERROR_ or REPORTS_ERROR_, is the
        /// only sign in the code of which area a key belongs to.
        /// </summary>
        public static string LABEL_ERROR_NOTIFICATIONS = "LABEL_ERROR_NOTIFICATIONS";
        public static string LABEL_ERROR_CULTURE = "LABEL_ERROR_CULTURE";
        public static string LABEL_ERROR_CURRENT_BALANCE = "LABEL_ERROR_CURRENT_BALANCE";
        public static string LABEL_LOGIN_ERROR_USERNAME = "LABEL_LOGIN_ERROR_USERNAME";
        public static string LABEL_LOGIN_ERROR_SINGIN = "LABEL_LOGIN_ERROR_SINGIN";
        /// <summary>
        /// Unlike the keys around them, PROFILE_LABEL_ENGLISH and PROFILE_LABEL_SPANISH store key
        /// strings without the PROFILE_ prefix: the field is PROFILE_LABEL_ENGLISH but the key is
        /// "LABEL_ENGLISH". Their text fields are named after the fields, as
        /// PROFILE_LABEL_ENGLISH_VALUE. So building a text field name by adding _VALUE to the key
        /// string gives LABEL_ENGLISH_VALUE, which this class does not declare.
        /// </summary>
        public static string PROFILE_LABEL_ENGLISH = "LABEL_ENGLISH";
        public static string PROFILE_LABEL_SPANISH = "LABEL_SPANISH";
        /// <summary>
        /// PROFILE_TITLE goes back to the usual rule: its key string equals its field name.
        /// </summary>
        public static string PROFILE_TITLE = "PROFILE_TITLE";
        public static string LABEL_LOGIN_ERROR_AUTHORIZATION_CODE = "LABEL_LOGIN_ERROR_AUTHORIZATION_CODE";
        public static string LABEL_LOGIN_ERROR_GET_INFORMATION = "LABEL_LOGIN_ERROR_GET_INFORMATION";
        public static string LABEL_LOGIN_ERROR_GET_PRODUCTS = "LABEL_LOGIN_ERROR_GET_PRODUCTS";
        public static string LABEL_TAE_ERROR_BRAND = "LABEL_TAE_ERROR_BRAND";
        public static string LABEL_TAE_ERROR_PACKAGE = "LABEL_TAE_ERROR_PACKAGE";
        public static string LABEL_TAE_ERROR_PRODUCTS = "LABEL_TAE_ERROR_PRODUCTS";
        public static string LABEL_TAE_ERROR_PHONE_EMPTY = "LABEL_TAE_ERROR_PHONE_EMPTY";
        public static string LABEL_TAE_ERROR_PHONE_LENGHT = "LABEL_TAE_ERROR_PHONE_LENGHT";
        public static string LABEL_TAE_ERROR_BRAND_EMPTY = "LABEL_TAE_ERROR_BRAND_EMPTY";
        public static string LABEL_TAE_ERROR_AMOUNT_EMPTY = "LABEL_TAE_ERROR_AMOUNT_EMPTY";
        public static string LABEL_TAE_ERROR_SEND_TRANSACTION = "LABEL_TAE_ERROR_SEND_TRANSACTION";
        public static string LABEL_SERVICES_ERROR_VALIDATE_REFERENCE = "LABEL_SERVICES_ERROR_VALIDATE_REFERENCE";
        public static string LABEL_SERVICES_ERROR_FEE = "LABEL_SERVICES_ERROR_FEE";
        public static string LABEL_SERVICES_ERROR_BRAND = "LABEL_SERVICES_ERROR_BRAND";
        public static string LABEL_SERVICES_ERROR_DV_PRODUCTS = "LABEL_SERVICES_ERROR_DV_PRODUCTS";
        public static string LABEL_SERVICES_ERROR_PRODUCTS = "LABEL_SERVICES_ERROR_PRODUCTS";
        public static string LABEL_SERVICES_ERROR_REFERENCE_EMPTY = "LABEL_SERVICES_ERROR_REFERENCE_EMPTY";
        public static string LABEL_SERVICES_ERROR_AMOUNT_EMPTY = "LABEL_SERVICES_ERROR_AMOUNT_EMPTY";
        public static string LABEL_SERVICES_ERROR_DV_EMPTY = "LABEL_SERVICES_ERROR_DV_EMPTY";
        public static string LABEL_SERVICES_ERROR_BRAND_EMPTY = "LABEL_SERVICES_ERROR_BRAND_EMPTY";
        public static string LABEL_SERVICES_ERROR_NEXT_STEP = "LABEL_SERVICES_ERROR_NEXT_STEP";
        /// <summary>
        /// LABEL_SERVICES_ERROR_AMOUNT_ZERO, LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT and
        /// LABEL_SERVICES_ERROR_AMOUNT_PROMPT are three different keys with overlapping names. A
        /// prefix match on LABEL_SERVICES_ERROR_AMOUNT_ZERO finds two of them, so choosing a key by
        /// prefix instead of by exact name returns more than one.
        /// </summary>
        public static string LABEL_SERVICES_ERROR_AMOUNT_ZERO = "LABEL_SERVICES_ERROR_AMOUNT_ZERO";
        public static string LABEL_SERVICES_ERROR_CODE_QR = "LABEL_SERVICES_ERROR_CODE_QR";
        public static string LABEL_SERVICES_ERROR_SEND = "LABEL_SERVICES_ERROR_SEND";
        public static string LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT = "LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT";
        public static string LABEL_SERVICES_ERROR_AMOUNT_PROMPT = "LABEL_SERVICES_ERROR_AMOUNT_PROMPT";
        public static string LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT = "LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT";
        public static string LABEL_REPORTS_ERROR_BALANCE = "LABEL_REPORTS_ERROR_BALANCE";
        public static string LABEL_REPORTS_ERROR_SELECT_DATE = "LABEL_REPORTS_ERROR_SELECT_DATE";
        public static string LABEL_REPORTS_ERROR_DATES = "LABEL_REPORTS_ERROR_DATES";
        public static string LABEL_REPORTS_ERROR_END_DATE = "LABEL_REPORTS_ERROR_END_DATE";
        public static string LABEL_REPORTS_ERROR_SALES = "LABEL_REPORTS_ERROR_SALES";
        public static string LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION = "LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION";
        public static string LABEL_REPORTS_ERROR_TYPE_TRANSACTION = "LABEL_REPORTS_ERROR_TYPE_TRANSACTION";
        public static string LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID = "LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID";
        public static string LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID = "LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID";

        /// <summary>
        /// From here on, keys are declared one per line with no group headings.
        /// DEPOSIT_POPUP_SUCCESS lacks the LABEL_ prefix that most keys have, but its key string
        /// still equals its field name. Filtering keys by the LABEL_ prefix would leave out this
        /// key and the two PROFILE_ keys above.
        /// </summary>
        public static string DEPOSIT_POPUP_SUCCESS = "DEPOSIT_POPUP_SUCCESS";

        public static string LABEL_HOME = "LABEL_HOME";

        public static string LABEL_AVAILABLE_BALANCE = "LABEL_AVAILABLE_BALANCE";

        public static string LABEL_SEARCH_CLIENT = "LABEL_SEARCH_CLIENT";

        public static string LABEL_CLIENT_BALANCE = "LABEL_CLIENT_BALANCE";

        public static string LABEL_ENTER_DESCRIPTION = "LABEL_ENTER_DESCRIPTION";

        /// <summary>
        /// The LABEL_TRANSFERS_ERROR_ keys are split in two: LABEL_QUESTION_TRANSFERS and
        /// LABEL_TAE_ERROR_SELECT_AMOUNT sit between this run and LABEL_TRANSFERS_ERROR_CLIENTS and
        /// _SEND below. Keys of one area are not always next to each other, so find them by name,
        /// not by position.
        /// </summary>
        public static string LABEL_TRANSFERS_ERROR_CLIENT_EMPTY = "LABEL_TRANSFERS_ERROR_CLIENT_EMPTY";

        public static string LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY = "LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY";

        public static string LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY = "LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY";

        public static string LABEL_TRANSFERS_ERROR_AMOUNT_ZERO = "LABEL_TRANSFERS_ERROR_AMOUNT_ZERO";

        public static string LABEL_QUESTION_TRANSFERS = "LABEL_QUESTION_TRANSFERS";

        public static string LABEL_TAE_ERROR_SELECT_AMOUNT = "LABEL_TAE_ERROR_SELECT_AMOUNT";

        public static string LABEL_TRANSFERS_ERROR_CLIENTS = "LABEL_TRANSFERS_ERROR_CLIENTS";

        public static string LABEL_TRANSFERS_ERROR_SEND = "LABEL_TRANSFERS_ERROR_SEND";

        public static string LABEL_PROFILE_ERROR_LANGUAGE = "LABEL_PROFILE_ERROR_LANGUAGE";

        public static string LABEL_ENTER_FOLIO = "LABEL_ENTER_FOLIO";

        public static string LABEL_DEPOSIT_DATE = "LABEL_DEPOSIT_DATE";

        public static string LABEL_DEPOSIT_TIME = "LABEL_DEPOSIT_TIME";

        /// <summary>
        /// The LABEL_DEPOSITS_ERROR_ keys run from here to LABEL_DEPOSITS_ERROR_SELECT_PHOTO, and
        /// LABEL_DEPOSITS_ERROR_SELECT_DATE follows a little later. LABEL_DEPOSIT_DATE,
        /// LABEL_DEPOSIT_TIME, LABEL_DEPOSIT_DATA and LABEL_DEPOSIT_DATE_EMAIL use the singular
        /// DEPOSIT, so a search for either spelling alone misses the other group.
        /// </summary>
        public static string LABEL_DEPOSITS_ERROR_DATE_EMPTY = "LABEL_DEPOSITS_ERROR_DATE_EMPTY";

        public static string LABEL_DEPOSITS_ERROR_TIME_EMPTY = "LABEL_DEPOSITS_ERROR_TIME_EMPTY";

        public static string LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY = "LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY";

        public static string LABEL_DEPOSITS_ERROR_FOLIO_EMPTY = "LABEL_DEPOSITS_ERROR_FOLIO_EMPTY";

        public static string LABEL_DEPOSITS_ERROR_PROOF_EMPTY = "LABEL_DEPOSITS_ERROR_PROOF_EMPTY";

        public static string LABEL_DEPOSITS_ERROR_AMOUNT_ZERO = "LABEL_DEPOSITS_ERROR_AMOUNT_ZERO";

        public static string LABEL_DEPOSITS_ERROR_SEND = "LABEL_DEPOSITS_ERROR_SEND";

        public static string LABEL_DEPOSITS_ERROR_CAMERA = "LABEL_DEPOSITS_ERROR_CAMERA";

        public static string LABEL_DEPOSITS_ERROR_PHOTO = "LABEL_DEPOSITS_ERROR_PHOTO";

        public static string LABEL_DEPOSITS_ERROR_SELECT_PHOTO = "LABEL_DEPOSITS_ERROR_SELECT_PHOTO";

        public static string LABEL_QUESTION_DEPOSITS = "LABEL_QUESTION_DEPOSITS";

        public static string LABEL_DEPOSITS_IMAGE_URL = "LABEL_DEPOSITS_IMAGE_URL";

        public static string LABEL_DEPOSITS_ERROR_SELECT_DATE = "LABEL_DEPOSITS_ERROR_SELECT_DATE";

        public static string LABEL_SUCCESS_EMAIL = "LABEL_SUCCESS_EMAIL";

        public static string LABEL_RECHARGE = "LABEL_RECHARGE";

        public static string LABEL_PROCESSING = "LABEL_PROCESSING";

        public static string LABEL_SEARCH_LISTVIEW = "LABEL_SEARCH_LISTVIEW";

        public static string LABEL_ENTER_EMAIL = "LABEL_ENTER_EMAIL";

        public static string LABEL_ERROR_EMAIL_INVALID = "LABEL_ERROR_EMAIL_INVALID";

        public static string LABEL_ERROR_EMAIL_SEND = "LABEL_ERROR_EMAIL_SEND";

        public static string LABEL_ERROR_TICKET_DETAILS = "LABEL_ERROR_TICKET_DETAILS";

        public static string LABEL_REGISTER_EMAIL_TITLE = "LABEL_REGISTER_EMAIL_TITLE";

        public static string LABEL_BANK_REFERENCE = "LABEL_BANK_REFERENCE";

        public static string LABEL_DEPOSIT_DATE_EMAIL = "LABEL_DEPOSIT_DATE_EMAIL";

        public static string LABEL_DEPOSIT_TIME_EMAIL = "LABEL_DEPOSIT_TIME_EMAIL";

        public static string LABEL_SERVICES_ERROR_MINIMUM_AMOUNT = "LABEL_SERVICES_ERROR_MINIMUM_AMOUNT";

        /// <summary>
        /// This key is declared among the later ones, but its text field sits near the top of the
        /// text block, next to LABEL_CURRENT_BALANCE_VALUE. The key and text blocks are not in the
        /// same order, so walking both lists side by side pairs keys with the wrong texts from here
        /// on; match them by name.
        /// </summary>
        public static string LABEL_CURRENT_BALANCE_TOKA = "LABEL_CURRENT_BALANCE_TOKA";

        public static string LABEL_OTHER_SERVICES_USER = "LABEL_OTHER_SERVICES_USER";

        public static string LABEL_OTHER_SERVICES_REFERENCE = "LABEL_OTHER_SERVICES_REFERENCE";

        public static string LABEL_OTHER_SERVICES_AMOUNT = "LABEL_OTHER_SERVICES_AMOUNT";

        public static string LABEL_OTHER_SERVICES_IDENTITY = "LABEL_OTHER_SERVICES_IDENTITY";

        public static string LABEL_OTHER_SERVICES_TITLE_ORDER = "LABEL_OTHER_SERVICES_TITLE_ORDER";

        /// <summary>
        /// LABEL_OTHER_SERVICES_AMOUNT and LABEL_OTHER_SERVICES_AMOUNT_LABEL are different keys.
        /// The COMISION and TOTAL label keys here are also separate from the general
        /// LABEL_COMMISSION and LABEL_TOTAL in the first block. COMISION here and COMMISSION there
        /// are spelled differently, so an exact match never mixes them up.
        /// </summary>
        public static string LABEL_OTHER_SERVICES_AMOUNT_LABEL = "LABEL_OTHER_SERVICES_AMOUNT_LABEL";

        public static string LABEL_OTHER_SERVICES_COMISION_LABEL = "LABEL_OTHER_SERVICES_COMISION_LABEL";

        public static string LABEL_OTHER_SERVICES_TOTAL_LABEL = "LABEL_OTHER_SERVICES_TOTAL_LABEL";

        public static string LABEL_OTHER_SERVICES_BUTTON_SEND = "LABEL_OTHER_SERVICES_BUTTON_SEND";

        public static string LABEL_OTHER_SERVICES_ERROR_IDENTITY_PRODUCTS = "LABEL_OTHER_SERVICES_ERROR_IDENTITY_PRODUCTS";

        public static string LABEL_OTHER_SERVICES_ERROR_PRODUCTS = "LABEL_OTHER_SERVICES_ERROR_PRODUCTS";

        public static string LABEL_OTHER_SERVICES_ERROR_REFERENCE_EMPTY = "LABEL_OTHER_SERVICES_ERROR_REFERENCE_EMPTY";

        public static string LABEL_OTHER_SERVICES_ERROR_USER_EMPTY = "LABEL_OTHER_SERVICES_ERROR_USER_EMPTY";

        public static string LABEL_OTHER_SERVICES_ERROR_AMOUNT_EMPTY = "LABEL_OTHER_SERVICES_ERROR_AMOUNT_EMPTY";

        public static string LABEL_OTHER_SERVICES_ERROR_IDENTITY_EMPTY = "LABEL_OTHER_SERVICES_ERROR_IDENTITY_EMPTY";

        public static string LABEL_OTHER_SERVICES_ERROR_CREDIT_CLIENTS = "LABEL_OTHER_SERVICES_ERROR_CREDIT_CLIENTS";

        public static string LABEL_OTHER_SERVICES_ERROR_SEND = "LABEL_OTHER_SERVICES_ERROR_SEND";

        public static string LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_IN = "LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_IN";

        public static string LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_OUT = "LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_OUT";

        public static string LABEL_MORE_VELRATRA = "LABEL_MORE_VELRATRA";

        public static string LABEL_VELRATRA = "LABEL_VELRATRA";

        public static string LABEL_SEARCH_VELRATRA = "LABEL_SEARCH_VELRATRA";

        public static string LABEL_VELRATRA_BUTTON_SEND = "LABEL_VELRATRA_BUTTON_SEND";

        public static string LABEL_VELRATRA_ERROR_PRODUCTS = "LABEL_VELRATRA_ERROR_PRODUCTS";

        public static string LABEL_VELRATRA_ERROR_PHONE_EMPTY = "LABEL_VELRATRA_ERROR_PHONE_EMPTY";

        public static string LABEL_VELRATRA_ERROR_SEND = "LABEL_VELRATRA_ERROR_SEND";

        public static string LABEL_QUESTION_VELRATRA = "LABEL_QUESTION_VELRATRA";

        public static string LABEL_REDES_PEAJE = "LABEL_REDES_PEAJE";

        public static string LABEL_REDES_PEAJE_AMOUNT = "LABEL_REDES_PEAJE_AMOUNT";

        public static string LABEL_REDES_PEAJE_TAG = "LABEL_REDES_PEAJE_TAG";

        public static string LABEL_REDES_PEAJE_BUTTON_SEND = "LABEL_REDES_PEAJE_BUTTON_SEND";

        public static string LABEL_REDES_PEAJE_ERROR_PRODUCTS = "LABEL_REDES_PEAJE_ERROR_PRODUCTS";

        public static string LABEL_REDES_PEAJE_ERROR_TAG_EMPTY = "LABEL_REDES_PEAJE_ERROR_TAG_EMPTY";

        public static string LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY = "LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY";

        public static string LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT = "LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT";

        public static string LABEL_REDES_PEAJE_ERROR_SEND = "LABEL_REDES_PEAJE_ERROR_SEND";

        /// <summary>
        /// This question key comes after its area name, as LABEL_REDES_PEAJE_QUESTION.
        /// LABEL_QUESTION_VELRATRA, LABEL_QUESTION_TRANSFERS and others put LABEL_QUESTION_ first, and
        /// LABEL_LOCATION_QUESTION and LABEL_PAYMENTS_QR_QUESTION_RETIRO follow yet other patterns.
        /// Collecting every question key therefore takes more than one name pattern.
        /// </summary>
        public static string LABEL_REDES_PEAJE_QUESTION = "LABEL_REDES_PEAJE_QUESTION";

        public static string LABEL_ORIFLAME_SELECT_ACCOUNT = "LABEL_ORIFLAME_SELECT_ACCOUNT";

        public static string LABEL_ORIFLAME_ACCOUNT = "LABEL_ORIFLAME_ACCOUNT";

        public static string LABEL_ORIFLAME_DATE = "LABEL_ORIFLAME_DATE";

        public static string LABEL_ORIFLAME_AMOUNT = "LABEL_ORIFLAME_AMOUNT";

        public static string LABEL_ORIFLAME_CHANGE_ACCOUNT = "LABEL_ORIFLAME_CHANGE_ACCOUNT";

        public static string LABEL_ERROR_SEND_WHATSAPP = "LABEL_ERROR_SEND_WHATSAPP";

        public static string LABEL_BUTTON_WHATSAPP = "LABEL_BUTTON_WHATSAPP";

        public static string LABEL_ENTER_NUMBER_WHATSAPP = "LABEL_ENTER_NUMBER_WHATSAPP";

        public static string LABEL_BUTTON_SEND_EMAIL_NEW = "LABEL_BUTTON_SEND_EMAIL_NEW";

        public static string LABEL_GET_TICKET_TILTE = "LABEL_GET_TICKET_TILTE";

        public static string LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY = "LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY";

        public static string LABEL_GET_TICKET_ERROR_DATE_EMPTY = "LABEL_GET_TICKET_ERROR_DATE_EMPTY";

        public static string LABEL_GET_TICKET_ERROR_FOLIO_EMPTY = "LABEL_GET_TICKET_ERROR_FOLIO_EMPTY";

        public static string LABEL_GET_TICKET_ERROR_SEND = "LABEL_GET_TICKET_ERROR_SEND";

        /// <summary>
        /// The LABEL_PRINT_SETTINGS_ keys are broken up by LABEL_BUTTON_PRINT, LABEL_ERROR_PRINT,
        /// LABEL_ERROR_PRINT_NO_PRINTER and LABEL_QUESTION_NO_PRINTER, and they continue through
        /// LABEL_PRINT_SETTINGS_STEPS. LABEL_PRINT_SETTINGS itself comes later, after the
        /// notification and device keys. A filter on LABEL_PRINT_SETTINGS_ with the underscore
        /// finds seven keys; without the underscore it finds eight, because LABEL_PRINT_SETTINGS is
        /// included.
        /// </summary>
        public static string LABEL_PRINT_SETTINGS_TITLE = "LABEL_PRINT_SETTINGS_TITLE";

        public static string LABEL_PRINT_SETTINGS_PRINTER = "LABEL_PRINT_SETTINGS_PRINTER";

        public static string LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR = "LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR";

        public static string LABEL_PRINT_SETTINGS_PRINTER_ERROR = "LABEL_PRINT_SETTINGS_PRINTER_ERROR";

        public static string LABEL_BUTTON_PRINT = "LABEL_BUTTON_PRINT";

        public static string LABEL_ERROR_PRINT = "LABEL_ERROR_PRINT";

        public static string LABEL_ERROR_PRINT_NO_PRINTER = "LABEL_ERROR_PRINT_NO_PRINTER";

        public static string LABEL_QUESTION_NO_PRINTER = "LABEL_QUESTION_NO_PRINTER";

        public static string LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR = "LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR";

        public static string LABEL_PRINT_SETTINGS_APPLY_ERROR = "LABEL_PRINT_SETTINGS_APPLY_ERROR";

        public static string LABEL_PRINT_SETTINGS_STEPS = "LABEL_PRINT_SETTINGS_STEPS";

        public static string LABEL_NOTIFICATIONS = "LABEL_NOTIFICATIONS";

        public static string LABEL_DEVICE_CONFIG = "LABEL_DEVICE_CONFIG";

        public static string LABEL_PRINT_SETTINGS = "LABEL_PRINT_SETTINGS";

        public static string LABEL_TERMINAL_SETTINGS_TITLE = "LABEL_TERMINAL_SETTINGS_TITLE";

        /// <summary>
        /// These LABEL_PAYMENTS_QR_ keys add to LABEL_PAYMENTS_QR from the first block.
        /// LABEL_PAYMENTS, further down, is a separate key. A prefix of LABEL_PAYMENTS matches all
        /// of them, plus the LABEL_PAYMENTS_DEPOSIT_, LABEL_PAYMENTS_TRX_CHARGE and
        /// LABEL_PAYMENTS_TOTAL_DEPOSIT keys at the end.
        /// </summary>
        public static string LABEL_PAYMENTS_QR_TIME = "LABEL_PAYMENTS_QR_TIME";

        public static string LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO = "LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO";

        public static string LABEL_PAYMENTS_QR_QUESTION_RETIRO = "LABEL_PAYMENTS_QR_QUESTION_RETIRO";

        public static string LABEL_PAYMENTS_QR_RETIRO_TITLE = "LABEL_PAYMENTS_QR_RETIRO_TITLE";

        public static string LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO = "LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO";

        public static string LABEL_PAYMENTS_QR_ERROR_SEND = "LABEL_PAYMENTS_QR_ERROR_SEND";

        public static string LABEL_PAYMENTS_QR_SEND_REVERSE = "LABEL_PAYMENTS_QR_SEND_REVERSE";

        public static string LABEL_PAYMENTS = "LABEL_PAYMENTS";

        public static string LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS = "LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS";

        public static string LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID = "LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID";

        public static string LABEL_PENDINGS = "LABEL_PENDINGS";

        public static string LABEL_APPLIED = "LABEL_APPLIED";

        public static string LABEL_NOTIFICATIONS_ERROR_LIST = "LABEL_NOTIFICATIONS_ERROR_LIST";

        public static string LABEL_NOTIFICATIONS_PERMISSION_ERROR = "LABEL_NOTIFICATIONS_PERMISSION_ERROR";

        public static string LABEL_LOCATION_QUESTION = "LABEL_LOCATION_QUESTION";

        public static string LABEL_PAYMENTS_DEPOSIT_DETAILS_TITLE = "LABEL_PAYMENTS_DEPOSIT_DETAILS_TITLE";

        public static string LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT = "LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT";

        public static string LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED = "LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED";

        public static string LABEL_PAYMENTS_DEPOSIT_CHARGE = "LABEL_PAYMENTS_DEPOSIT_CHARGE";

        public static string LABEL_PAYMENTS_DEPOSIT_IVA = "LABEL_PAYMENTS_DEPOSIT_IVA";

        public static string LABEL_PAYMENTS_TRX_CHARGE = "LABEL_PAYMENTS_TRX_CHARGE";

        /// <summary>
        /// This is the last key. Counted one by one, the class declares 274 key fields and 274
        /// _VALUE fields. Adding an entry means adding one of each, and checking that the two
        /// totals still match is a quick way to see that nothing was missed.
        /// </summary>
        public static string LABEL_PAYMENTS_TOTAL_DEPOSIT = "LABEL_PAYMENTS_TOTAL_DEPOSIT";

        /// <summary>
        /// Text fields start as empty strings, not null, so reading one before it is assigned
        /// returns "" and string calls on it do not throw; a label showing it is simply blank.
        /// Assigning a field swaps the reference in one step, so a reader on another thread sees
        /// either the old text or the new one. A string copied out earlier keeps the old wording,
        /// because strings are immutable.
        /// </summary>
        public static string LABEL_WELCOME_VALUE = "";
        public static string LABEL_TAE_VALUE = "";
        public static string LABEL_SERVICES_VALUE = "";
        public static string LABEL_OTHER_SERVICES_VALUE = "";
        public static string LABEL_PAYMENTS_QR_VALUE = "";
        public static string LABEL_REPORTS_VALUE = "";
        public static string LABEL_REGISTER_VALUE = "";
        public static string LABEL_TRANSFER_VALUE = "";
        public static string LABEL_SALES_VALUE = "";
        public static string LABEL_TRANSACTIONS_VALUE = "";
        public static string LABEL_TRANSFER_RECEIVED_VALUE = "";
        public static string LABEL_CURRENT_BALANCE_VALUE = "";
        public static string LABEL_CURRENT_BALANCE_TOKA_VALUE = "";
        public static string LABEL_LOGOUT_VALUE = "";
        public static string LABEL_PHONE_VALUE = "";
        public static string LABEL_BRAND_VALUE = "";
        public static string LABEL_AMOUNT_VALUE = "";
        public static string LABEL_ADEUDO_VALUE = "";
        public static string LABEL_COMMISSION_VALUE = "";
        public static string LABEL_TOTAL_VALUE = "";
        public static string LABEL_FOLIO_VALUE = "";
        public static string LABEL_NAME_VALUE = "";
        public static string LABEL_USER_VALUE = "";
        public static string LABEL_PASSWORD_VALUE = "";
        public static string LABEL_EMAIL_VALUE = "";
        public static string LABEL_BALANCE_VALUE = "";
        public static string LABEL_LANGUAGE_VALUE = "";
        public static string LABEL_SELECT_VALUE = "";
        public static string LABEL_ERROR_VALUE = "";
        public static string LABEL_INFO_VALUE = "";
        public static string LABEL_ERROR_TRANSACTION_VALUE = "";
        public static string LABEL_SUCCESS_TRANSACTION_VALUE = "";
        public static string LABEL_QUESTION_VALUE = "";
        public static string LABEL_SWITCH_NOT_FORGOT_USERNAME_VALUE = "";
        public static string LABEL_SWITCH_NOT_FORGOT_SESSION_VALUE = "";
        public static string LABEL_NUMBER_PHONE_VALUE = "";
        public static string LABEL_AMOUNT_TAE_VALUE = "";
        public static string LABEL_NO_SERVICES_VALUE = "";
        public static string LABEL_MORE_SERVICES_VALUE = "";
        public static string LABEL_SEARCH_SERVICE_VALUE = "";
        public static string LABEL_ENTER_REFERENCE_VALUE = "";
        public static string LABEL_ENTER_AMOUNT_VALUE = "";
        public static string LABEL_ENTER_DV_VALUE = "";
        public static string LABEL_ACCOUNT_VALUE = "";
        public static string LABEL_COMPANY_VALUE = "";
        public static string LABEL_CLIENT_VALUE = "";
        public static string LABEL_ALIAS_CLIENT_VALUE = "";
        public static string LABEL_DEVICE_VERSION_VALUE = "";
        public static string LABEL_DEPOSIT_DATA_VALUE = "";
        public static string LABEL_DATE_VALUE = "";
        public static string LABEL_TIME_VALUE = "";
        public static string LABEL_PROOF_VALUE = "";
        public static string LABEL_CAPTURE_PROOF_VALUE = "";
        public static string LABEL_CUTOFF_DATE_VALUE = "";
        public static string LABEL_DESCRIPTION_VALUE = "";
        /// <summary>
        /// The key's own name ends in VALUE, so its text field is LABEL_VALUE_VALUE: the _VALUE
        /// suffix is added to the full key name even when the word then appears twice. A search for
        /// fields ending in _VALUE still finds only texts, but a search for the bare word VALUE
        /// would also match the key LABEL_VALUE.
        /// </summary>
        public static string LABEL_VALUE_VALUE = "";
        public static string LABEL_NO_DATA_VALUE = "";
        public static string LABEL_REFERENCE_VALUE = "";
        public static string LABEL_PRODUCT_VALUE = "";
        public static string LABEL_FATHER_NAME_VALUE = "";
        public static string LABEL_NAME_SALE_VALUE = "";
        public static string LABEL_START_DATE_VALUE = "";
        public static string LABEL_END_DATE_VALUE = "";
        public static string LABEL_TODAY_VALUE = "";
        public static string LABEL_YESTERDAY_VALUE = "";
        public static string LABEL_OTHER_DAY_VALUE = "";
        public static string LABEL_NOMINAL_SALE_VALUE = "";
        public static string LABEL_TRANSFERS_OUT_VALUE = "";
        public static string LABEL_TRANSFERS_IN_VALUE = "";
        public static string LABEL_DISCOUNT_SALE_VALUE = "";
        public static string LABEL_CHILD_EARNINGS_VALUE = "";
        public static string LABEL_ACUMULATED_CHILD_EARNINGS_VALUE = "";
        public static string LABEL_BUTTON_SEND_UPPER_VALUE = "";
        public static string LABEL_BUTTON_APPLY_VALUE = "";
        public static string LABEL_BUTTON_OK_VALUE = "";
        public static string LABEL_BUTTON_CANCEL_VALUE = "";
        public static string LABEL_BUTTON_BACK_VALUE = "";
        public static string LABEL_BUTTON_SEND_VALUE = "";
        public static string LABEL_BUTTON_CAPTURE_DEPOSIT_VALUE = "";
        public static string LABEL_BUTTON_SELECT_DEPOSIT_VALUE = "";
        public static string LABEL_BUTTON_CLOSE_VALUE = "";
        public static string LABEL_BUTTON_SEND_EMAIL_VALUE = "";
        public static string LABEL_BUTTON_SEE_TICKET_VALUE = "";
        public static string LABEL_BUTTON_YES_VALUE = "";
        public static string LABEL_BUTTON_NO_VALUE = "";
        public static string LABEL_BUTTON_SINGIN_VALUE = "";
        public static string LABEL_BUTTON_OTHER_USERNAME_VALUE = "";
        public static string LABEL_BUTTON_HELP_VALUE = "";
        public static string LABEL_BUTTON_NEXT_VALUE = "";
        public static string LABEL_BUTTON_APPLY_CHANGES_VALUE = "";
        public static string LABEL_BUTTON_GENERATE_VALUE = "";
        public static string LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE = "";
        public static string LABEL_QUESTION_TAE_VALUE = "";
        public static string LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE_VALUE = "";
        public static string LABEL_QUESTION_SERVICES_SEND_VALUE = "";
        public static string LABEL_PROMPT_AMOUNT_TITLE_VALUE = "";
        public static string LABEL_PROMPT_AMOUNT_MESSAGE_VALUE = "";
        public static string LABEL_ERROR_CONFIGURATION_VALUE = "";
        public static string LABEL_ERROR_NOTIFICATIONS_VALUE = "";
        public static string LABEL_ERROR_CULTURE_VALUE = "";
        public static string LABEL_ERROR_CURRENT_BALANCE_VALUE = "";
        public static string LABEL_LOGIN_ERROR_USERNAME_VALUE = "";
        public static string LABEL_LOGIN_ERROR_SINGIN_VALUE = "";
        /// <summary>
        /// These two fields are the only places in the class for the English and Spanish option
        /// texts. Code that holds the key strings LABEL_ENGLISH or LABEL_SPANISH must map them to
        /// these PROFILE_ names itself.
        /// </summary>
        public static string PROFILE_LABEL_ENGLISH_VALUE = "";
        public static string PROFILE_LABEL_SPANISH_VALUE = "";
        public static string PROFILE_TITLE_VALUE = "";
        public static string LABEL_LOGIN_ERROR_AUTHORIZATION_CODE_VALUE = "";
        public static string LABEL_LOGIN_ERROR_GET_INFORMATION_VALUE = "";
        public static string LABEL_LOGIN_ERROR_GET_PRODUCTS_VALUE = "";
        public static string LABEL_TAE_ERROR_BRAND_VALUE = "";
        public static string LABEL_TAE_ERROR_PACKAGE_VALUE = "";
        public static string LABEL_TAE_ERROR_PRODUCTS_VALUE = "";
        public static string LABEL_TAE_ERROR_PHONE_EMPTY_VALUE = "";
        public static string LABEL_TAE_ERROR_PHONE_LENGHT_VALUE = "";
        public static string LABEL_TAE_ERROR_BRAND_EMPTY_VALUE = "";
        public static string LABEL_TAE_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_TAE_ERROR_SEND_TRANSACTION_VALUE = "";
        public static string LABEL_SERVICES_ERROR_VALIDATE_REFERENCE_VALUE = "";
        public static string LABEL_SERVICES_ERROR_FEE_VALUE = "";
        public static string LABEL_SERVICES_ERROR_BRAND_VALUE = "";
        public static string LABEL_SERVICES_ERROR_DV_PRODUCTS_VALUE = "";
        public static string LABEL_SERVICES_ERROR_PRODUCTS_VALUE = "";
        public static string LABEL_SERVICES_ERROR_REFERENCE_EMPTY_VALUE = "";
        public static string LABEL_SERVICES_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_SERVICES_ERROR_DV_EMPTY_VALUE = "";
        public static string LABEL_SERVICES_ERROR_BRAND_EMPTY_VALUE = "";
        public static string LABEL_SERVICES_ERROR_NEXT_STEP_VALUE = "";
        public static string LABEL_SERVICES_ERROR_AMOUNT_ZERO_VALUE = "";
        public static string LABEL_SERVICES_ERROR_CODE_QR_VALUE = "";
        public static string LABEL_SERVICES_ERROR_SEND_VALUE = "";
        public static string LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT_VALUE = "";
        public static string LABEL_SERVICES_ERROR_AMOUNT_PROMPT_VALUE = "";
        public static string LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT_VALUE = "";
        public static string LABEL_REPORTS_ERROR_BALANCE_VALUE = "";
        public static string LABEL_REPORTS_ERROR_SELECT_DATE_VALUE = "";
        public static string LABEL_REPORTS_ERROR_DATES_VALUE = "";
        public static string LABEL_REPORTS_ERROR_END_DATE_VALUE = "";
        public static string LABEL_REPORTS_ERROR_SALES_VALUE = "";
        public static string LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION_VALUE = "";
        public static string LABEL_REPORTS_ERROR_TYPE_TRANSACTION_VALUE = "";
        public static string LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID_VALUE = "";
        public static string LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID_VALUE = "";
        public static string DEPOSIT_POPUP_SUCCESS_VALUE = "";
        public static string LABEL_HOME_VALUE = "";
        public static string LABEL_AVAILABLE_BALANCE_VALUE = "";
        public static string LABEL_SEARCH_CLIENT_VALUE = "";
        public static string LABEL_CLIENT_BALANCE_VALUE = "";
        public static string LABEL_ENTER_DESCRIPTION_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_CLIENT_EMPTY_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_AMOUNT_ZERO_VALUE = "";
        public static string LABEL_QUESTION_TRANSFERS_VALUE = "";
        public static string LABEL_TAE_ERROR_SELECT_AMOUNT_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_CLIENTS_VALUE = "";
        public static string LABEL_TRANSFERS_ERROR_SEND_VALUE = "";
        public static string LABEL_PROFILE_ERROR_LANGUAGE_VALUE = "";
        public static string LABEL_ENTER_FOLIO_VALUE = "";
        public static string LABEL_DEPOSIT_DATE_VALUE = "";
        public static string LABEL_DEPOSIT_TIME_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_DATE_EMPTY_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_TIME_EMPTY_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_FOLIO_EMPTY_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_PROOF_EMPTY_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_AMOUNT_ZERO_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_SEND_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_CAMERA_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_PHOTO_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_SELECT_PHOTO_VALUE = "";
        public static string LABEL_QUESTION_DEPOSITS_VALUE = "";
        /// <summary>
        /// Despite its name, this is an ordinary string field like its neighbours. It starts empty,
        /// and nothing here checks or parses whatever is assigned to it.
        /// </summary>
        public static string LABEL_DEPOSITS_IMAGE_URL_VALUE = "";
        public static string LABEL_DEPOSITS_ERROR_SELECT_DATE_VALUE = "";
        public static string LABEL_SUCCESS_EMAIL_VALUE = "";
        public static string LABEL_RECHARGE_VALUE = "";
        public static string LABEL_PROCESSING_VALUE = "";
        public static string LABEL_SEARCH_LISTVIEW_VALUE = "";
        public static string LABEL_ENTER_EMAIL_VALUE = "";
        public static string LABEL_ERROR_EMAIL_INVALID_VALUE = "";
        public static string LABEL_ERROR_EMAIL_SEND_VALUE = "";
        public static string LABEL_ERROR_TICKET_DETAILS_VALUE = "";
        public static string LABEL_REGISTER_EMAIL_TITLE_VALUE = "";
        public static string LABEL_BANK_REFERENCE_VALUE = "";
        public static string LABEL_DEPOSIT_DATE_EMAIL_VALUE = "";
        public static string LABEL_DEPOSIT_TIME_EMAIL_VALUE = "";
        public static string LABEL_SERVICES_ERROR_MINIMUM_AMOUNT_VALUE = "";
        public static string LABEL_OTHER_SERVICES_USER_VALUE = "";
        public static string LABEL_OTHER_SERVICES_REFERENCE_VALUE = "";
        public static string LABEL_OTHER_SERVICES_AMOUNT_VALUE = "";
        public static string LABEL_OTHER_SERVICES_IDENTITY_VALUE = "";
        public static string LABEL_OTHER_SERVICES_TITLE_ORDER_VALUE = "";
        public static string LABEL_OTHER_SERVICES_AMOUNT_LABEL_VALUE = "";
        public static string LABEL_OTHER_SERVICES_COMISION_LABEL_VALUE = "";
        public static string LABEL_OTHER_SERVICES_TOTAL_LABEL_VALUE = "";
        public static string LABEL_OTHER_SERVICES_BUTTON_SEND_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_IDENTITY_PRODUCTS_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_REFERENCE_EMPTY_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_USER_EMPTY_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_IDENTITY_EMPTY_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_CREDIT_CLIENTS_VALUE = "";
        public static string LABEL_OTHER_SERVICES_ERROR_SEND_VALUE = "";
        public static string LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_IN_VALUE = "";
        public static string LABEL_QUESTION_OTHER_SERVICES_SEND_TOKA_CASH_OUT_VALUE = "";
        /// <summary>
        /// LABEL_VELRATRA_VALUE comes before LABEL_MORE_VELRATRA_VALUE, although their keys are declared
        /// the other way round. This is another case where declaration order means nothing.
        /// </summary>
        public static string LABEL_VELRATRA_VALUE = "";
        public static string LABEL_MORE_VELRATRA_VALUE = "";
        public static string LABEL_SEARCH_VELRATRA_VALUE = "";
        public static string LABEL_VELRATRA_BUTTON_SEND_VALUE = "";
        public static string LABEL_VELRATRA_ERROR_PRODUCTS_VALUE = "";
        public static string LABEL_VELRATRA_ERROR_PHONE_EMPTY_VALUE = "";
        public static string LABEL_VELRATRA_ERROR_SEND_VALUE = "";
        public static string LABEL_QUESTION_VELRATRA_VALUE = "";
        public static string LABEL_REDES_PEAJE_VALUE = "";
        public static string LABEL_REDES_PEAJE_AMOUNT_VALUE = "";
        public static string LABEL_REDES_PEAJE_TAG_VALUE = "";
        public static string LABEL_REDES_PEAJE_BUTTON_SEND_VALUE = "";
        public static string LABEL_REDES_PEAJE_ERROR_PRODUCTS_VALUE = "";
        public static string LABEL_REDES_PEAJE_ERROR_TAG_EMPTY_VALUE = "";
        public static string LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY_VALUE = "";
        public static string LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT_VALUE = "";
        public static string LABEL_REDES_PEAJE_ERROR_SEND_VALUE = "";
        public static string LABEL_REDES_PEAJE_QUESTION_VALUE = "";
        public static string LABEL_ORIFLAME_SELECT_ACCOUNT_VALUE = "";
        public static string LABEL_ORIFLAME_ACCOUNT_VALUE = "";
        public static string LABEL_ORIFLAME_DATE_VALUE = "";
        public static string LABEL_ORIFLAME_AMOUNT_VALUE = "";
        public static string LABEL_ORIFLAME_CHANGE_ACCOUNT_VALUE = "";
        public static string LABEL_ERROR_SEND_WHATSAPP_VALUE = "";
        public static string LABEL_BUTTON_WHATSAPP_VALUE = "";
        public static string LABEL_ENTER_NUMBER_WHATSAPP_VALUE = "";
        public static string LABEL_BUTTON_SEND_EMAIL_NEW_VALUE = "";
        public static string LABEL_GET_TICKET_TILTE_VALUE = "";
        public static string LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY_VALUE = "";
        public static string LABEL_GET_TICKET_ERROR_DATE_EMPTY_VALUE = "";
        public static string LABEL_GET_TICKET_ERROR_FOLIO_EMPTY_VALUE = "";
        public static string LABEL_GET_TICKET_ERROR_SEND_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_TITLE_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_PRINTER_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_NO_PRINTERS_ERROR_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_PRINTER_ERROR_VALUE = "";
        public static string LABEL_BUTTON_PRINT_VALUE = "";
        public static string LABEL_ERROR_PRINT_VALUE = "";
        public static string LABEL_ERROR_PRINT_NO_PRINTER_VALUE = "";
        public static string LABEL_QUESTION_NO_PRINTER_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_SELECT_PRINTER_ERROR_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_APPLY_ERROR_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_STEPS_VALUE = "";
        public static string LABEL_NOTIFICATIONS_VALUE = "";
        public static string LABEL_DEVICE_CONFIG_VALUE = "";
        public static string LABEL_PRINT_SETTINGS_VALUE = "";
        public static string LABEL_TERMINAL_SETTINGS_TITLE_VALUE = "";
        public static string LABEL_PAYMENTS_QR_TIME_VALUE = "";
        public static string LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE = "";
        public static string LABEL_PAYMENTS_QR_QUESTION_RETIRO_VALUE = "";
        public static string LABEL_PAYMENTS_QR_RETIRO_TITLE_VALUE = "";
        public static string LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO_VALUE = "";
        public static string LABEL_PAYMENTS_QR_ERROR_SEND_VALUE = "";
        public static string LABEL_PAYMENTS_QR_SEND_REVERSE_VALUE = "";
        public static string LABEL_PAYMENTS_VALUE = "";
        public static string LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS_VALUE = "";
        public static string LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID_VALUE = "";
        public static string LABEL_PENDINGS_VALUE = "";
        public static string LABEL_APPLIED_VALUE = "";
        public static string LABEL_NOTIFICATIONS_ERROR_LIST_VALUE = "";
        public static string LABEL_NOTIFICATIONS_PERMISSION_ERROR_VALUE = "";
        public static string LABEL_LOCATION_QUESTION_VALUE = "";
        public static string LABEL_PAYMENTS_DEPOSIT_DETAILS_TITLE_VALUE = "";
        public static string LABEL_PAYMENTS_DEPOSIT_DATE_PAYMENT_VALUE = "";
        public static string LABEL_PAYMENTS_DEPOSIT_DATE_APPLIED_VALUE = "";
        public static string LABEL_PAYMENTS_DEPOSIT_CHARGE_VALUE = "";
        public static string LABEL_PAYMENTS_DEPOSIT_IVA_VALUE = "";
        public static string LABEL_PAYMENTS_TRX_CHARGE_VALUE = "";
        /// <summary>
        /// The class gives no default or fallback text. A text field that is never assigned keeps
        /// its empty starting value rather than showing, for example, its key name, so a new key is
        /// only useful once its _VALUE field is added and filled as well.
        /// </summary>
        public static string LABEL_PAYMENTS_TOTAL_DEPOSIT_VALUE = "";
    }
}
