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
    }
}
