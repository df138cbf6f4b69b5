/*
 * Sends JSON requests to the backend and reads cached user state (UserConf) to build product
 * lists, response messages and language data. Every backend call goes through M3rcurioWSAsync or
 * M3rcurioWSConfAsync. Each posts to a URL built from a method name and returns the first property
 * value of the response object as text. The product, code and config helpers read only what
 * UserConf already holds. GetLanguages reads UserConf.Config to fill UserConf.Langs and set
 * Settings.Language, and only then calls GetLabels, which needs that language ID to load
 * UserConf.NewLabels, which SetLabel in turn reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Utils;
using XamarinTordaRioApp.Interfaces;
using Xamarin.Forms;
using XamarinTordaRioApp.Views;
using Plugin.DeviceInfo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;

namespace XamarinTordaRioApp.Services
{
    public partial class ApiService
    {
        #region Versión 2

        /// <summary>
        /// The URL is Constants.WS_URL formatted with method, and the post uses the shared
        /// Constants.CLIENT. A non-success status throws. The body must be a JSON object, and only
        /// its first property value is returned: for example {"Result":[1,2]} yields the text of
        /// [1,2], while {} yields an empty string.
        /// </summary>
        public async Task<string> M3rcurioWSAsync(JObject JRequest, string method)
        {
            string jsonResponse = string.Empty;
            string apiUrl = string.Format(Constants.WS_URL, method);

            var content = new StringContent(JRequest.ToString(), Encoding.UTF8, "application/json");

            var response = Constants.CLIENT.PostAsync(apiUrl, content).Result;
            response.EnsureSuccessStatusCode();

            var data = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (data.Values().FirstOrDefault() != null)
            {
                jsonResponse = data.Values().FirstOrDefault().ToString();
            }

            return jsonResponse;
        }

        /// <summary>
        /// Same request and unwrapping as M3rcurioWSAsync, but on a new HttpClient with a 30-second
        /// timeout, so a slower call fails instead of waiting on the shared client's settings.
        /// </summary>
        public async Task<string> M3rcurioWSConfAsync(JObject JRequest, string method)
        {
            string jsonResponse = string.Empty;

            using HttpClient clientConf = new HttpClient();
            clientConf.Timeout = TimeSpan.FromSeconds(30);

            string apiUrl = string.Format(Constants.WS_URL, method);

            var content = new StringContent(JRequest.ToString(), Encoding.UTF8, "application/json");

            var response = clientConf.PostAsync(apiUrl, content).Result;
            response.EnsureSuccessStatusCode();

            var data = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (data.Values().FirstOrDefault() != null)
            {
                jsonResponse = data.Values().FirstOrDefault().ToString();
            }

            return jsonResponse;
        }

        /// <summary>
        /// Returns a JSON array of products for the given types. It returns an empty string when
        /// sptID is null, when no user or products are cached, when no requested type is cached,
        /// when the result is empty, or when building the result throws.
        /// </summary>
        public async Task<string> GetProductsSaleType(params SubProductTypes[] sptID)
        {
            if (sptID == null)
            {
                return string.Empty;
            }
            string strProducts = string.Empty;
            if (UserConf.UserInfo != null && UserConf.Products != null)
            {
                List<bool> boolResult = new List<bool>();
                // boolResult only ever receives true, so this loop just tests whether any cached
                // type key matches a requested type.
                foreach (int key in UserConf.Products.Keys)
                {
                    SubProductTypes s = sptID.Where(w => w.ToInt() == key).FirstOrDefault();
                    if (s != null)
                    {
                        boolResult.Add(true);
                    }
                }

                if (!boolResult.Contains(true))
                {
                    return strProducts;
                }

                try
                {
                    // Products of each requested type are sorted by Public_Price. For each one,
                    // sptID and brand come from the first cache key whose list holds the same
                    // Product_Code. Brand becomes "TODITO" for the Todito type. value adds
                    // Product_Name only for the Datos type, so a Datos product priced 50 named
                    // "1GB" gives "50 1GB" and any other gives "50 ". Grouping by product code
                    // keeps only the first entry for codes listed under several types.
                    var lstProducts = UserConf.Products
                    .Where(W => sptID.Select(ID => ID.ToInt()).Contains(W.Key))
                    .SelectMany(S => S.Value.OrderBy(o => o.Public_Price).Select(t => new { name = t.Product_Allias, sptID = UserConf.Products.FirstOrDefault(f => f.Value.Any(v => v.Product_Code == t.Product_Code)).Key, fee = t.Transaction_Fee, product = t.Product_Code, brand = (UserConf.Products.FirstOrDefault(f => f.Value.Any(v => v.Product_Code == t.Product_Code)).Key == SubProductTypes.Todito.ToInt() ? "TODITO" : t.Brand_Name), code = t.Brand_Code, value = string.Format("{0} {1}", t.Public_Price, UserConf.Products.FirstOrDefault(f => f.Value.Contains(t)).Key == SubProductTypes.Datos.ToInt() ? t.Product_Name : string.Empty), productName = t.Product_Name, expiry = t.Product_Expiration })).GroupBy(G => G.product).Select(S => S.First()).ToList();
                    if (lstProducts != null && lstProducts.Count > 0)
                    {
                        strProducts = JsonConvert.SerializeObject(lstProducts);
                    }
                    else
                    {
                        strProducts = string.Empty;
                    }
                }
                catch (Exception)
                {
                    return strProducts;
                }
            }

            return strProducts;
        }

        #endregion

        /// <summary>
        /// "99" is reported as "20". The description lookup throws if two error entries share a
        /// code and gives null if none match, which leaves the message's second line empty. "00"
        /// returns the success label followed by "!".
        /// </summary>
        public string GetCodeDescription(string Code)
        {
            if (Code == "99")
            {
                Code = "20";
            }

            string strDescription = UserConf.UserInfo.Error_Codes.Where(c => c.Error_Code == Code).Select(c => c.Error_Description).SingleOrDefault();
            if (Code != "00")
            {
                return string.Format(Dictionary.LABEL_ERROR_VALUE + " #{0}\n{1}", Code, strDescription);
            }
            else
            {
                return $"{Dictionary.LABEL_SUCCESS_TRANSACTION_VALUE}!";
            }
        }

        /// <summary>
        /// Lists the integer keys of the SubProductTypes members that have cached products, in
        /// SubProductTypes.ToList order and without repeats. The list is empty when nothing is
        /// cached.
        /// </summary>
        public List<int> GetAllSubProductTypes()
        {
            List<int> lstSubProductTypes = new List<int>();
            if ((UserConf.Products != null) && (UserConf.Products.Count > 0))
            {
                foreach (var item in SubProductTypes.ToList().Where(x => UserConf.Products.ContainsKey(x.ToInt())).ToList())
                {
                    if (!lstSubProductTypes.Contains(item.ToInt()))
                    {
                        lstSubProductTypes.Add(item.ToInt());
                    }
                }
            }
            return lstSubProductTypes;
        }

        /// <summary>
        /// Returns the value of the first config entry keyed PRODUCT_VERIFICATION_CODE_CRITERIA, or
        /// an empty string when there is no config, no such entry or a null value.
        /// </summary>
        public string GetRequiredVCProductCodes()
        {
            if (UserConf.Config == null)
            {
                return string.Empty;
            }
            return UserConf.Config.Where(w => w.Applicative_Key.Equals(Constants.PRODUCT_VERIFICATION_CODE_CRITERIA)).FirstOrDefault()?.Applicative_Value ?? string.Empty;
        }

        /// <summary>
        /// UserConf.UserInfo must already be set, since its BE_Owner_ID is read without a null
        /// check.
        /// </summary>
        public async Task<string> GetCompanyName()
        {
            JObject oRequest = new JObject
            {
                { "Be_Owner_ID", UserConf.UserInfo.BE_Owner_ID }
            };

            return await M3rcurioWSAsync(oRequest, Constants.GET_BUSINESS_ENTITIES_NAME);
        }

        #region Changes Languages

        /// <summary>
        /// The config value holds entries separated by ';', each written as
        /// "id,cultureName,defaultFlag", for example "1,es,1;2,en,0". Entries are added to
        /// UserConf.Langs without clearing it. A "1" flag sets Settings.Language only while it is
        /// empty, so an existing choice is kept.
        /// </summary>
        public async Task GetLanguages()
        {
            string[] strLangs;
            UserConf.LanguagesJson = UserConf.Config.Where(W => W.Applicative_Key == Constants.CONFIG_LANGUAGES).FirstOrDefault();

            string[] lang = UserConf.LanguagesJson.Applicative_Value.Split(';');

            string jsonLangs = "[";
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            foreach (string language in lang)
            {
                strLangs = language.Split(',');
                // Picks the culture whose Name equals the lowercased second field and uses its
                // DisplayName, uppercased, as the label.
                string fullLanguageName = cultures.FirstOrDefault(c => c.Name == strLangs[1].ToLower()).DisplayName;
                jsonLangs += "{\"LanguageID\":" + strLangs[0] + ",\"LanguageName\":\"" + fullLanguageName.ToUpper() + "\"},";
                if (strLangs[2].Equals("1") && string.IsNullOrEmpty(Settings.Language))
                {
                    Settings.Language = strLangs[0];
                }
            }

            // Drops the trailing comma left by the loop before the array is closed.
            jsonLangs = jsonLangs.Substring(0, jsonLangs.Length - 1);
            jsonLangs += "]";

            // The ID was written unquoted, so it must be numeric for this deserialization to
            // succeed.
            List<LanguageValue> lstLangs = JsonConvert.DeserializeObject<List<LanguageValue>>(jsonLangs);
            foreach (var item in lstLangs)
            {
                UserConf.Langs.Add(new LanguageValue
                {
                    LanguageID = item.LanguageID,
                    LanguageName = item.LanguageName
                });
            }
            // Labels are loaded only after Settings.Language may have been set above, because
            // GetLabels parses it.
            await GetLabels();
            await SetLabels();
        }

        /// <summary>
        /// Settings.Language must hold an integer, or int.Parse throws.
        /// </summary>
        public async Task GetLabels()
        {
            JObject objRequest = new JObject
            {
                { "Label_Category_ID", Constants.LABEL_CATEGORY_ID },
                { "Language_ID", int.Parse(Settings.Language) }
            };

            string strLabels = await M3rcurioWSAsync(objRequest, Constants.GET_LANGUAGE_LABELS);

            // Parsing the response into a JToken throws if it is not valid JSON, before
            // deserializing into Labels.
            JObject objLabels = new JObject
            {
                ["Labels"] = JToken.Parse(strLabels)
            };
            strLabels = objLabels["Labels"].ToString();
            UserConf.NewLabels = JsonConvert.DeserializeObject<Labels>(strLabels);
        }

        /// <summary>
        /// Returns the value of the first label with a matching name, or null when none matches. It
        /// needs UserConf.NewLabels to be loaded by GetLabels first, and it completes without
        /// awaiting anything.
        /// </summary>
        public async Task<string> SetLabel(string strLabel)
        {
            return UserConf.NewLabels.labels.ToList().Where(x => x.Label_Name == strLabel).Select(x => x.Label_Value).FirstOrDefault();
        }

        #endregion

        /*
        * Loads the display text for each of a fixed set of keys by awaiting SetLabel once per key and
        * writing the result into the Dictionary member with the same name plus _VALUE. A single method
        * holds the whole list and runs the calls strictly one after another, so the members change one by
        * one in list order while it runs. Nothing here reads a _VALUE member back; pages read them
        * afterwards. A caller has to let the returned Task finish before every member is known to hold
        * the result of this run. A failure part way leaves the members further down the list as they
        * were.
        */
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
    

        /*
        * Builds JSON request headers for receipt and receipt-history calls and sends them with a
        * caller-chosen method name. It returns the Key of the reply, or the Error text for code "11" or
        * "99" when the call fails. Platform services are resolved through DependencyService to close the
        * app or test notification channels. The configuration whose name depends on
        * Device.RuntimePlatform is loaded into UserConf.Config, and success is reported when it is
        * non-null.
        */
         public async Task<string> StringFormatQuestion(string strString)
        {

            // Turns each literal backslash-n pair into a real newline, so "a\\nb" becomes "a", a
            // line break, then "b".
            return strString.Replace("\\n", "\n");
        }

    
        internal async Task<string> Ticket(int Client_ID,long Supplier_Folio,TicketNames Ticket_Name, int Lang_ID, int SPT_ID, string method)
        {
           
            try
            {
                // The enum goes in as its name string, not its number; the other values keep their
                // numeric types.
                JObject joHeader = new JObject
                {
                  {"Client_ID",Client_ID },
                  {"Supplier_Folio",Supplier_Folio },
                    {"Ticket_Name",  Ticket_Name.ToString()},
                  {"Lang_ID", Lang_ID },
                    {"SPT_ID",SPT_ID }
                };
               
                // The reply is parsed as a KeyValuePair<string,bool?>, and only its Key is
                // returned, so the bool part is ignored.
                return JsonConvert.DeserializeObject<KeyValuePair<string,bool?>>(await M3rcurioWSAsync(joHeader, method)).Key;
        }
            catch (ArgumentNullException)
            {
            
                // An ArgumentNullException maps to code "11"; any other exception falls through to
                // code "99" below.
                return JsonConvert.DeserializeObject<TicketResponse>(GetCodeDescription("11")).Error;
            }
            catch (Exception)
            {
             
    
                return JsonConvert.DeserializeObject<TicketResponse>(GetCodeDescription("99")).Error;
            }
        }

        internal async Task<string> Ticket_History(int Client_ID, long Supplier_Folio,string Date, TicketNames Ticket_Name, int Lang_ID, int SPT_ID, string method)
        {

            try
            {
                // The same header as Ticket, plus the Date string passed through unchanged.
                JObject joHeader = new JObject
                {
                  {"Client_ID",Client_ID },
                  {"Supplier_Folio",Supplier_Folio },
                    {"Date",Date },
                    {"Ticket_Name",  Ticket_Name.ToString()},
                  {"Lang_ID", Lang_ID },
                    {"SPT_ID",SPT_ID }
                };

                return JsonConvert.DeserializeObject<KeyValuePair<string, bool?>>(await M3rcurioWSAsync(joHeader, method)).Key;
            }
            catch (ArgumentNullException)
            {

                return JsonConvert.DeserializeObject<TicketResponse>(GetCodeDescription("11")).Error;
            }
            catch (Exception)
            {


                return JsonConvert.DeserializeObject<TicketResponse>(GetCodeDescription("99")).Error;
            }
        }


        public void CloseApp()
        {
            var closer = DependencyService.Get<ICloseApplication>();
            // The null-conditional skips the call when no implementation is registered.
            closer?.closeApplication();
        }

        public bool ChannelNotificationsEnabled()
        {
            var NotificationChannelsEnabled = DependencyService.Get<IChannelNotifications>();
            return NotificationChannelsEnabled.isChannelEnabled();
        }

        public async Task<bool> GetConfigurationApp()
        {
            JObject joHeader = new JObject();
            // Platforms other than iOS and Android fall back to CONFIG_ID.
            if (Device.RuntimePlatform == "iOS")
            {
                joHeader.Add("Name", Constants.CONFIG_ID_IOS);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                joHeader.Add("Name", Constants.CONFIG_ID_ANDROID);
            }
            else
            {
                joHeader.Add("Name", Constants.CONFIG_ID);
            }

            UserConf.Config = JsonConvert.DeserializeObject<Config[]>(await M3rcurioWSConfAsync(joHeader, Constants.GET_CONFIGURATION));
            // A reply of JSON null gives false; an empty array still gives true.
            return UserConf.Config != null ? true : false;
        }

    

        /*
        * Copies configuration entries downloaded from the server out of UserConf.Config and into separate
        * UserConf properties, matching each entry's Applicative_Key against a key held in Constants. The
        * one method reads the shared Config list and writes back into the same shared UserConf state.
        * Code that reads those properties sees fresh values only after SetConfigurations has run on a
        * filled Config. The default-culture entry also becomes a CultureInfo stored in
        * Constants.cultureInfo as a side effect.
        */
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
    

        /*
        * Sends point-of-sale requests to the backend and reshapes the JSON that comes back. Each call
        * builds a JObject from its arguments and from session state in UserConf, then posts it through
        * M3rcurioWSAsync with an endpoint constant from Constants. Most public report methods pair with a
        * Get… helper: the public one reads UserInfo, formats the dates as yyyy-MM-dd and calls the
        * helper, then runs the result through the model types and serializes it again. Helpers catch
        * every exception, email the exception text only when Debug_Mode holds "1", and return whatever
        * string they had set so far. The cash-out call needs UserConf.newSaleTokaServices to be filled in
        * first.
        */
        /// <summary>
        /// Sends a cash-out built from the logged-in user and the pending sale in
        /// UserConf.newSaleTokaServices. When UserInfo is null it makes no call and returns a
        /// response with no responseCode set.
        /// </summary>
        public async Task<TransactionResponse> OtherServicesTokaCashOut()
        {
            // Created up front so that every path returns a non-null object. The no-user path
            // returns it as is, and the failure paths either fill it in or replace it.
            TransactionResponse trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var tokaRequest = new TokaRequest();
                    // Only a positive dbAmount reaches the backend. A zero or negative amount
                    // returns at once with responseCode "03".
                    if (UserConf.newSaleTokaServices.dbAmount > 0)
                    {
                        tokaRequest.Reference = UserConf.newSaleTokaServices.strReference;
                        tokaRequest.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                        tokaRequest.ClientID = UserConf.UserInfo.Client_ID;
                        tokaRequest.CurrencyID = UserConf.UserInfo.Currency_ID;
                        tokaRequest.IMEI = Constants.IMEI;
                        tokaRequest.MACAddress = Constants.MAC;
                        tokaRequest.ParentID = UserConf.UserInfo.Parent_ID;
                        tokaRequest.STraceIP = Constants.IP_ADDRESS;
                        // The port and the transaction fee are sent as fixed zeros, whatever the
                        // sale holds.
                        tokaRequest.STracePort = 0;
                        tokaRequest.TTID = UserConf.UserInfo.TT_ID;
                        tokaRequest.UserLogin = UserConf.Login;
                        tokaRequest.UserPassword = UserConf.Password;
                        tokaRequest.ProductCode = UserConf.newSaleTokaServices.strProductCode;
                        // ProductAmount takes the sale's dbFee and DepositAmount takes its
                        // dbAmount, so the two sale fields go to different request fields.
                        tokaRequest.ProductAmount = UserConf.newSaleTokaServices.dbFee;
                        tokaRequest.DepositAmount = UserConf.newSaleTokaServices.dbAmount;
                        tokaRequest.TransactionFee = 0;
                        // A zero parity becomes -1 and any other value passes through. For
                        // example, 0 is sent as -1 and 2 is sent as 2.
                        tokaRequest.BillingReferenceParity = UserConf.newSaleTokaServices.intReferenceParity != 0 ? UserConf.newSaleTokaServices.intReferenceParity : -1;
                        List<OptionalFields> salesOpc = new List<OptionalFields>();
                        OptionalFields Addition = new OptionalFields();
                        Addition.name = "Adicionales";
                        // Builds one optional field whose value has the form
                        // "user:<name>;amount:<currency text>". The amount is formatted with the
                        // "c" currency pattern of Constants.cultureInfo, so the symbol and
                        // separators follow that culture.
                        Addition.value = $"user:{UserConf.newSaleTokaServices.strName};amount:{UserConf.newSaleTokaServices.dbAmount.ToString("c", Constants.cultureInfo)}";
                        salesOpc.Add(Addition);
                        tokaRequest.OptionalFields = salesOpc;
                        // The anonymous wrapper puts the request under a property named
                        // TokaRequest, so the body becomes {"TokaRequest": {...}}.
                        JObject jsonLogin = JObject.FromObject(new { TokaRequest = tokaRequest });
                        // If deserializing the backend text gives null, a fresh response with code
                        // "99" replaces it, so callers never get a null back.
                        trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(jsonLogin, Constants.SEND_SERVICES_TOKA_OUT));
                        if (trResponse == null)
                        {
                            trResponse = new TransactionResponse();
                            trResponse.responseCode = "99";
                        }
                    }
                    else
                    {
                        trResponse.responseCode = "03";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, from the network call or from deserializing, ends with
                // responseCode "99". If a response object already exists, its other fields are
                // kept.
                if (trResponse == null)
                {
                    trResponse = new TransactionResponse();
                }
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #region GetCurrentBalance
        /// <summary>
        /// Returns the balances as one flat JSON array string, or an empty string when no user is
        /// logged in. The helper's reply must be a JSON array of key/value groups; each group's
        /// list is joined in the order the dictionary enumerates them. There is no try here, so
        /// parse errors reach the caller.
        /// </summary>
        public async Task<string> GetCurrentBalance()
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                // The user's Client_ID is sent as Parent_id, with product type 1 and brand code
                // "--". If the helper failed and returned an empty string, the deserializer gets
                // that empty text.
                CurrentBalanceDictionary[] arrCB = JsonConvert.DeserializeObject<CurrentBalanceDictionary[]>(await GetCurrentBalanceReport(UserConf.UserInfo.Client_ID, 1, "--"));
                Dictionary<string, List<CurrentBalance>> dictionaryCB = new Dictionary<string, List<CurrentBalance>>();
                foreach (CurrentBalanceDictionary cbd in arrCB)
                {
                    // Dictionary.Add throws ArgumentException if two groups share a key, and that
                    // exception reaches the caller.
                    dictionaryCB.Add(cbd.Key, cbd.Value);
                }
                if (dictionaryCB != null)
                {
                    // Flattens the groups. For example, {"A":[b1,b2],"B":[b3]} becomes [b1,b2,b3];
                    // an empty array of groups gives "[]".
                    List<CurrentBalance> lstCB = dictionaryCB.SelectMany(s => s.Value).ToList();
                    string strJsonCB = JsonConvert.SerializeObject(lstCB);
                    if (!string.IsNullOrEmpty(strJsonCB))
                    {
                        // Storing the parsed array under "items" and reading it back yields the
                        // array's JToken text. That text is indented, unlike the compact
                        // SerializeObject output above.
                        JObject jsonCurrentBalance = new JObject();
                        jsonCurrentBalance["items"] = JToken.Parse(strJsonCB);
                        strRespuesta = jsonCurrentBalance["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Posts the three fields to the current-balance endpoint and returns the raw response
        /// text. On any exception it returns an empty string, after emailing the exception text if
        /// Debug_Mode is "1".
        /// </summary>
        private async Task<string> GetCurrentBalanceReport(int Parent_id, int PT_id, string Brand_Code)
        {
            string strJson = string.Empty;
            try
            {
                var jsonCurrentBalance = new JObject();
                jsonCurrentBalance.Add("Parent_id", Parent_id);
                jsonCurrentBalance.Add("PT_id", PT_id);
                jsonCurrentBalance.Add("Brand_Code", Brand_Code);
                strJson = await M3rcurioWSAsync(jsonCurrentBalance, Constants.GET_CURRENT_BALANCE);
            }
            catch (Exception ex)
            {
                // Any Debug_Mode value other than "1" silently swallows the exception. The send is
                // awaited, so a mail failure inside the catch reaches the caller.
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Saldo Actual {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region TransactionsReport & GetTransactionsReport
        /// <summary>
        /// Sends the user's Parent_ID as Client_id and Client_ID as Child_id, with product type 1
        /// and the caller's sub-product type. Only the date part of Start and End is used. The
        /// result goes through the Transactions model, so only fields that model maps survive.
        /// </summary>
        public async Task<string> TransactionsReport(DateTime Start, DateTime End, int SPT_ID)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Transactions[] arrT = JsonConvert.DeserializeObject<Transactions[]>
                    (await GetTransactionsReport(UserConf.UserInfo.Parent_ID,
                    UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), 1, SPT_ID));
                // An empty result array gives an empty string rather than "[]". Callers must treat
                // both as "no rows".
                if (arrT.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrT);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Returns the value of the first property of the response object as text. For example,
        /// {"Table":[{...}]} gives "[{...}]". An empty response, or an object with no properties,
        /// gives "[]".
        /// </summary>
        public async Task<string> GetTransactionsReport(int Client_id, int Child_id, string StartDate, string EndDate, int PT_id, int SPT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransactionsReport = new JObject();
                jsonGetTransactionsReport.Add("Client_id", Client_id);
                jsonGetTransactionsReport.Add("Child_id", Child_id);
                jsonGetTransactionsReport.Add("StartDate", StartDate);
                jsonGetTransactionsReport.Add("EndDate", EndDate);
                jsonGetTransactionsReport.Add("PT_id", PT_id);
                jsonGetTransactionsReport.Add("SPT_id", SPT_id);
                strJson = await M3rcurioWSAsync(jsonGetTransactionsReport, Constants.GET_TRANSACTIONS_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    // Values() lists the property values in order, and FirstOrDefault is null only
                    // when the object has no properties. The text is parsed a second time to read
                    // that value.
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                // If parsing fails after the call, strJson still holds the raw response and is
                // returned as is; a failure during the call leaves it empty.
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Transacciones {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region PaymentsReport & GetPaymentsReport
        /// <summary>
        /// Same round-trip as the transactions report, through the Payments model. Only Client_ID
        /// identifies the user, and statusPayment passes straight through.
        /// </summary>
        public async Task<string> PaymentsReport(DateTime Start, DateTime End, int statusPayment)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Payments[] arrT = JsonConvert.DeserializeObject<Payments[]>
                    (await GetPaymentsReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), statusPayment));
                if (arrT.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrT);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unwraps the first property value just like the transactions helper, with "[]" for an
        /// empty reply. The key names differ, so Client_ID and StatusPayments must keep this casing
        /// for this endpoint.
        /// </summary>
        public async Task<string> GetPaymentsReport(int Client_id, string StartDate, string EndDate, int statusPayment)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetPaymentsReport = new JObject();
                jsonGetPaymentsReport.Add("Client_ID", Client_id);
                jsonGetPaymentsReport.Add("StartDate", StartDate);
                jsonGetPaymentsReport.Add("EndDate", EndDate);
                jsonGetPaymentsReport.Add("StatusPayments", statusPayment);
                strJson = await M3rcurioWSAsync(jsonGetPaymentsReport, Constants.GET_PAYMENTS_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Pagos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region GetDepositByPaymentDate
        /// <summary>
        /// Returns deposits for one deposit id, action code, TT_ID and payment date. It returns
        /// null on any exception or an empty reply, and an empty list when the reply object has no
        /// properties.
        /// </summary>
        public async Task<List<Deposits>> GetDepositbyPaymentDate(int Deposit_ID, string strActionCode, int iTTID, string strPaymentDate)
        {
            List<Deposits> deposits = null;
            string strJson = string.Empty;
            try
            {
                JObject jsonGDBPD = new JObject();
                jsonGDBPD.Add("Deposit_ID", Deposit_ID);
                jsonGDBPD.Add("Action_Code", strActionCode);
                jsonGDBPD.Add("TT_ID", iTTID);
                jsonGDBPD.Add("PaymentDate", strPaymentDate);
                strJson = await M3rcurioWSAsync(jsonGDBPD, Constants.GET_DEPOSIT_BY_PAYMENT_DATE);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                    // Deserializing only inside the non-empty branch leaves deposits null for an
                    // empty reply, so callers must check for null as well as for an empty list.
                    deposits = JsonConvert.DeserializeObject<List<Deposits>>(strJson);
                }
            }
            catch (Exception)
            {
                // Failures are not reported or mailed here; the null return is the only sign of an
                // error.
                deposits = null;
            }
            return deposits;
        }
        #endregion


        #region TransfersReport & GetTransfersReport
        /// <summary>
        /// Uses the same group-flattening as GetCurrentBalance, with product type 1 and brand "--".
        /// A repeated group key throws from Dictionary.Add, and parse errors reach the caller.
        /// </summary>
        public async Task<string> TransfersReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            int PT_id = 1;
            if (UserConf.UserInfo != null)
            {
                string brand = "--";
                TransfersDictionary[] arrTD = JsonConvert.DeserializeObject<TransfersDictionary[]>(await GetTransfersReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), PT_id, brand));
                Dictionary<string, List<Transfers>> dictionaryTransfers = new Dictionary<string, List<Transfers>>();
                foreach (TransfersDictionary trd in arrTD)
                {
                    dictionaryTransfers.Add(trd.Key, trd.Value);
                }
                if (dictionaryTransfers != null)
                {
                    List<Transfers> lstTransfers = dictionaryTransfers.SelectMany(s => s.Value).ToList();
                    string strJsonTransfers = JsonConvert.SerializeObject(lstTransfers);
                    if (!string.IsNullOrEmpty(strJsonTransfers))
                    {
                        JObject jsonTransfers = new JObject();
                        jsonTransfers["items"] = JToken.Parse(strJsonTransfers);
                        strRespuesta = jsonTransfers["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unlike the transactions and payments helpers, this returns the raw reply without
        /// unwrapping. TransfersReport therefore reads the whole reply as an array of
        /// TransfersDictionary groups. It returns an empty string on any exception.
        /// </summary>
        public async Task<string> GetTransfersReport(int Client_id, string StartDate, string EndDate, int PT_id, string Brand_Code)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransTersReport = new JObject();
                jsonGetTransTersReport.Add("Client_id", Client_id);
                jsonGetTransTersReport.Add("StartDate", StartDate);
                jsonGetTransTersReport.Add("EndDate", EndDate);
                jsonGetTransTersReport.Add("PT_id", PT_id);
                jsonGetTransTersReport.Add("Brand_Code", Brand_Code);
                strJson = await M3rcurioWSAsync(jsonGetTransTersReport, Constants.GET_TRANSFERS_REPORT);
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Traspasos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region TransfersReceivedReport & GetTransfersReceivedReport
        /// <summary>
        /// Same flow as TransfersReport but without a brand code, reading groups from the
        /// received-transfers endpoint.
        /// </summary>
        public async Task<string> TransfersReceivedReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            int PT_id = 1;
            if (UserConf.UserInfo != null)
            {
                TransfersDictionary[] arrTD = JsonConvert.DeserializeObject<TransfersDictionary[]>(await GetTransfersReceivedReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), PT_id));
                Dictionary<string, List<Transfers>> dictionaryTransfers = new Dictionary<string, List<Transfers>>();
                foreach (TransfersDictionary trd in arrTD)
                {
                    dictionaryTransfers.Add(trd.Key, trd.Value);
                }
                if (dictionaryTransfers != null)
                {
                    List<Transfers> lstTransfers = dictionaryTransfers.SelectMany(s => s.Value).ToList();
                    string strJsonTransfers = JsonConvert.SerializeObject(lstTransfers);
                    if (!string.IsNullOrEmpty(strJsonTransfers))
                    {
                        JObject jsonTransfers = new JObject();
                        jsonTransfers["items"] = JToken.Parse(strJsonTransfers);
                        strRespuesta = jsonTransfers["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// This endpoint expects the keys Client_ID, Date_Start, Date_End and Product_Type, not the
        /// StartDate and EndDate names the other reports use.
        /// </summary>
        public async Task<string> GetTransfersReceivedReport(int Client_id, string StartDate, string EndDate, int PT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransTersReport = new JObject();
                jsonGetTransTersReport.Add("Client_ID", Client_id);
                jsonGetTransTersReport.Add("Date_Start", StartDate);
                jsonGetTransTersReport.Add("Date_End", EndDate);
                jsonGetTransTersReport.Add("Product_Type", PT_id);
                strJson = await M3rcurioWSAsync(jsonGetTransTersReport, Constants.GET_TRANSFERS_RECEIVED_REPORT);
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Traspasos Recibidos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion

        #region SalesReport & GetSalesReport
        /// <summary>
        /// Sends Parent_ID as Client_id and Client_ID as Child_id, with CreditStatus true and
        /// product type 1. The result goes through the Sales model, and an empty array gives an
        /// empty string.
        /// </summary>
        public async Task<string> SalesReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Sales[] arrS = JsonConvert.DeserializeObject<Sales[]>
                    (await GetSalesReport(UserConf.UserInfo.Parent_ID,
                    UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), true, 1));
                if (arrS.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrS);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unwraps the first property value like the other helpers: an empty reply, or an object
        /// with no properties, gives "[]", and a failed call an empty string.
        /// </summary>
        public async Task<string> GetSalesReport(int Client_id, int Child_id, string StartDate, string EndDate, bool CreditStatus, int PT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetSalesReport = new JObject();
                jsonGetSalesReport.Add("Client_id", Client_id);
                jsonGetSalesReport.Add("Child_id", Child_id);
                jsonGetSalesReport.Add("StartDate", StartDate);
                jsonGetSalesReport.Add("EndDate", EndDate);
                jsonGetSalesReport.Add("CreditStatus", CreditStatus);
                jsonGetSalesReport.Add("PT_id", PT_id);
                strJson = await M3rcurioWSAsync(jsonGetSalesReport, Constants.GET_SALES_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = (JObject.Parse(strJson)).Values().FirstOrDefault().ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Ventas {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion

        #region GetTaeTicket
        /// <summary>
        /// Wraps the text from Ticket, called with the TAE sub-product id and its endpoint, in a
        /// TicketResponse and returns it as JSON. Status is set to true whatever Ticket returned.
        /// </summary>
        public async Task<string> GetTaeTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.TAE.ToInt(), Constants.GET_TICKET_TAE);
            resp.Status = true;

            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetServicesTicket
        /// <summary>
        /// Same wrapper for bill-payment receipts, using the PagoDeServicios sub-product id and the
        /// services ticket endpoint. Status is likewise always true.
        /// </summary>
        public async Task<string> GetServicesTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.PagoDeServicios.ToInt(), Constants.GET_TICKET_SERVICES);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetVelratraTicket
        /// <summary>
        /// Private variant that passes the Velratra sub-product id and its ticket endpoint to Ticket.
        /// It sets Status true like the public ticket methods.
        /// </summary>
        private async Task<string> GetVelratraTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.Velratra.ToInt(), Constants.GET_TICKET_VELRATRA);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetTeleviaTicket
        /// <summary>
        /// Private variant for toll receipts that passes the RedesDePeaje sub-product id and the
        /// Televia ticket endpoint to Ticket. Status is always true.
        /// </summary>
        private async Task<string> GetTeleviaTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.RedesDePeaje.ToInt(), Constants.GET_TICKET_TELEVIA);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetIaveTicket
        private async Task<string> GetIaveTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.RedesDePeaje.ToInt(), Constants.GET_TICKET_IAVE);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region IsTicket Services, Velratra, Televia, Iave
        public async Task<string> IsTicketServices(string strFolio)
        {
            return await GetServicesTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.SERVICES, 1);
        }

        public async Task<string> IsTicketVelratra(string strFolio)
        {
            return await GetVelratraTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.Velratra, 1);
        }

        public async Task<string> IsTicketTelevia(string strFolio)
        {
            return await GetTeleviaTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.TELEVIA, 1);
        }

        public async Task<string> IsTicketIave(string strFolio)
        {
            return await GetIaveTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.IAVE, 1);
        }
        #endregion

        #region Ticket History
        public async Task<string> GetTaeTicket_History(int Client_ID, long Supplier_Folio, DateTime Date, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket_History(Client_ID, Supplier_Folio, Date.ToString("yyyy-MM-dd"), Ticket_Name, Lang_ID, SubProductTypes.TAE.ToInt(), Constants.GET_TICKET_TAE_HISTORY);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }

        public async Task<string> GetServicesTicket_History(int Client_ID, long Supplier_Folio, DateTime Date, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket_History(Client_ID, Supplier_Folio, Date.ToString("yyyy-MM-dd"), Ticket_Name, Lang_ID, SubProductTypes.PagoDeServicios.ToInt(), Constants.GET_TICKET_SERVICES_HISTORY);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetClientInfo
        private async Task GetClientInfo()
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            UserConf.NewClientInfo = JsonConvert.DeserializeObject<ClientInfo>(await M3rcurioWSAsync(oBody, Constants.GET_CLIENT_INFO));
        }
        #endregion

        #region Transfers
        public async Task<string> GetChilds()
        {
            try
            {
                var oBody = new JObject();
                oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
                return await M3rcurioWSAsync(oBody, Constants.GET_CHILDS);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> SendTransfer(int Child_ID, double Amount, string Description)
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            oBody["Child_ID"] = Child_ID;
            oBody["Amount"] = Amount;
            oBody["Description"] = Description;
            oBody["User_Login"] = UserConf.Login;
            oBody["User_Password"] = UserConf.Password;
            return await M3rcurioWSAsync(oBody, Constants.SEND_TRANSFER);
        }
        #endregion

        #region Notifications
        public async Task<NotificationLoginResponse> Notification_Register_Token(string user, string password, string token)
        {
            try
            {
                var oBody = new JObject();
                oBody["user"] = user;
                oBody["password"] = password;
                oBody["token"] = token;
                return JsonConvert.DeserializeObject<NotificationLoginResponse>(await M3rcurioWSAsync(oBody, Constants.NOTIFICATION_REGISTER_TOKEN));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<ListNotificationsValues>> GetNotifications()
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            oBody["Token"] = Settings.FCMToken;
            return JsonConvert.DeserializeObject<List<ListNotificationsValues>>(await M3rcurioWSAsync(oBody, Constants.GET_NOTIFICATIONS_BY_CLIENT_BY_TOKEN)) ?? new List<ListNotificationsValues>();
        }

        public async Task<bool> UpdateNotificationStatus(int NL_ID)
        {
            try
            {
                var oBody = new JObject();
                oBody["NL_ID"] = NL_ID;
                oBody["Status"] = 2;
                return Convert.ToBoolean(await M3rcurioWSAsync(oBody, Constants.UPDATE_NOTIFICATION_STATUS));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<byte[]> GetImageNotification(string url)
        {
            try
            {
                return await Constants.CLIENT.GetByteArrayAsync(url);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region SaleServices
        /// <summary>
        /// Fills UserConf.newSaleServices and validates the reference. Returns empty when the
        /// reference is valid, otherwise the description of the error.
        /// </summary>
        public async Task<string> FillSaleObject(string strReference, string strProductCode, int intSptID, double dbFee, int intCodeVerification, double dbAmount)
        {
            UserConf.newSaleServices = new SaleServices
            {
                strReference = strReference,
                strProductCode = strProductCode,
                intSptID = intSptID,
                dbFee = dbFee,
                intCodeVerification = intCodeVerification,
                dbSubTotal = dbAmount,
                dbAmount = dbAmount + dbFee,
                producto = UserConf.Products[intSptID].Where(W => W.Product_Code == strProductCode).Select(S => S.Brand_Code).FirstOrDefault() ?? string.Empty,
                optionalFields = new List<OptionalFields>()
            };
            string strMensajeError = await BillPaymentValidateRefWCF();
            if (!string.IsNullOrEmpty(strMensajeError))
            {
                return strMensajeError;
            }
            if (UserConf.ReferenceResponse == null || UserConf.ReferenceResponse.responseCode != "00")
            {
                return GetCodeDescription(UserConf.ReferenceResponse?.responseCode ?? "99");
            }
            UserConf.newSaleServices.optionalFields = UserConf.ReferenceResponse.optionalFields ?? new List<OptionalFields>();
            // With no amount typed, the amount owed that the reference carries is the subtotal.
            var importe = UserConf.newSaleServices.optionalFields.FirstOrDefault(F => F.name == "importe");
            if (dbAmount == 0 && importe != null)
            {
                UserConf.newSaleServices.dbSubTotal = Convert.ToDouble(importe.value, Constants.cultureInfo);
                UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbSubTotal + dbFee;
            }
            // The pending orders of an account that pays by order, which the page lists to choose from.
            var pedidos = UserConf.newSaleServices.optionalFields.FirstOrDefault(F => F.name == "vAdicionales");
            if (pedidos != null)
            {
                UserConf.newSaleServices.payList = JsonConvert.DeserializeObject<List<Payment>>(pedidos.value);
            }
            return string.Empty;
        }

        public async Task<TransactionResponse> SaleServices()
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    if (UserConf.newSaleServices.dbSubTotal > 0)
                    {
                        var request = new billPaymentRequest();
                        request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                        request.ClientID = UserConf.UserInfo.Client_ID;
                        request.CurrencyID = UserConf.UserInfo.Currency_ID;
                        request.IMEI = Constants.IMEI;
                        request.MACAddress = Constants.MAC;
                        request.ParentID = UserConf.UserInfo.Parent_ID;
                        request.STraceIP = Constants.IP_ADDRESS;
                        request.STracePort = 0;
                        request.TTID = UserConf.UserInfo.TT_ID;
                        request.UserLogin = UserConf.Login;
                        request.UserPassword = UserConf.Password;
                        request.ProductCode = UserConf.newSaleServices.strProductCode;
                        request.Reference = UserConf.newSaleServices.strReference;
                        request.ProductAmount = UserConf.newSaleServices.dbSubTotal;
                        request.TransactionFee = UserConf.newSaleServices.dbFee;
                        request.BillingReferenceParity = UserConf.newSaleServices.intCodeVerification;
                        request.OptionalFields = UserConf.newSaleServices.optionalFields;
                        JObject objJson = JObject.FromObject(new { request = request });
                        trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.SEND_SERVICES_SALE));
                        if (trResponse == null)
                        {
                            trResponse = new TransactionResponse();
                            trResponse.responseCode = "99";
                        }
                    }
                    else
                    {
                        trResponse.responseCode = "03";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region SaleVelratra
        public async Task<TransactionResponse> SaleVelratra(string strPhone, string strAmount, string strProductCode, string strEmail)
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var request = new VelratraRequest();
                    request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                    request.CellNumber = strPhone;
                    request.ClientID = UserConf.UserInfo.Client_ID;
                    request.CurrencyID = UserConf.UserInfo.Currency_ID;
                    request.Email = strEmail;
                    request.IMEI = Constants.IMEI;
                    request.MACAddress = Constants.MAC;
                    request.ParentID = UserConf.UserInfo.Parent_ID;
                    request.ProductAmount = Convert.ToDouble(strAmount, Constants.cultureInfo);
                    request.ProductCode = strProductCode;
                    request.STraceIP = Constants.IP_ADDRESS;
                    request.STracePort = 0;
                    request.TTID = UserConf.UserInfo.TT_ID;
                    request.UserLogin = UserConf.Login;
                    request.UserPassword = UserConf.Password;
                    JObject objJson = JObject.FromObject(new { request = request });
                    trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.SEND_VELRATRA_SALE));
                    if (trResponse == null)
                    {
                        trResponse = new TransactionResponse();
                        trResponse.responseCode = "99";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region SaleRedesPeaje
        /// <summary>
        /// TeleVía tags (brand code "16") go to the TeleVía sale, every other network to IAVE.
        /// </summary>
        public async Task<TransactionResponse> SaleRedesPeaje(string strTag, string strBrand, string strProductCode, double dbSubTotal, double dbFee, double dbTotal)
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var request = new RedesPeajeRequest();
                    request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                    request.ClientID = UserConf.UserInfo.Client_ID;
                    request.CurrencyID = UserConf.UserInfo.Currency_ID;
                    request.IMEI = Constants.IMEI;
                    request.MACAddress = Constants.MAC;
                    request.ParentID = UserConf.UserInfo.Parent_ID;
                    request.ProductAmount = dbSubTotal;
                    request.ProductCode = strProductCode;
                    request.Reference = strTag;
                    request.Tag = strTag;
                    request.STraceIP = Constants.IP_ADDRESS;
                    request.STracePort = 0;
                    request.TTID = UserConf.UserInfo.TT_ID;
                    request.UserLogin = UserConf.Login;
                    request.UserPassword = UserConf.Password;
                    string strBrandCode = UserConf.Products[SubProductTypes.RedesDePeaje.ToInt()].Where(W => W.Product_Code == strProductCode).Select(S => S.Brand_Code).FirstOrDefault();
                    JObject objJson = JObject.FromObject(new { request = request });
                    trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, strBrandCode == "16" ? Constants.SEND_TELEVIA_SALE : Constants.SEND_IAVE_SALE));
                    if (trResponse == null)
                    {
                        trResponse = new TransactionResponse();
                        trResponse.responseCode = "99";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region PaymentsQR
        public async Task<string> EncryptSHA256(string text, string transactionNumber)
        {
            return CryptoMethods.EncryptSHA256(text, transactionNumber);
        }

        /// <summary>
        /// Keeps the QR sale in UserConf.newSaleQrZentator and registers it as a pending payment.
        /// Returns the response code, or "99" when the call fails.
        /// </summary>
        public async Task<string> FillSalePaymentQrObject(string strReference, string strProductCode, double dbTotal, double dbFee, string strAgente, string strSubsidiaria, string strTienda,
            string strCajero, string strTerminal, string strTransaction, string strHash, string strAmount, string strRetiro, string strReferenceEncrypt, string strLong, string strLat, string strAddress)
        {
            UserConf.newSaleQrZentator = new PaymentQrZentator
            {
                strReference = strReference,
                strTotal = dbTotal.ToString("0.00"),
                strAgente = strAgente,
                strSubsidiaria = strSubsidiaria,
                strTienda = strTienda,
                strCajero = strCajero,
                strTerminal = strTerminal,
                strTransaction = strTransaction,
                strHash = strHash,
                strAmount = strAmount,
                strRetiro = strRetiro,
                strReferenceEncrypt = strReferenceEncrypt,
                strProductCode = strProductCode,
                dbSubTotal = dbTotal,
                dbFee = dbFee,
                optionalFields = new List<OptionalFields>
                {
                    new OptionalFields { name = "referenceEncrypt", value = strReferenceEncrypt },
                    new OptionalFields { name = "transaction", value = strTransaction },
                    new OptionalFields { name = "longitude", value = strLong },
                    new OptionalFields { name = "latitude", value = strLat },
                    new OptionalFields { name = "address", value = strAddress }
                }
            };
            var response = await SendPayment(strReference, strProductCode, dbTotal, dbFee, UserConf.newSaleQrZentator.optionalFields);
            return response?.responseCode ?? "99";
        }

        /// <summary>
        /// Keeps the QR sale in UserConf.newSaleQrWellario with the folio and date the payment was
        /// registered under. Returns the response code, or "99" when the call fails.
        /// </summary>
        public async Task<string> FillSalePaymentQrWellarioObject(string strReference, string strProductCode, double dbAmount, double dbFee, string strTransaction, string strAmount, string strLong, string strLat, string strAddress)
        {
            UserConf.newSaleQrWellario = new PaymentQrWellario
            {
                Reference = strReference,
                ProductCode = strProductCode,
                ProductAmount = dbAmount,
                TransactionFee = dbFee,
                OptionalFields = new List<OptionalFields>
                {
                    new OptionalFields { name = "transaction", value = strTransaction },
                    new OptionalFields { name = "amount", value = strAmount },
                    new OptionalFields { name = "longitude", value = strLong },
                    new OptionalFields { name = "latitude", value = strLat },
                    new OptionalFields { name = "address", value = strAddress }
                }
            };
            var response = await SendPayment(strReference, strProductCode, dbAmount, dbFee, UserConf.newSaleQrWellario.OptionalFields);
            if (response?.optionalFields != null)
            {
                UserConf.newSaleQrWellario.Register_Folio = response.optionalFields.Where(W => W.name == "Register_Folio").Select(S => S.value).FirstOrDefault();
                UserConf.newSaleQrWellario.Register_Date = response.optionalFields.Where(W => W.name == "Register_Date").Select(S => S.value).FirstOrDefault();
            }
            return response?.responseCode ?? "99";
        }

        private async Task<TransactionResponse> SendPayment(string strReference, string strProductCode, double dbAmount, double dbFee, List<OptionalFields> optionalFields)
        {
            try
            {
                var request = new paymentsRequest();
                request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                request.ClientID = UserConf.UserInfo.Client_ID;
                request.CurrencyID = UserConf.UserInfo.Currency_ID;
                request.IMEI = Constants.IMEI;
                request.MACAddress = Constants.MAC;
                request.ParentID = UserConf.UserInfo.Parent_ID;
                request.STraceIP = Constants.IP_ADDRESS;
                request.STracePort = 0;
                request.TTID = UserConf.UserInfo.TT_ID;
                request.UserLogin = UserConf.Login;
                request.UserPassword = UserConf.Password;
                request.ProductCode = strProductCode;
                request.Reference = strReference;
                request.ProductAmount = dbAmount;
                request.TransactionFee = dbFee;
                request.OptionalFields = optionalFields;
                JObject objJson = JObject.FromObject(new { request = request });
                return JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.PAYMENTS_SALES_TRANSACTION));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> UpdatePaymentTransaction(string strReference, double dbAmount, string strResponseCode, string strRegisterFolio, string strRegisterDate)
        {
            try
            {
                var oBody = new JObject();
                oBody["Reference"] = strReference;
                oBody["Amount"] = dbAmount;
                oBody["Response_Code"] = strResponseCode;
                oBody["Register_Folio"] = strRegisterFolio;
                oBody["Register_Date"] = strRegisterDate;
                return JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(oBody, Constants.UPDATE_PAYMENT_TRANSACTION))?.responseCode ?? "99";
            }
            catch (Exception)
            {
                return "99";
            }
        }

        /// <summary>
        /// Sends the reversal to the QR provider; once it answers "00" the reversal is no longer
        /// pending.
        /// </summary>
        public async Task<PaymentQrReverseZentatorResponse> SendReversePaymentQrZentator(PaymentQrReverseZentatorRequest request)
        {
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                var response = await Constants.CLIENT.PostAsync(UserConf.Qr_Url_Miratix_Api.Applicative_Value + "reverse", content);
                response.EnsureSuccessStatusCode();
                var reverseResponse = JsonConvert.DeserializeObject<PaymentQrReverseZentatorResponse>(await response.Content.ReadAsStringAsync());
                if (reverseResponse?.codigo == "00")
                {
                    Constants.paymentQrReverseZentatorPendings.Remove(request.codigoBarras);
                }
                return reverseResponse;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
