/*
 * Small helpers that build HTML and inline script for the UI classes. E HTML-encodes (null becomes
 * empty), Js makes a single-quoted JavaScript string literal, and Event builds a ZZEvent call; for
 * example, Event("A","VIEW","") gives ZZEvent('A','VIEW','').
 */
using System.Web;
using System.Web.UI;

namespace Ixlelin.Framework.UI
{
    internal static class XHtml
    {
        public static string E(string text)
        {
            return HttpUtility.HtmlEncode(text ?? "");
        }

        public static string Js(string text)
        {
            return "'" + HttpUtility.JavaScriptStringEncode(text ?? "") + "'";
        }

        public static string Event(string args, string status, string opts)
        {
            return "ZZEvent(" + Js(args) + "," + Js(status) + "," + Js(opts) + ")";
        }

        public static void Hidden(HtmlTextWriter w, string name, string value)
        {
            w.Write("<input type=\"hidden\" name=\"" + E(name) + "\" value=\"" + E(value) + "\" />");
        }

        public static void Button(HtmlTextWriter w, string caption, string onclick)
        {
            // The onclick text is already JavaScript-encoded and is HTML-encoded again here
            // because it sits inside an attribute.
            w.Write("<button type=\"button\" onclick=\"" + E(onclick) + "\">" + E(caption) + "</button>");
        }
    }
}
