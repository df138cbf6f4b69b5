/*
 * Keeps session state in static fields shared by the whole process: the user record, the latest
 * sale and reference objects, product and image data, language labels, login credentials, and one
 * Config entry per setting. Nothing is copied, so every reader sees the same objects and any
 * assignment replaces the value for all of them. The Config entries sit in private fields behind
 * internal properties that pass values straight through with no checks; each stays null until its
 * setter runs, so a read before then returns null.
 */
using Plugin.Settings;
using System.Collections.Generic;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// Every member is static, so instances carry no state; access goes through the type name, e.g.
    /// UserConf.UserInfo.
    /// </summary>
    public class UserConf
    {
        /// <summary>
        /// Null until assigned, so every reader has to check for null first.
        /// </summary>
        public static UserInformation UserInfo = null;
        /// <summary>
        /// Each of these holds one object at a time; storing a new one replaces it for every
        /// reader, and the earlier object stays reachable only where it was already referenced.
        /// </summary>
        public static bpReferenceResponse ReferenceResponse = null;
        public static tokaReferenceResponse TokaReferenceResponse = null;
        public static SaleServices newSaleServices = null;
        public static SaleTokaServices newSaleTokaServices = null;
        public static PaymentQrZentator newSaleQrZentator = null;
        public static PaymentQrWellario newSaleQrWellario = null;
        /// <summary>
        /// Null until assigned; once set, Products[id] throws KeyNotFoundException for an id with
        /// no entry, while TryGetValue(7, out var arr) just returns false and leaves arr null.
        /// </summary>
        public static Dictionary<int, ProductsDicValueResponse[]> Products = null;
        public static List<ProductsImages> ProductsImages = null;
        /// <summary>
        /// The only collection here that starts non-null: an empty list, so Count is 0 and foreach
        /// runs zero times before any language is added, whereas enumerating Products or
        /// ProductsImages before assignment throws NullReferenceException.
        /// </summary>
        public static List<LanguageValue> Langs = new List<LanguageValue>();
        /// <summary>
        /// No initializer, so this and NewClientInfo start at null, the default for a reference
        /// field.
        /// </summary>
        public static Labels NewLabels;
        /// <summary>
        /// Credentials live in static strings for the process lifetime; null means none has been
        /// stored.
        /// </summary>
        public static string Login = null;
        public static string Password = null;
        public static ClientInfo NewClientInfo;

        /// <summary>
        /// Backing fields for the internal properties below; they are private by default, so
        /// outside code reaches them only through those properties, and each starts null.
        /// </summary>
        static Config[] config = null;
        static Config brandsApp = null;
        static Config tae_main_products = null;
        static Config tae_main_package = null;
        static Config services_main_products = null;
        static Config others_services_main_products = null;
        static Config payments_main_products = null;
        static Config pines_main_products = null;
        static Config redes_peaje_main_products = null;
        static Config services_fixed_provider_amount = null;
        static Config languagesJson = null;
        static Config smpt_port = null;
        static Config smpt_host = null;
        static Config smpt_user = null;
        static Config smpt_pass = null;
        static Config smpt_deposit = null;
        static Config products_keyboard_default = null;
        static Config cultureinfo_default = null;
        static Config regex_only_numbers = null;
        static Config regex_only_numbers_and_letters = null;
        static Config products_tae_package_label_replaced = null;
        static Config smpt_deposit_by_beownerid = null;
        static Config smpt_timeout = null;
        static Config owners = null;
        static Config debug_mode = null;
        static Config url_help = null;
        static Config url_help_image = null;
        static Config special_products = null;
        static Config default_country_code = null;
        static Config services_show_data = null;
        static Config enabled_print_option = null;
        static Config image_deposit_size = null;
        static Config deposit_debug_mode = null;
        static Config tae_images_download = null;
        static Config ps_images_download = null;
        static Config ps_references_images_download = null;
        static Config pines_images_download = null;
        static Config payments_images_download = null;
        static Config url_images_download = null;
        static Config pass_phrase_miratix = null;
        static Config qr_caja_miratix = null;
        static Config qr_agente_miratix = null;
        static Config qr_subsidiaria_miratix = null;
        static Config qr_terminal_miratix = null;
        static Config qr_url_miratix_api = null;
        static Config notifications_url_api = null;
        static Config sha_256_login_qr_key = null;
        static Config qr_user_miratix_login = null;
        static Config qr_password_miratix_login = null;
        static Config qr_url_coppelpay = null;
        static Config qr_coppelpay_server = null;
        static Config qr_coppelpay_sdk = null;
        static Config qr_coppelpay_private_key = null;
        static Config qr_coppelpay_cpl_business = null;
        static Config qr_coppelpay_success_redirect = null;
        static Config qr_url_api_coppelpay = null;
        static Config report_take_items_count = null;

        /// <summary>
        /// The property shares its name with the Config element type; in type positions, such as
        /// the field declarations above, the name still resolves to the type, while in expressions
        /// inside this class it refers to this property.
        /// </summary>
        internal static Config[] Config
        {
            get
            {
                // Returns the array itself, not a copy, so changing an element through the result
                // changes it for every reader.
                return config;
            }

            set
            {
                // Stores whatever is passed, including null, with no validation and no change
                // notification.
                config = value;
            }
        }

        /// <summary>
        /// Like every Config property below, a pass-through to its private field: the getter
        /// returns exactly the last value set, or null if none has been.
        /// </summary>
        internal static Config BrandsApp
        {
            get
            {
                return brandsApp;
            }

            set
            {
                brandsApp = value;
            }
        }

        /// <summary>
        /// Assigning a new Config replaces the reference for all later reads, but code already
        /// holding the old object keeps seeing the old one.
        /// </summary>
        internal static Config TaeMainProducts
        {
            get
            {
                return tae_main_products;
            }

            set
            {
                tae_main_products = value;
            }
        }

        internal static Config TaeMainPackage
        {
            get
            {
                return tae_main_package;
            }

            set
            {
                tae_main_package = value;
            }
        }

        internal static Config ServicesMainProducts
        {
            get
            {
                return services_main_products;
            }

            set
            {
                services_main_products = value;
            }
        }

        internal static Config OthersServicesMainProducts
        {
            get
            {
                return others_services_main_products;
            }

            set
            {
                others_services_main_products = value;
            }
        }

        internal static Config PaymentsMainProducts
        {
            get
            {
                return payments_main_products;
            }

            set
            {
                payments_main_products = value;
            }
        }

        internal static Config PinesMainProducts
        {
            get
            {
                return pines_main_products;
            }

            set
            {
                pines_main_products = value;
            }
        }

        internal static Config RedesPeajeMainProducts
        {
            get
            {
                return redes_peaje_main_products;
            }

            set
            {
                redes_peaje_main_products = value;
            }
        }

        internal static Config ServicesFixedProviderAmount
        {
            get
            {
                return services_fixed_provider_amount;
            }

            set
            {
                services_fixed_provider_amount = value;
            }
        }

        internal static Config LanguagesJson
        {
            get
            {
                return languagesJson;
            }

            set
            {
                languagesJson = value;
            }
        }

        /// <summary>
        /// Holds a Config object, not a port number; no conversion to int happens here.
        /// </summary>
        internal static Config Smpt_Port
        {
            get
            {
                return smpt_port;
            }

            set
            {
                smpt_port = value;
            }
        }

        internal static Config Smpt_Host
        {
            get
            {
                return smpt_host;
            }

            set
            {
                smpt_host = value;
            }
        }

        internal static Config Smpt_User
        {
            get
            {
                return smpt_user;
            }

            set
            {
                smpt_user = value;
            }
        }

        internal static Config Smpt_Pass
        {
            get
            {
                return smpt_pass;
            }

            set
            {
                smpt_pass = value;
            }
        }

        internal static Config Smpt_Deposit
        {
            get
            {
                return smpt_deposit;
            }

            set
            {
                smpt_deposit = value;
            }
        }

        internal static Config Products_Keyboard_Default
        {
            get
            {
                return products_keyboard_default;
            }

            set
            {
                products_keyboard_default = value;
            }
        }

        /// <summary>
        /// Separate from Constants.cultureInfo; setting this property leaves that field unchanged,
        /// so the two can differ.
        /// </summary>
        internal static Config CultureInfo_Default
        {
            get
            {
                return cultureinfo_default;
            }

            set
            {
                cultureinfo_default = value;
            }
        }

        /// <summary>
        /// Holds the Config as given; no Regex is built or cached here, so a bad pattern is not
        /// caught when it is set.
        /// </summary>
        internal static Config Regex_Only_Numbers
        {
            get
            {
                return regex_only_numbers;
            }

            set
            {
                regex_only_numbers = value;
            }
        }

        internal static Config Regex_Only_Numbers_And_Letters
        {
            get
            {
                return regex_only_numbers_and_letters;
            }

            set
            {
                regex_only_numbers_and_letters = value;
            }
        }

        internal static Config Products_Tae_Package_Label_Replaced
        {
            get
            {
                return products_tae_package_label_replaced;
            }

            set
            {
                products_tae_package_label_replaced = value;
            }
        }

        internal static Config Smpt_Deposit_By_BeOwnerID
        {
            get
            {
                return smpt_deposit_by_beownerid;
            }

            set
            {
                smpt_deposit_by_beownerid = value;
            }
        }

        internal static Config Smpt_Timeout
        {
            get
            {
                return smpt_timeout;
            }

            set
            {
                smpt_timeout = value;
            }
        }

        /// <summary>
        /// Unlike most properties here, its name echoes no key string in Constants; the entry it
        /// carries is whatever was last assigned.
        /// </summary>
        internal static Config Owners
        {
            get
            {
                return owners;
            }

            set
            {
                owners = value;
            }
        }

        internal static Config Debug_Mode
        {
            get
            {
                return debug_mode;
            }

            set
            {
                debug_mode = value;
            }
        }

        internal static Config Url_Help
        {
            get
            {
                return url_help;
            }

            set
            {
                url_help = value;
            }
        }

        internal static Config Url_Help_Image
        {
            get
            {
                return url_help_image;
            }

            set
            {
                url_help_image = value;
            }
        }

        internal static Config Special_Products
        {
            get
            {
                return special_products;
            }

            set
            {
                special_products = value;
            }
        }

        /// <summary>
        /// Property names here drop the underscores their fields use (ServicesShowData reads
        /// services_show_data); the pairing is fixed by the field each accessor touches, not by a
        /// name pattern.
        /// </summary>
        internal static Config ServicesShowData
        {
            get
            {
                return services_show_data;
            }

            set
            {
                services_show_data = value;
            }
        }

        internal static Config Default_Country_Code
        {
            get
            {
                return default_country_code;
            }

            set
            {
                default_country_code = value;
            }
        }
        internal static Config EnabledPrintOption
        {
            get
            {
                return enabled_print_option;
            }

            set
            {
                enabled_print_option = value;
            }
        }
        internal static Config Image_Deposit_Size
        {
            get
            {
                return image_deposit_size;
            }

            set
            {
                image_deposit_size = value;
            }
        }
        internal static Config Deposit_Debug_Mode
        {
            get
            {
                return deposit_debug_mode;
            }

            set
            {
                deposit_debug_mode = value;
            }
        }
        internal static Config Tae_Images_Download
        {
            get
            {
                return tae_images_download;
            }

            set
            {
                tae_images_download = value;
            }
        }
        internal static Config Ps_Images_Download
        {
            get
            {
                return ps_images_download;
            }

            set
            {
                ps_images_download = value;
            }
        }
        /// <summary>
        /// The property name omits Images, yet it reads and writes ps_references_images_download.
        /// </summary>
        internal static Config Ps_References_Download
        {
            get
            {
                return ps_references_images_download;
            }

            set
            {
                ps_references_images_download = value;
            }
        }
        internal static Config Pines_Images_Download
        {
            get
            {
                return pines_images_download;
            }

            set
            {
                pines_images_download = value;
            }
        }
        internal static Config Payments_Images_Download
        {
            get
            {
                return payments_images_download;
            }

            set
            {
                payments_images_download = value;
            }
        }
        internal static Config Url_Images_Download
        {
            get
            {
                return url_images_download;
            }

            set
            {
                url_images_download = value;
            }
        }
        /// <summary>
        /// Like the password and key properties nearby, it exposes its Config to any code in the
        /// assembly through internal access.
        /// </summary>
        internal static Config Pass_Phrase_Miratix
        {
            get
            {
                return pass_phrase_miratix;
            }

            set
            {
                pass_phrase_miratix = value;
            }
        }
        /// <summary>
        /// This and the next four properties share one naming pattern but are set independently, so
        /// filling one leaves the others null.
        /// </summary>
        internal static Config Qr_Caja_Miratix
        {
            get
            {
                return qr_caja_miratix;
            }

            set
            {
                qr_caja_miratix = value;
            }
        }
        internal static Config Qr_Agente_Miratix
        {
            get
            {
                return qr_agente_miratix;
            }

            set
            {
                qr_agente_miratix = value;
            }
        }
        internal static Config Qr_Subsidiaria_Miratix
        {
            get
            {
                return qr_subsidiaria_miratix;
            }

            set
            {
                qr_subsidiaria_miratix = value;
            }
        }
        internal static Config Qr_Terminal_Miratix
        {
            get
            {
                return qr_terminal_miratix;
            }

            set
            {
                qr_terminal_miratix = value;
            }
        }
        internal static Config Qr_Url_Miratix_Api
        {
            get
            {
                return qr_url_miratix_api;
            }

            set
            {
                qr_url_miratix_api = value;
            }
        }
        /// <summary>
        /// Holds a Config rather than a Uri; no address is parsed or checked when it is set.
        /// </summary>
        internal static Config Notifications_Url_Api
        {
            get
            {
                return notifications_url_api;
            }

            set
            {
                notifications_url_api = value;
            }
        }
        internal static Config SHA_256_Login_Qr_Key
        {
            get
            {
                return sha_256_login_qr_key;
            }

            set
            {
                sha_256_login_qr_key = value;
            }
        }
        internal static Config Qr_User_Miratix_Login
        {
            get
            {
                return qr_user_miratix_login;
            }

            set
            {
                qr_user_miratix_login = value;
            }
        }
        internal static Config Qr_Password_Miratix_Login
        {
            get
            {
                return qr_password_miratix_login;
            }

            set
            {
                qr_password_miratix_login = value;
            }
        }
        /// <summary>
        /// First of seven properties sharing one naming pattern; setting one leaves the others
        /// untouched, so a reader needing several must check each for null.
        /// </summary>
        internal static Config Qr_Url_Coppelpay
        {
            get
            {
                return qr_url_coppelpay;
            }

            set
            {
                qr_url_coppelpay = value;
            }
        }
        internal static Config Qr_Coppelpay_Server
        {
            get
            {
                return qr_coppelpay_server;
            }

            set
            {
                qr_coppelpay_server = value;
            }
        }
        internal static Config Qr_Coppelpay_Sdk
        {
            get
            {
                return qr_coppelpay_sdk;
            }

            set
            {
                qr_coppelpay_sdk = value;
            }
        }
        internal static Config Qr_Coppelpay_Private_Key
        {
            get
            {
                return qr_coppelpay_private_key;
            }

            set
            {
                qr_coppelpay_private_key = value;
            }
        }
        internal static Config Qr_Coppelpay_Cpl_Business
        {
            get
            {
                return qr_coppelpay_cpl_business;
            }

            set
            {
                qr_coppelpay_cpl_business = value;
            }
        }
        internal static Config Qr_Coppelpay_Success_Redirect
        {
            get
            {
                return qr_coppelpay_success_redirect;
            }

            set
            {
                qr_coppelpay_success_redirect = value;
            }
        }
        internal static Config Qr_Url_Api_Coppelpay
        {
            get
            {
                return qr_url_api_coppelpay;
            }

            set
            {
                qr_url_api_coppelpay = value;
            }
        }

        /// <summary>
        /// No count is parsed or range-checked here, so zero, negative or non-numeric content
        /// reaches readers unchanged.
        /// </summary>
        internal static Config Report_Take_Items_Count
        {
            get
            {
                return report_take_items_count;
            }

            set
            {
                report_take_items_count = value;
            }
        }
    }
}
