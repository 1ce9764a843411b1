/*
 * Shared request and configuration helpers. XRequest reads a named value from the current request,
 * preferring the query string over the form, and returns "" when the value is missing or there is
 * no current HttpContext. DbName reads the DbName app setting, or "" if it is absent.
 */
using System;
using System.Configuration;
using System.Text;
using System.Web;

namespace Ixlelin.Framework
{
    public static class ZZGeneral
    {
        /// <summary>
        /// Encodes the text as UTF-8 before Base64, matching the UTF-8 decoding in Spliter.
        /// </summary>
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string XRequest(string name)
        {
            HttpContext objHttpContext = HttpContext.Current;
            if (objHttpContext == null)
            {
                return "";
            }
            return objHttpContext.Request.QueryString[name] ?? objHttpContext.Request.Form[name] ?? "";
        }

        public static string DbName()
        {
            return ConfigurationManager.AppSettings["DbName"] ?? "";
        }
    }
}
