/*
 * Holds process-wide static values shared across the app: one HttpClient, a base service address
 * with a {0} slot, fixed key strings and operation names, and mutable fields for device data, the
 * current page, keyed request objects and awaitable handoffs between callers. Every member is
 * static, so each value lives for the process lifetime and any write is seen by every reader. The
 * readonly fields are set once when the type initializes, while the other public fields are plain
 * mutable globals with no locking.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using System.Threading.Tasks;
using Newtonsoft.Json;
using XamarinTordaRioApp.Models;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using Rg.Plugins.Popup.Extensions;
using Plugin.DeviceInfo;
using System.Runtime.CompilerServices;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Globalization;

namespace XamarinTordaRioApp.AppCode
{
    /// <summary>
    /// Static class, so it cannot be instantiated and its field initializers run once, the first
    /// time any member is touched; an exception in one of them, such as the culture lookup below,
    /// surfaces as TypeInitializationException and leaves the whole class unusable.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// One HttpClient for the whole process, which is how HttpClient is meant to be used; the
        /// readonly field cannot be swapped, so per-call settings belong on each request message,
        /// since shared properties such as DefaultRequestHeaders are seen by every caller.
        /// </summary>
        public static readonly HttpClient CLIENT = new HttpClient();
        public static readonly string CONFIG_ID = "xamarin.tordario.mx";
        public static readonly string CONFIG_ID_ANDROID = "android.tordario.mx.v511";
        public static readonly string CONFIG_ID_IOS = "ios.tordario.mx.v51";
        /// <summary>
        /// Read once at type initialization; ?? only replaces null, so an unset TORDARIO_WS_URL
        /// falls back to the literal, but one set to an empty string yields an empty address. {0}
        /// is a composite format item, e.g. string.Format(WS_URL, GET_INFORMATION) ends in
        /// /getInformation; a replacement needs that slot, and a {1} would make a one-argument
        /// Format call throw FormatException.
        /// </summary>
        public static readonly string WS_URL = Environment.GetEnvironmentVariable("TORDARIO_WS_URL") ?? "http://203.0.113.10:54645/wsMobile.svc/{0}";
        public static readonly int LABEL_CATEGORY_ID = 4;

        /// <summary>
        /// Null until assigned; being static it carries only the latest value, so a second
        /// assignment replaces the first for every reader.
        /// </summary>
        public static TicketResponse TICKETRESPONSE = null;

        /// <summary>
        /// Static TaskCompletionSource slots, null until a caller stores one. A source completes
        /// only once (SetResult throws on a second call, TrySetResult returns false), so a fresh
        /// instance has to be stored before each wait, and code that reads the field after it was
        /// replaced completes the newer wait, not the older one.
        /// </summary>
        public static TaskCompletionSource<bool> TCS;
        public static TaskCompletionSource<object> TCSJSONLISTVIEW;
        public static TaskCompletionSource<string> TCSSTRING;

        public static string ACTUAL_PAGE = "MainPage";
        /// <summary>
        /// Built once at type initialization; culture names match case-insensitively, so "es-Mx"
        /// resolves to Spanish (Mexico), and a call such as 1234.5.ToString("N2", cultureInfo) uses
        /// that culture's separators and grouping.
        /// </summary>
        public static CultureInfo cultureInfo = new CultureInfo("es-Mx");
        public static readonly bool SMPT_ENABLE_SSL = true;

        /// <summary>
        /// A string rather than a bool, so null, empty and any text are three distinct states.
        /// </summary>
        public static string IsMailSent = null;

        public static bool OPEN_PAGE = false;
        public static bool RESPONSE = false;
        /// <summary>
        /// Starts as a placeholder address; the device fields below start empty rather than null,
        /// so string methods can be called on them before anything is assigned.
        /// </summary>
        public static string IP_ADDRESS = "0.0.0.0";
        public static string IMEI = string.Empty;
        public static string SO_VERSION = string.Empty;
        public static string MAC = string.Empty;
        public static string PLATFORM = string.Empty;

        public static string LABEL_VERSION = "v5.1.1";

        public static string LABEL_TAE_BRAND_CODE = "LABEL_TAE_BRAND_CODE_";
        public static string PRODUCT_ABONO_REFERENCIADO = "PS_ABOE";

        /// <summary>
        /// Plain static flag and counter with no locking; ++ on countNotifications is a
        /// read-modify-write, so increments from two threads at once can be lost.
        /// </summary>
        public static bool channelInitialized = false;
        public static int countNotifications = 0;
        /// <summary>
        /// Plain Dictionary with the default case-sensitive ordinal comparer, so "A1" and "a1" are
        /// separate entries; Add throws ArgumentException on a duplicate key while the indexer
        /// overwrites, and concurrent writers need outside coordination.
        /// </summary>
        public static Dictionary<String, PaymentQrReverseZentatorRequest> paymentQrReverseZentatorPendings = new Dictionary<string, PaymentQrReverseZentatorRequest>();
        public static string NotificationResponse = string.Empty;


        #region CONFIGURACION

        /// <summary>
        /// Key strings where only the value counts, and styles vary (dots in "url.help",
        /// underscores in "url_images_download", upper case in "SHA256LOGINKEY"), so each must be
        /// kept character for character; names do not always echo values, e.g. PINES_MAIN_PRODUCTS
        /// holds "config.velratra.brands".
        /// </summary>
        public static readonly string BRAND_CRITERIA = "current.brands";
        public static readonly string TAE_MAIN_PRODUCTS = "tae_main_products";
        public static readonly string TAE_MAIN_PACKAGE = "tae_main_package";
        public static readonly string SERVICES_MAIN_PRODUCTS = "services.main.products";
        public static readonly string OTHERS_SERVICES_MAIN_PRODUCTS = "others.services.main.products";
        public static readonly string PAYMENTS_MAIN_PRODUCTS = "payments.main.products";
        public static readonly string PINES_MAIN_PRODUCTS = "config.velratra.brands";
        public static readonly string REDES_PEAJE_MAIN_PRODUCTS = "redes.peaje.main.products";
        public static readonly string CONFIG_LANGUAGES = "config_languages";
        public static readonly string PRODUCT_VERIFICATION_CODE_CRITERIA = "services.verification.codes.plus";
        public static readonly string SERVICES_FIXED_PROVIDER_AMOUNT = "services_fixed_provider_amount";
        public static readonly string SMPT_PORT = "config.email.port";
        public static readonly string SMPT_HOST = "config.email.server";
        public static readonly string SMPT_USER = "config.email.user";
        public static readonly string SMPT_PASSWORD = "config.email.password";
        public static readonly string SMPT_DEPOSIT = "config.email.deposit";
        public static readonly string SMPT_DEPOSIT_BY_BEOWNERID = "config_email_deposit_by_owner";
        public static readonly string SMPT_TIMEOUT = "config.email.timeout";
        public static readonly string DEBUG_MODE = "debug.mode";
        public static readonly string URL_HELP = "url.help"; 
        public static readonly string URL_HELP_IMAGE = "url.help.image";
        public static readonly string SPECIAL_PRODUCTS = "special_products";
        public static readonly string DEFAULT_COUNTRY_CODE = "default_country_code";
        public static readonly string SHA256LOGINKEY = "SHA256LOGINKEY";
        public static readonly string PRODUCTS_KEYBOARD_DEFAULT = "products_keyboard_default";
        public static readonly string CULTUREINFO_DEFAULT = "cultureinfo_default";
        public static readonly string REGEX_ONLY_NUMBERS = "regex_only_numbers";
        public static readonly string REGEX_ONLY_NUMBERS_AND_LETTERS = "regex_only_numbers_and_letters";
        public static readonly string PRODUCTS_TAE_PACKAGE_LABEL_REPLACED = "products_tae_package_label_replaced";
        public static readonly string SERVICES_SHOW_DATA = "services_show_data";
        public static readonly string ENABLED_PRINT_OPTION = "enabled_print_option";
        public static readonly string IMAGE_DEPOSIT_SIZE = "image.deposit.size";
        public static readonly string DEPOSIT_DEBUG_MODE = "deposit.debug.mode";
        public static readonly string TAE_IMAGES_DOWNLOAD = "tae_images_download";
        public static readonly string PS_IMAGES_DOWNLOAD = "ps_images_download";
        public static readonly string PS_REFERENCES_IMAGES_DOWNLOAD = "ps_references_images_download";
        public static readonly string PINES_IMAGES_DOWNLOAD = "pines_images_download";
        public static readonly string PAYMENTS_IMAGES_DOWNLOAD = "payments_images_download";
        public static readonly string URL_IMAGES_DOWNLOAD = "url_images_download";
        public static readonly string PASS_PHRASE_MIRATIX = "pass_phrase_miratix";
        public static readonly string QR_CAJA_MIRATIX = "qr_caja_miratix";
        public static readonly string QR_AGENTE_MIRATIX = "qr_agente_miratix";
        public static readonly string QR_SUBSIDIARIA_MIRATIX = "qr_subsidiaria_miratix";
        public static readonly string QR_TERMINAL_MIRATIX = "qr_terminal_miratix";
        public static readonly string QR_URL_MIRATIX_API = "qr_url_miratix_api";
        public static readonly string NOTIFICATIONS_URL_API = "notifications_url_api";
        /// <summary>
        /// Differs from SHA256LOGINKEY in both separators and case, so the two are distinct keys.
        /// </summary>
        public static readonly string SHA256_LOGIN_QR_KEY = "SHA256.login.qr.key";
        public static readonly string QR_USER_MIRATIX_LOGIN = "qr_user_miratix_login";
        public static readonly string QR_PASSWORD_MIRATIX_LOGIN = "qr_password_miratix_login";
        public static readonly string QR_URL_COPPELPAY = "qr_url_coppelpay";
        public static readonly string QR_COPPELPAY_SERVER = "qr_coppelpay_server";
        public static readonly string QR_COPPELPAY_SDK = "qr_coppelpay_sdk";
        public static readonly string QR_COPPELPAY_PRIVATE_KEY = "qr_coppelpay_private_key";
        public static readonly string QR_COPPELPAY_CPL_BUSINESS = "qr_coppelpay_cpl_business";
        public static readonly string QR_COPPELPAY_SUCCESS_REDIRECT = "qr_coppelpay_success_redirect";
        public static readonly string QR_URL_API_COPPELPAY = "qr_url_api_coppelpay";
        public static readonly string REPORT_TAKE_ITEMS_COUNT = "report_take_items_count";
        #endregion

        #region WS_CONSTANTS
        /// <summary>
        /// Service operation names; placed in WS_URL's {0} slot, one becomes the last path segment,
        /// so each must match character for character, including case, underscores and suffixes
        /// such as the 2 in getCurrentBalanceReport2.
        /// </summary>
        public static readonly string GET_CONFIGURATION = "getConfigurations";
        public static readonly string GET_LANGUAGE_LABELS = "getLabels";
        public static readonly string GET_NOTIFICATIONS = "getNotifications";
        public static readonly string GET_INFORMATION = "getInformation";
        public static readonly string GET_PRODUCTS_TO_SELL = "getProductsToSell";
        public static readonly string GET_CURRENT_BALANCE = "getCurrentBalanceReport2";
        public static readonly string GET_TRANSACTIONS_REPORT = "getTransactionsReport";
        public static readonly string GET_PAYMENTS_REPORT = "getPaymentsReport";
        public static readonly string GET_DEPOSIT_BY_PAYMENT_DATE = "getDepositbyPaymentDate";
        public static readonly string GET_TRANSFERS_REPORT = "getTransfersReport2";
        public static readonly string GET_TRANSFERS_RECEIVED_REPORT = "Get_Report_Transfers_Reveived_V2";

        public static readonly string GET_SALES_REPORT = "getSalesReport";
        public static readonly string GET_BUSINESS_ENTITIES_NAME = "getCompanyName";
        public static readonly string GET_TICKET_TAE = "getTopUpTicketSMS";
        public static readonly string GET_TICKET_SERVICES = "getBillTicketSMS";
        public static readonly string GET_TICKET_VELRATRA = "getVelratraTicketSMS";
        public static readonly string GET_TICKET_TELEVIA = "getTViaTicketSMS";
        public static readonly string GET_TICKET_IAVE = "getIaveTicketSMS";
        
        /// <summary>
        /// Naming styles differ within this group (camelCase, PascalCase, underscores, 2 or V2
        /// suffixes), so a new entry cannot be inferred from its neighbours.
        /// </summary>
        public static readonly string SEND_TOP_UP_SALE_2 = "topUpSale2";
        public static readonly string SEND_SERVICES_SALE = "billPaymentSaleV2";
        public static readonly string SEND_VELRATRA_SALE = "velratraSale";
        public static readonly string SEND_TELEVIA_SALE = "tviaSale";
        public static readonly string SEND_IAVE_SALE = "iaveSale";
        public static readonly string SEND_REFERENCE_VALIDATION = "getBPReference";
        public static readonly string SEND_REFERENCE_TOKA_VALIDATION = "getTokaReference";
        public static readonly string SEND_SERVICES_TOKA = "TokaCashIn";
        public static readonly string SEND_SERVICES_TOKA_OUT = "TokaCashOut";
        public static readonly string GET_CLIENT_INFO = "Get_Client_Info_Json";
        public static readonly string SAVE_DEPOSIT = "Register_Deposit_by_Applicative";
        public static readonly string GET_CHILDS = "Get_Available_Children_Json";
        public static readonly string SEND_TRANSFER = "BalanceTransfer";
        public static readonly string GET_TICKET_TAE_HISTORY = "getTopUpTicketSMS_History";
        public static readonly string GET_TICKET_SERVICES_HISTORY = "getBillTicketSMS_History";
        public static readonly string PAYMENTS_SALES_TRANSACTION = "paymentsSale";

        public static readonly string NOTIFICATION_REGISTER_TOKEN = "notificationRegisterToken";
        public static readonly string GET_NOTIFICATIONS_BY_CLIENT_BY_TOKEN = "getNotificationsByClientIDByToken";
        public static readonly string UPDATE_NOTIFICATION_STATUS = "updateNotificationStatus";
        public static readonly string UPDATE_PAYMENT_TRANSACTION = "updatePaymentTransaction";

        #endregion

    }
}
