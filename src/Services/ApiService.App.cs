/*
 * Builds JSON request headers for receipt and receipt-history calls and sends them with a
 * caller-chosen method name. It returns the Key of the reply, or the Error text for code "11" or
 * "99" when the call fails. Platform services are resolved through DependencyService to close the
 * app or test notification channels. The configuration whose name depends on
 * Device.RuntimePlatform is loaded into UserConf.Config, and success is reported when it is
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using Xamarin.Forms;  

namespace XamarinTordaRioApp.Services
{
    public partial class ApiService
    {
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
    }
}
