/*
 * Copies configuration entries downloaded from the server out of UserConf.Config and into separate
 * UserConf properties, matching each entry's Applicative_Key against a key held in Constants. The
 * one method reads the shared Config list and writes back into the same shared UserConf state.
 * Code that reads those properties sees fresh values only after SetConfigurations has run on a
 * filled Config. The default-culture entry also becomes a CultureInfo stored in
 * Constants.cultureInfo as a side effect.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.AppCode;
using Newtonsoft.Json;
using System.Linq;
using XamarinTordaRioApp.Views;
using Plugin.DeviceInfo;

namespace XamarinTordaRioApp.Services
{
    public partial class ApiService
    {
        /// <summary>
        /// Each property gets the whole matching entry, not just its Applicative_Value, so readers
        /// take the value out themselves. Assignments run top to bottom. If an exception is thrown
        /// partway, properties above that point are already updated and those below keep whatever
        /// they held before.
        /// </summary>
        public async Task SetConfigurations()
        {

            // When Config is null or empty, nothing is assigned and every UserConf property keeps
            // its earlier value instead of being cleared. Null is tested first, so Count() is
            // never called on a null list.
            if(UserConf.Config != null && UserConf.Config.Count() > 0){
                // Each lookup scans Config from the start and takes the first entry whose key
                // matches. For example, with entries [A, B, A'] where A and A' share a key, A wins
                // and A' is ignored. When no entry matches, FirstOrDefault returns the element
                // type's default, so a key missing from the server data leaves a default property
                // rather than stopping the method here.
                UserConf.BrandsApp = UserConf.Config.Where(W => W.Applicative_Key == Constants.BRAND_CRITERIA).FirstOrDefault();

                UserConf.TaeMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.TAE_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.TaeMainPackage = UserConf.Config.Where(W => W.Applicative_Key == Constants.TAE_MAIN_PACKAGE).FirstOrDefault();

                UserConf.ServicesMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.SERVICES_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.OthersServicesMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.OTHERS_SERVICES_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.PaymentsMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.PAYMENTS_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.PinesMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.PINES_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.RedesPeajeMainProducts = UserConf.Config.Where(W => W.Applicative_Key == Constants.REDES_PEAJE_MAIN_PRODUCTS).FirstOrDefault();

                UserConf.ServicesFixedProviderAmount = UserConf.Config.Where(W => W.Applicative_Key == Constants.SERVICES_FIXED_PROVIDER_AMOUNT).FirstOrDefault();

                // The mail host, password, port, user and deposit entries are looked up one by
                // one, so a single missing key affects only its own property.
                UserConf.Smpt_Host = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_HOST).FirstOrDefault();

                UserConf.Smpt_Pass = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_PASSWORD).FirstOrDefault();

                UserConf.Smpt_Port = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_PORT).FirstOrDefault();

                UserConf.Smpt_User = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_USER).FirstOrDefault();

                UserConf.Smpt_Deposit = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_DEPOSIT).FirstOrDefault();

                UserConf.Products_Keyboard_Default = UserConf.Config.Where(W => W.Applicative_Key == Constants.PRODUCTS_KEYBOARD_DEFAULT).FirstOrDefault();

                UserConf.CultureInfo_Default = UserConf.Config.Where(W => W.Applicative_Key == Constants.CULTUREINFO_DEFAULT).FirstOrDefault();

                // Unlike the other entries, this one is used at once. It assumes an entry with the
                // culture key exists and that its value is a name CultureInfo accepts. Otherwise
                // the exception skips every assignment after this line. Because it runs before the
                // regex and later lookups, moving it would change which properties are left unset
                // when it fails.
                Constants.cultureInfo = new System.Globalization.CultureInfo(UserConf.CultureInfo_Default.Applicative_Value);

                UserConf.Regex_Only_Numbers = UserConf.Config.Where(W => W.Applicative_Key == Constants.REGEX_ONLY_NUMBERS).FirstOrDefault();

                UserConf.Regex_Only_Numbers_And_Letters = UserConf.Config.Where(W => W.Applicative_Key == Constants.REGEX_ONLY_NUMBERS_AND_LETTERS).FirstOrDefault();

                UserConf.Products_Tae_Package_Label_Replaced = UserConf.Config.Where(W => W.Applicative_Key == Constants.PRODUCTS_TAE_PACKAGE_LABEL_REPLACED).FirstOrDefault();

                UserConf.Smpt_Deposit_By_BeOwnerID = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_DEPOSIT_BY_BEOWNERID).FirstOrDefault();

                UserConf.Smpt_Timeout = UserConf.Config.Where(W => W.Applicative_Key == Constants.SMPT_TIMEOUT).FirstOrDefault();

                UserConf.Debug_Mode = UserConf.Config.Where(W => W.Applicative_Key == Constants.DEBUG_MODE).FirstOrDefault();

                UserConf.Url_Help = UserConf.Config.Where(W => W.Applicative_Key == Constants.URL_HELP).FirstOrDefault();

                UserConf.Url_Help_Image = UserConf.Config.Where(W => W.Applicative_Key == Constants.URL_HELP_IMAGE).FirstOrDefault();

                UserConf.Special_Products = UserConf.Config.Where(W => W.Applicative_Key == Constants.SPECIAL_PRODUCTS).FirstOrDefault();

                UserConf.Default_Country_Code = UserConf.Config.Where(W => W.Applicative_Key == Constants.DEFAULT_COUNTRY_CODE).FirstOrDefault();

                UserConf.ServicesShowData = UserConf.Config.Where(W => W.Applicative_Key == Constants.SERVICES_SHOW_DATA).FirstOrDefault();

                UserConf.EnabledPrintOption = UserConf.Config.Where(W => W.Applicative_Key == Constants.ENABLED_PRINT_OPTION).FirstOrDefault();

                UserConf.Image_Deposit_Size = UserConf.Config.Where(W => W.Applicative_Key == Constants.IMAGE_DEPOSIT_SIZE).FirstOrDefault();

                UserConf.Deposit_Debug_Mode = UserConf.Config.Where(W => W.Applicative_Key == Constants.DEPOSIT_DEBUG_MODE).FirstOrDefault();

                // These download entries and the base image URL are read as a group, but each
                // lookup is independent and any of them may be present or absent on its own.
                UserConf.Tae_Images_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.TAE_IMAGES_DOWNLOAD).FirstOrDefault();
                UserConf.Ps_Images_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.PS_IMAGES_DOWNLOAD).FirstOrDefault();
                UserConf.Ps_References_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.PS_REFERENCES_IMAGES_DOWNLOAD).FirstOrDefault();
                UserConf.Pines_Images_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.PINES_IMAGES_DOWNLOAD).FirstOrDefault();
                UserConf.Payments_Images_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.PAYMENTS_IMAGES_DOWNLOAD).FirstOrDefault();
                UserConf.Url_Images_Download = UserConf.Config.Where(W => W.Applicative_Key == Constants.URL_IMAGES_DOWNLOAD).FirstOrDefault();

                // The QR payment provider entries that follow include a pass phrase and login
                // credentials. They are stored whole on UserConf like every other entry, so they
                // stay in shared app state as long as UserConf holds them.
                UserConf.Pass_Phrase_Miratix = UserConf.Config.Where(W => W.Applicative_Key == Constants.PASS_PHRASE_MIRATIX).FirstOrDefault();
                UserConf.Qr_Caja_Miratix = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_CAJA_MIRATIX).FirstOrDefault();
                UserConf.Qr_Agente_Miratix = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_AGENTE_MIRATIX).FirstOrDefault();
                UserConf.Qr_Subsidiaria_Miratix = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_SUBSIDIARIA_MIRATIX).FirstOrDefault();
                UserConf.Qr_Terminal_Miratix = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_TERMINAL_MIRATIX).FirstOrDefault();
                UserConf.Qr_Url_Miratix_Api = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_URL_MIRATIX_API).FirstOrDefault();
                UserConf.Notifications_Url_Api = UserConf.Config.Where(W => W.Applicative_Key == Constants.NOTIFICATIONS_URL_API).FirstOrDefault();

                // The login key, user and password for the same provider use the same first-match
                // rule, and a missing one gives a default property without stopping the method.
                UserConf.SHA_256_Login_Qr_Key = UserConf.Config.Where(W => W.Applicative_Key == Constants.SHA256LOGINKEY).FirstOrDefault();
                UserConf.Qr_User_Miratix_Login = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_USER_MIRATIX_LOGIN).FirstOrDefault();
                UserConf.Qr_Password_Miratix_Login = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_PASSWORD_MIRATIX_LOGIN).FirstOrDefault();

                // A second QR payment provider's URLs, SDK, private key, business identifier and
                // success redirect follow the same lookup pattern.
                UserConf.Qr_Url_Coppelpay = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_URL_COPPELPAY).FirstOrDefault();
                UserConf.Qr_Coppelpay_Server = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_COPPELPAY_SERVER).FirstOrDefault();
                UserConf.Qr_Coppelpay_Sdk = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_COPPELPAY_SDK).FirstOrDefault();
                UserConf.Qr_Coppelpay_Private_Key = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_COPPELPAY_PRIVATE_KEY).FirstOrDefault();
                UserConf.Qr_Coppelpay_Cpl_Business = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_COPPELPAY_CPL_BUSINESS).FirstOrDefault();
                UserConf.Qr_Coppelpay_Success_Redirect = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_COPPELPAY_SUCCESS_REDIRECT).FirstOrDefault();
                UserConf.Qr_Url_Api_Coppelpay = UserConf.Config.Where(W => W.Applicative_Key == Constants.QR_URL_API_COPPELPAY).FirstOrDefault();

                // This is the last lookup. A failure earlier in the method, such as at the culture
                // line, leaves this property at its previous value.
                UserConf.Report_Take_Items_Count = UserConf.Config.Where(W => W.Applicative_Key == Constants.REPORT_TAKE_ITEMS_COUNT).FirstOrDefault();
            }
        }
    }
}
