<%@ WebHandler Language="C#" Class="SiteVerify" %>
// Stand-in for Google's reCAPTCHA siteverify service, which can't be reached here. It knows one
// site secret, the one in src/web.config, and verifies each token once, as the real service does.
using System.Collections.Generic;
using System.Web;

public class SiteVerify : IHttpHandler
{
    const string Secret = "local-site-secret";
    static readonly HashSet<string> Verified = new HashSet<string>();

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string response = context.Request["response"];
        bool success;
        lock(Verified)
        {
            success = context.Request["secret"] == Secret && !string.IsNullOrEmpty(response) && Verified.Add(response);
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(success ? "{\"success\": true}" : "{\"success\": false}");
    }
}
