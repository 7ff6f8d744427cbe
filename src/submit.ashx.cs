using System.Web;
using WebUI.Classes;

namespace WebUI
{
    /// <summary>
    /// Takes the contact form's POST: checks the reCAPTCHA token, then mails the form.
    /// </summary>
    public class Submit : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            if(!WebSubmission.IsCaptchaVerified(context.Request))
            {
                context.Response.Redirect("./error.html");
            }
            else
            {
                WebSubmission.SendMail(context.Request, context.Response);
            }
        }
    }
}
