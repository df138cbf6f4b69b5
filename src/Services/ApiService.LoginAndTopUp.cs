/*
 * Implements the app's calls to the back-end service for signing in, signing out, selling airtime,
 * fetching top-up receipts and validating bill-payment references, and keeps the results in the
 * shared static UserConf. Requests are sent through M3rcurioWSAsync as a JSON body plus an
 * operation constant, and the replies are deserialized into model types. LogIn runs the sign-in
 * chain in order. GetInformation stores the credentials and the user record. GetProducts then
 * loads the products keyed by sub-product type, resets UserConf.ProductsImages and runs four image
 * loaders that download only images the device lacks. SaleTAE and ValidateBPReference resend the
 * Login, Password and UserInfo that sign-in stored, so they depend on a completed LogIn. Logout
 * clears part of that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Utils;
using Plugin.DeviceInfo;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace XamarinTordaRioApp.Services
{
    /// <summary>
    /// Clase de métodos del WebService
    /// </summary>
    public partial class ApiService
    {
        #region Login
        /// <summary>
        /// Returns the empty string when sign-in and the product load succeeded, and a user-facing
        /// message otherwise. When UserConf.Config is null or empty, nothing is requested and the
        /// empty string is returned as well. On the success path the message from GetInformation is
        /// overwritten by the one from GetProducts. GetClientInfo is awaited but its result is not
        /// used, though an exception from it still ends in the catch below.
        /// </summary>
        public async Task<string> LogIn(string strUser, string strPassword)
        {
            string strBrandsApp = string.Empty;
            string strMensajeError = string.Empty;

            try
            {
                if (UserConf.Config != null && UserConf.Config.Count() > 0)
                {
                    // Starts as a non-null instance; it is replaced by the lookup below when a
                    // brand list is present.
                    Error oError = new Error();
                    // The same brand list is passed unchanged to both GetInformation and
                    // GetProducts.
                    strBrandsApp = UserConf.BrandsApp.Applicative_Value;
                    if (UserConf.BrandsApp != null)
                    {
                        strMensajeError = await GetInformation(strUser, strPassword, Constants.MAC, strBrandsApp);
                        // Success depends on the user record holding an error entry with code
                        // "00", not on the error list being empty. If GetInformation failed before
                        // assigning UserInfo, this reads whatever UserInfo held before, or throws
                        // on null, which lands in the generic sign-in message.
                        oError = UserConf.UserInfo.Errors.Where(W => W.Error_Code == "00").FirstOrDefault(); // NoError
                    }

                    // Products and client info are only loaded once a "00" entry was found in a
                    // non-null user record.
                    if (UserConf.UserInfo != null && oError != null)
                    {
                        // The client ID is sent as text, so it is converted from the numeric field
                        // here.
                        strMensajeError = await GetProducts(UserConf.UserInfo.Client_ID.ToString(), strBrandsApp);
                        await GetClientInfo();
                    }
                    else
                    {
                        if (UserConf.UserInfo != null)
                        {
                            // Only the first error entry is reported. An Authorization_Code error
                            // shows its code after the label. Any other error shows code and
                            // description, e.g. code "12" with description "X" gives the error
                            // label + " # 12\nX". An empty error list makes FirstOrDefault return
                            // null, which throws and ends in the catch.
                            if (UserConf.UserInfo.Errors.FirstOrDefault().Error_Name.Equals("Authorization_Code"))
                            {
                                strMensajeError = Dictionary.LABEL_LOGIN_ERROR_AUTHORIZATION_CODE_VALUE + ": " +
                                    UserConf.UserInfo.Errors.FirstOrDefault().Error_Code;
                            }
                            else
                            {
                                strMensajeError = string.Format(Dictionary.LABEL_ERROR_VALUE +
                                    " # {0}\n{1}", UserConf.UserInfo.Errors.FirstOrDefault().Error_Code,
                                                   UserConf.UserInfo.Errors.FirstOrDefault().Error_Description);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception in the chain, including null lookups in the branches above,
                // collapses into this one sign-in message.
                strMensajeError = Dictionary.LABEL_LOGIN_ERROR_SINGIN_VALUE;
            }

            // Empty means success; callers cannot tell which step failed other than by the label
            // text.
            return strMensajeError;
        }

        #endregion

        #region Logout
        /// <summary>
        /// Has no await, so it completes synchronously and always returns true.
        /// </summary>
        public async Task<bool> Logout()
        {
            // Only the user record, products and the two saved settings are cleared. Login,
            // Password and ProductsImages keep their values.
            UserConf.UserInfo = null;
            UserConf.Products = null;
            Settings.LastPassword = string.Empty;
            Settings.SaveSession = string.Empty;
            return true;
        }
        #endregion

        #region GetInformation
        /// <summary>
        /// Método para obtener la imformación del usuario
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetInformation(string strUser,
                                                  string strPassword,
                                                  string strMac,
                                                  string strBrandsApp)
        {
            // Empty on success. A service-side rejection still returns empty here, because LogIn
            // reads it from the error entries in UserInfo.
            string strMensajeError = string.Empty;
            try
            {
                // The body carries the credentials, the MAC from Constants and the comma-separated
                // brand list.
                var oBody = new JObject();
                oBody["user"] = strUser;
                oBody["password"] = strPassword;
                oBody["macAddress"] = strMac;
                oBody["brands"] = strBrandsApp;

                // The credentials are stored before the call so that later requests such as
                // SaleTAE and ValidateBPReference can resend them. They stay stored even when the
                // call below fails.
                UserConf.Login = strUser;
                UserConf.Password = strPassword;
                // If the call or the deserialization throws, UserInfo is not reassigned and keeps
                // its previous value.
                UserConf.UserInfo = JsonConvert.DeserializeObject<UserInformation>(await M3rcurioWSAsync(oBody, Constants.GET_INFORMATION));
            }
            catch (Exception ex)
            {
                // Only a thrown exception produces a message here.
                strMensajeError = Dictionary.LABEL_LOGIN_ERROR_GET_INFORMATION_VALUE;
            }

            return strMensajeError;
        }
        #endregion

        #region GetProducts
        /// <summary>
        /// Método que obtiene la lista de productos a los que donde tiene acceso el usuario
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetProducts(string strClientID, string strBrandsApp)
        {
            // Empty on success; otherwise it holds the products label, which LogIn returns to the
            // caller.
            string strMensajeError = string.Empty;
            try
            {
                var oBody = new JObject();
                oBody.Add("Client_ID", strClientID);
                oBody.Add("Brands", strBrandsApp);

                // The reply is an array of key/value entries keyed by sub-product type. A null
                // reply makes the foreach throw, and a repeated key makes Dictionary.Add throw.
                // Both cases end in the products label, and Products is not assigned.
                var arrSimpleList = JsonConvert.DeserializeObject<ProductsDictionary[]>(await M3rcurioWSAsync(oBody, Constants.GET_PRODUCTS_TO_SELL));
                var dicList = new Dictionary<int, ProductsDicValueResponse[]>();
                foreach (var dictionary in arrSimpleList)
                {
                    // Each entry's value list is copied into an array, so UserConf.Products holds
                    // arrays indexed by sub-product code.
                    dicList.Add(dictionary.Key, dictionary.Value.ToArray());
                }
                // Products is set before any image is requested, so it stays populated even when
                // every download fails.
                UserConf.Products = dicList;
                // A fresh empty list on each load. The loaders below append to it in order:
                // airtime, services, other services, payments.
                UserConf.ProductsImages = new List<ProductsImages>();

                //Importación de Imagenes para el Inicio de session;
                await GetImagesTAE();
                await GetImagesPS();
                await GetImagesPines();
                await GetImagesPayments();
            }
            catch (Exception ex)
            {
                strMensajeError = Dictionary.LABEL_LOGIN_ERROR_GET_PRODUCTS_VALUE;
            }

            return strMensajeError;
        }
        #endregion

        #region GetImages
        /// <summary>
        /// Metodo que extrae las imagenes de Tae q permitira habilitar/deshabilitar las opciones de Pago Electronico
        /// </summary>
        /// <returns></returns>
        private async Task GetImagesTAE()
        {
            // Errors are swallowed. A failure stops this loader's remaining downloads but keeps
            // the images already added.
            try
            {
                var strName = string.Empty;
                // Holds a comma-separated brand list. For example, "A,B" requests logo_A_TAE.png
                // and logo_B_TAE.png from the tae/ folder under Url_Images_Download. Entries are
                // not trimmed, so a space after a comma becomes part of the file name. A null
                // value throws on Equals and loads nothing.
                string strBrandsApp = UserConf.Tae_Images_Download.Applicative_Value;

                if (!strBrandsApp.Equals(string.Empty))
                {
                    // One client with a 10-second timeout serves every request of this loader. A
                    // timeout throws and skips the brands not yet reached.
                    var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage httpResponse;
                    // The single-brand branch below does the same work as one pass of this loop.
                    if (strBrandsApp.Contains(','))
                    {
                        foreach (var brand in strBrandsApp.Split(','))
                        {
                            strName = "logo_" + brand + "_TAE.png";

                            // Only images that the platform IImageChecker reports as absent are
                            // requested; images already on the device are never refreshed here.
                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "tae/" + strName))
                                {
                                    // Any status other than 200 leaves img null, and the brand is
                                    // skipped without error.
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    // The bytes are only kept in memory in
                                    // UserConf.ProductsImages; this method writes nothing to the
                                    // device.
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single brand, e.g. "A" requests only logo_A_TAE.png.
                        strName = "logo_" + strBrandsApp + "_TAE.png";

                        if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                        {
                            byte[] img = null;
                            using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "tae/" + strName))
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    img = await httpResponse.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    img = null;
                                }
                            }
                            if (img != null)
                            {
                                UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
            }
        }

        /// <summary>
        /// Metodo que extrae las imagenes de Productos de Servicios Zentator habilitados para la venta
        /// </summary>
        private async Task GetImagesPS()
        {
            // Errors are swallowed, as in the airtime loader. Logos and reference images share
            // this one try, so a failure during the logos also skips the references.
            try
            {
                var strName = string.Empty;
                // Both lists are read before any check, so a null in either one throws and skips
                // the whole loader.
                string strBrandsAppPS = UserConf.Ps_Images_Download.Applicative_Value;
                string strListProductsReferences = UserConf.Ps_References_Download.Applicative_Value;

                if (!strBrandsAppPS.Equals(string.Empty))
                {
                    var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage httpResponse;
                    if (strBrandsAppPS.Contains(','))
                    {
                        foreach (var brand in strBrandsAppPS.Split(','))
                        {
                            // The main _SERVICES logo is requested first under ps/.
                            strName = "logo_" + brand + "_SERVICES.png";
                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/" + strName))
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                            else
                            {
                                // The _SERVICES_LIST image is considered only when the main logo
                                // already exists on the device, so at most one image per brand is
                                // requested in a single call.
                                strName = "logo_" + brand + "_SERVICES_LIST.png";
                                if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                                {
                                    byte[] img = null;
                                    using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/" + strName))
                                    {
                                        if (httpResponse.StatusCode == HttpStatusCode.OK)
                                        {
                                            img = await httpResponse.Content.ReadAsByteArrayAsync();
                                        }
                                        else
                                        {
                                            img = null;
                                        }
                                    }
                                    if (img != null)
                                    {
                                        UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single brand: the same logo-then-list rule as the loop above.
                        strName = "logo_" + strBrandsAppPS + "_SERVICES.png";

                        if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                        {
                            byte[] img = null;
                            using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/" + strName))
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    img = await httpResponse.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    img = null;
                                }
                            }
                            if (img != null)
                            {
                                UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                            }
                        }
                        else
                        {
                            strName = "logo_" + strBrandsAppPS + "_SERVICES_LIST.png";
                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/" + strName))
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                        }
                    }
                }

                // Reference images are named per product, e.g. "101,205" requests
                // img_101_referencia.jpg and img_205_referencia.jpg from ps/references/.
                if (!strListProductsReferences.Equals(string.Empty))
                {

                    // A second client with its own 10-second timeout, used only for reference
                    // images.
                    var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage httpResponse;
                    if (strListProductsReferences.Contains(','))
                    {

                        foreach (var product in strListProductsReferences.Split(','))
                        {
                            // Entries are used as they stand, so surrounding spaces end up in the
                            // name.
                            strName = "img_" + product + "_referencia.jpg";

                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/references/" + strName))
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single product code without commas.
                        strName = "img_" + strListProductsReferences + "_referencia.jpg";

                        if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                        {
                            byte[] img = null;
                            using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "ps/references/" + strName))
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    img = await httpResponse.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    img = null;
                                }
                            }
                            if (img != null)
                            {
                                UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Metodo que extrae las imagenes de Productos de Otros Servicios Zentator habilitados para la venta
        /// </summary>
        /// <returns></returns>
        private async Task GetImagesPines()
        {
            // Errors are swallowed; images already added before a failure stay in the list.
            try
            {
                var strName = string.Empty;
                // Same pattern as the airtime loader, with names logo_{brand}_OTHER_SERVICES.png
                // under pines/. A null value throws and loads nothing.
                string strBrandsAppPinesTimbrado = UserConf.Pines_Images_Download.Applicative_Value;


                if (!strBrandsAppPinesTimbrado.Equals(string.Empty))
                {
                    var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage httpResponse;
                    if (strBrandsAppPinesTimbrado.Contains(','))
                    {
                        foreach (var brand in strBrandsAppPinesTimbrado.Split(','))
                        {
                            // Each brand gives exactly one candidate name, and there is no list
                            // variant here.
                            strName = "logo_" + brand + "_OTHER_SERVICES.png";
                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "pines/" + strName))
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                        }
                    }
                    else
                    {
                        strName = "logo_" + strBrandsAppPinesTimbrado + "_OTHER_SERVICES.png";

                        if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                        {
                            byte[] img = null;
                            using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "pines/" + strName))
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    img = await httpResponse.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    img = null;
                                }
                            }
                            if (img != null)
                            {
                                UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Metodo que extrae las imagenes de los productos de Pago Instantaneo habilitados para la venta
        /// </summary>
        /// <returns></returns>
        private async Task GetImagesPayments()
        {
            // Errors are swallowed; images already added before a failure stay in the list.
            try
            {
                var strName = string.Empty;
                // Same pattern again, with names logo_{brand}_PAYMENTS.png under payments/.
                string strBrandsAppPayments = UserConf.Payments_Images_Download.Applicative_Value;


                if (!strBrandsAppPayments.Equals(string.Empty))
                {
                    var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage httpResponse;
                    if (strBrandsAppPayments.Contains(','))
                    {
                        foreach (var brand in strBrandsAppPayments.Split(','))
                        {
                            // Only the logo is fetched, and only when the device lacks it.
                            strName = "logo_" + brand + "_PAYMENTS.png";
                            if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                            {
                                byte[] img = null;
                                using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "payments/" + strName))
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        img = await httpResponse.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        img = null;
                                    }
                                }
                                if (img != null)
                                {
                                    UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                                }
                            }
                        }
                    }
                    else
                    {
                        strName = "logo_" + strBrandsAppPayments + "_PAYMENTS.png";

                        if (!DependencyService.Get<IImageChecker>().DoesImageExist(strName))
                        {
                            byte[] img = null;
                            using (httpResponse = await client.GetAsync(UserConf.Url_Images_Download.Applicative_Value + "payments/" + strName))
                            {
                                if (httpResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    img = await httpResponse.Content.ReadAsByteArrayAsync();
                                }
                                else
                                {
                                    img = null;
                                }
                            }
                            if (img != null)
                            {
                                UserConf.ProductsImages.Add(new ProductsImages() { name = strName, Source = img });
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region SaleTAE

        /// <summary>
        /// Método para validar el numero de celular capturado
        /// </summary>
        /// <returns></returns>
        public async Task<TransactionResponse> SaleTAE(string strNumber,
                                                       string strProductCode,
                                                       string strProduct)
        {
            // When UserInfo is null, this object is returned without sending anything and without
            // a response code set here.
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var TAEData = new TAERequest();
                    // The amount is parsed with Constants.cultureInfo, so the decimal separator
                    // follows that culture. Non-numeric text throws FormatException, and the catch
                    // turns it into code "99".
                    double dbProduct = Convert.ToDouble(strProduct, Constants.cultureInfo);
                    // Zero or a negative amount, e.g. "0", returns code "03" without contacting
                    // the service.
                    if (dbProduct > 0)
                    {
                        // Account and routing fields come from the signed-in user record.
                        TAEData.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                        TAEData.CellNumber = strNumber;
                        TAEData.ClientID = UserConf.UserInfo.Client_ID;
                        TAEData.CurrencyID = UserConf.UserInfo.Currency_ID;
                        // Device identifiers are taken from Constants, not read from the device
                        // here.
                        TAEData.IMEI = Constants.IMEI;
                        TAEData.MACAddress = Constants.MAC;
                        TAEData.ParentID = UserConf.UserInfo.Parent_ID;
                        TAEData.ProductCode = strProductCode;
                        TAEData.STraceIP = Constants.IP_ADDRESS;
                        // These fixed values are sent with every sale, whatever the product.
                        TAEData.STracePort = 0;

                        TAEData.TTID = UserConf.UserInfo.TT_ID;
                        TAEData.UserLogin = UserConf.Login;
                        // The stored sign-in password is resent with each sale request.
                        TAEData.UserPassword = UserConf.Password;
                        TAEData.Brand_Code = "--";
                        TAEData.ProductAmount = dbProduct;
                        // The request is wrapped under a "request" property, i.e. {"request":
                        // {...}}.
                        JObject objJson = JObject.FromObject(new { request = TAEData });
                        trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.SEND_TOP_UP_SALE_2));
                        // An empty or "null" reply deserializes to null; it is replaced with code
                        // "99" so callers always receive an object.
                        if (trResponse == null)
                        {
                            trResponse = new TransactionResponse();
                            trResponse.responseCode = "99"; //No existe el codigo
                        }
                    }
                    else
                    {
                        trResponse.responseCode = "03";

                    }

                }
            }
            catch (Exception ex)
            {
                // Sets "99" on the object created at the start, because the deserialized one is
                // never assigned when the call or the parse throws.
                trResponse.responseCode = "99";
            }

            return trResponse;
        }
        #endregion

        #region IsTicket
        /// <summary>
        /// Metodo para regresar el Ticket de Recarga Tiempo Aire
        /// </summary>
        /// <returns></returns>
        public async Task<string> IsTicketTae(string strFolio)
        {
            // long.Parse throws on a null, empty or non-numeric folio. There is no catch here, so
            // that exception, like one from a null UserInfo, reaches the caller.
            long longFolio = long.Parse( strFolio );
            // The receipt is requested for the signed-in client's ID and the parsed folio as a
            // top-up ticket.
            return await GetTaeTicket(UserConf.UserInfo.Client_ID, longFolio, TicketNames.TopUp, 1);
        }
        #endregion

        #region BPReference
        private async Task<string> BillPaymentValidateRefWCF()
        {
            // Stays empty, and nothing is validated, when no user is signed in.
            string strMensajeError = string.Empty;
            if (UserConf.UserInfo != null)
            {
                if (UserConf.Products.ContainsKey(SubProductTypes.PagoDeServiciosZentator.ToInt()))
                {
                    var mrcertProductList = (from p in UserConf.Products[SubProductTypes.PagoDeServiciosZentator.ToInt()]
                                             where p.Product_Code == UserConf.newSaleServices.strProductCode
                                             select p).SingleOrDefault();
                }
                // Depends on UserConf.newSaleServices having been filled with the amount,
                // reference, product code and verification code before this call.
                strMensajeError = await ValidateBPReference();

                // Any message from ValidateBPReference is replaced by the description for code
                // "99", so callers see one generic text. The service's answer itself is kept in
                // UserConf.ReferenceResponse, not returned.
                if (!string.IsNullOrEmpty(strMensajeError))
                {
                    strMensajeError = GetCodeDescription("99");
                }
            }

            return strMensajeError;
        }

        private async Task<string> ValidateBPReference()
        {
            // Empty unless the request or its parsing threw.
            string strMensajeError = string.Empty;
            try
            {
                // All fields come from UserConf.newSaleServices except the login, which was stored
                // at sign-in.
                var oBody = new JObject();
                oBody["Amount"] = UserConf.newSaleServices.dbSubTotal;
                oBody["Reference"] = UserConf.newSaleServices.strReference;
                oBody["Product_Code"] = UserConf.newSaleServices.strProductCode;
                // The verification code is sent under the Billing_Reference_Parity field.
                oBody["Billing_Reference_Parity"] = UserConf.newSaleServices.intCodeVerification;
                oBody["User_Login"] = UserConf.Login;

                // If this throws, ReferenceResponse is not reassigned and still holds the reply to
                // any earlier validation.
                UserConf.ReferenceResponse = JsonConvert.DeserializeObject<bpReferenceResponse>(await M3rcurioWSAsync(oBody, Constants.SEND_REFERENCE_VALIDATION));
            }
            catch (Exception ex)
            {
                // The label set here is replaced by the generic code "99" description in
                // BillPaymentValidateRefWCF.
                strMensajeError = Dictionary.LABEL_SERVICES_ERROR_VALIDATE_REFERENCE_VALUE;
            }

            return strMensajeError;
        }
        #endregion
    }
}
