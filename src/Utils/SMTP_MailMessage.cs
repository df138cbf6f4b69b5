/*
 * Sends a plain-text email over SMTP and reports the outcome through the shared IsMailSent flag
 * from Constants rather than a return value. sendMessage builds the message, starts an
 * asynchronous send, then polls until SendCompletedCallback sets the flag to the string "true" or
 * "false", or until the configured timeout sets it to "false". Callers read IsMailSent after
 * awaiting sendMessage.
 */
using System;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using static XamarinTordaRioApp.AppCode.Constants;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using System.ComponentModel;

namespace XamarinTordaRioApp.Utils
{
    public class SMTP_MailMessage
    {
        public static async Task sendMessage(string strFrom, string strPassword, string strTo, string strSubject, string strMessage, Stream stream=null, string strTypeMemoryStream=null)
        {
            // Cleared first so the polling loop waits for this send's callback rather than seeing
            // a previous result.
            IsMailSent = null;
            MailMessage message = CreateMailMessage(strFrom, strTo, strSubject, strMessage, stream, strTypeMemoryStream);

            SmtpClient client = new SmtpClient();

            client.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
            client.Host = UserConf.Smpt_Host.Applicative_Value;
            // Port and timeout are configured as strings; a non-numeric port throws
            // FormatException out of this method before anything is sent.
            client.Port = Convert.ToInt32(UserConf.Smpt_Port.Applicative_Value);
            client.EnableSsl = SMPT_ENABLE_SSL;
            client.Credentials = new System.Net.NetworkCredential(strFrom, strPassword);
                
            await Task.Run(() =>
            {
                client.SendAsync(message, strTo);
            });


            DateTime beforeTime = DateTime.Now;

            // Spins on the flag with no delay, rereading the timeout each pass; with a timeout of
            // 30, a send not completed 30 seconds after this point is reported as "false".
            while (IsMailSent == null)
            {
                if (DateTime.Now > beforeTime.AddSeconds(Convert.ToInt32(UserConf.Smpt_Timeout.Applicative_Value)))
                {
                    IsMailSent = "false";
                    break;
                }
            }
            // Disposed only once the flag is set, by the callback or by the timeout.
            message.Dispose();
            client.Dispose();
        }

        private static MailMessage CreateMailMessage(string strFrom, string strTo, string strSubject, string strMessage, Stream stream,string strTypeMemoryStream)
        {
            MailMessage message = new MailMessage();
            try
            {
                message.From = new MailAddress(strFrom);
                if(strTo.Contains(";"))
                {
                    string[] to = new string[1];
                    to = strTo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string element in to)
                    {
                        message.To.Add(new MailAddress(element));
                    }
                }
                else
                {
                    message.To.Add(new MailAddress(strTo));
                }
               
                message.Subject = strSubject;
                message.SubjectEncoding = Encoding.UTF8;

                message.Body = strMessage;
                message.BodyEncoding = Encoding.UTF8;

                message.IsBodyHtml = false;

                if (stream != null)
                {
                    var src = new MemoryStream(stream.ReadAllBytes());
                    var contentType = new System.Net.Mime.ContentType();
                    // Only the "image" type attaches anything, sent inline as a JPEG whose name
                    // and content ID are deposit.jpg; a stream given with a null type throws here.
                    if (strTypeMemoryStream.Equals("image"))
                    {
                        contentType.MediaType = MediaTypeNames.Image.Jpeg;
                        contentType.Name = "deposit.jpg";

                        var attachment =
                            new System.Net.Mail.Attachment(src, contentType);
                        ContentDisposition disposition = attachment.ContentDisposition;
                        attachment.ContentId = contentType.Name;
                        attachment.ContentDisposition.Inline = true;
                        message.Attachments.Add(attachment);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return message;
        }

        private static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            String token = (string)e.UserState;

            if (e.Cancelled)
            {
                IsMailSent = "false";
            }
            else
            {
                IsMailSent = "true";
            }
            // Checked after the cancellation test so an error always leaves "false"; "true" means
            // neither cancelled nor failed.
            if (e.Error != null)
            {
                IsMailSent = "false";
            }
        }
    }
}
