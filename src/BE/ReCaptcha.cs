/*
 * Holds the verification reply's success flag and any error codes.
 */
using System.Collections.Generic;

namespace WebUI.BE
{
    public class ReCaptcha
    {
        public bool Success { get; set; }
        public List<string> ErrorCodes { get; set; }
    }
}
