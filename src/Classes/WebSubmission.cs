/*
 * Handles a web form submission: IsCaptchaVerified checks the posted reCAPTCHA token against a
 * verify endpoint, and SendMail turns the posted fields into a plain-text email sent over SMTP,
 * then redirects the browser. Both methods are static, read settings from AppSettings and share no
 * state. SendMail does not check the captcha itself, so any captcha check happens before it is
 * called.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;
using System.Configuration;
using WebUI.BE;
using System.Net.Mail;

namespace WebUI.Classes
{
    public class WebSubmission
    {

        /// <summary>
        /// Returns false without a network call when the form has no token; otherwise returns the
        /// Success flag from the endpoint's JSON reply.
        /// </summary>
        public static bool IsCaptchaVerified(HttpRequest Request)
        {
            string captchaResponse = Request.Form["g-recaptcha-response"];
            if(string.IsNullOrEmpty(captchaResponse)) { return false; }

            string secret_key = ConfigurationManager.AppSettings["gcaptcha_secret_key"];
            // Google's address unless gcaptcha_verify_url names another.
            string verify_url = ConfigurationManager.AppSettings["gcaptcha_verify_url"] ?? "https://www.google.com/recaptcha/api/siteverify";

            WebClient wc = new WebClient();
            // The secret and token travel in the query string of a GET request, and a network
            // failure throws out of this method rather than returning false.
            var json = wc.DownloadString(string.Format("{0}?secret={1}&response={2}", verify_url, secret_key, captchaResponse));
            var j = new JavaScriptSerializer();
            var reCaptcha = j.Deserialize<ReCaptcha>(json);
            return reCaptcha.Success;
        }
        public static void SendMail(HttpRequest Request, HttpResponse Response)
        {
            try
            {
                string name = Request.Form["name"];
                string phone = Request.Form["phone"];
                string email = Request.Form["email"];
                string country = Request.Form["country"];
                string message = Request.Form["message"];
                // The client address comes from the CF-CONNECTING-IP header, or is empty when that
                // header is absent.
                string user_ip = Request.Headers["CF-CONNECTING-IP"] == null ? "" : Request.Headers["CF-CONNECTING-IP"];

                // Name, email and message must be non-blank. A missing field makes Trim throw, and
                // the catch below turns that into the ESM error redirect.
                if(string.IsNullOrEmpty(name.Trim()) || string.IsNullOrEmpty(email.Trim()) || string.IsNullOrEmpty(message.Trim()))
                {
                    // Passing false leaves the response running, so the return is what stops the
                    // mail from being sent.
                    Response.Redirect("./error.html", false);
                    return;
                }

                string fromEmail = "WEB-SUBMISSION@sample-practice.example";
                // The recipient, server, login and password all come from AppSettings.
                string toEmail = ConfigurationManager.AppSettings["MailSubmissionsTo"];
                string subject = "Sample Practice - NEW WEB SUBMISSION from " + name;

                string body = "You just received a new website submission.  Please do NOT forward this email to the lead.  Always start a new email thread and copy/paste anything that you need to quote (we don't want to leak the location of our servers via the hidden email headers)."+ Environment.NewLine +
                    "-------------------------------------------" + Environment.NewLine +
                    "NAME: " + name + Environment.NewLine +
                    "PHONE: " + phone + Environment.NewLine +
                    "EMAIL: " + email + Environment.NewLine +
                    "COUNTRY: " + country + Environment.NewLine +
                    "MESSAGE: " + message + Environment.NewLine +
                    "USERS IP: " + user_ip + Environment.NewLine +
                    "-------------------------------------------" + Environment.NewLine +
                    "*****REMEMBER: NEVER forward this message to the lead! Always start a new email thread and copy/paste anything that you need to quote (we don't want to leak the location of our servers via the hidden email headers). ****** " + Environment.NewLine ;

                // Both the message and the client are disposed once Send returns or throws.
                using (MailMessage mail = new MailMessage(fromEmail, toEmail, subject, body))
                {
                    String smtp_server = ConfigurationManager.AppSettings["smtp_server"];
                    String smtp_login = ConfigurationManager.AppSettings["smtp_login"];
                    String smtp_password = ConfigurationManager.AppSettings["smtp_password"];
                    using (SmtpClient client = new SmtpClient(smtp_server))
                    {
                        client.Credentials = new NetworkCredential(smtp_login, smtp_password);
                        client.Send(mail);
                    }
                }

            }
            catch (Exception)
            {
                // Passing true ends the response here, so the thanks redirect below runs only when
                // sending succeeded.
                Response.Redirect("./error.html?e=ESM", true);
            }

            Response.Redirect("./thanks.html");
        }
    }
}
