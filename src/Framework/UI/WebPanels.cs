/*
 * Carries per-panel string values across posts as hidden fields named ZZPanels:panel:key. Load
 * reads them back from the query string and form, the indexer reads and writes them (a missing key
 * reads as ""), and Render writes them all out again. setValue and getVContexts store a whole
 * VContexts under one key as Base64 pairs joined by '|', which Spliter decodes again.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    public class WebPanels
    {
        private const string PREFIX = "ZZPanels:";
        private Dictionary<string, string> _Values = new Dictionary<string, string>();

        /// <summary>
        /// Each tab is {page UID code, caption label}; Window renders one button per entry.
        /// </summary>
        public List<string[]> Tabs = new List<string[]>();

        public string this[string panel, string key]
        {
            set { _Values[panel + ":" + key] = value ?? ""; }
            get
            {
                string value;
                return _Values.TryGetValue(panel + ":" + key, out value) ? value : "";
            }
        }

        public void AddTab(string tabUidCode, string labelId)
        {
            Tabs.Add(new string[] { tabUidCode, labelId });
        }

        public void setValue(string panel, string key, VContexts value)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in value)
            {
                // Encoding each key=value pair lets keys and values contain '|' without breaking
                // the join; on reading, the key ends at the first '='.
                pairs.Add(ZZGeneral.Base64Encoder(pair.Key + "=" + pair.Value));
            }
            this[panel, key] = string.Join("|", pairs);
        }

        public VContexts getVContexts(string panel, string key)
        {
            Spliter objSpliter = new Spliter(this[panel, key]);
            objSpliter.DecodeBase64 = true;
            objSpliter.Split();
            return objSpliter.Values;
        }

        public void Load(HttpRequest request)
        {
            foreach (NameValueCollection fields in new NameValueCollection[] { request.QueryString, request.Form })
            {
                foreach (string name in fields.AllKeys)
                {
                    // The name needs a non-empty panel part followed by ':' after the prefix.
                    // ZZPanels:P1:X is stored as P1:X, while ZZPanels::X is skipped.
                    if (name != null && name.StartsWith(PREFIX) && name.IndexOf(':', PREFIX.Length) > PREFIX.Length)
                    {
                        // The value comes from ZZGeneral.XRequest, which prefers the query string
                        // over the form for the same name.
                        _Values[name.Substring(PREFIX.Length)] = ZZGeneral.XRequest(name);
                    }
                }
            }
        }

        public void Render(HtmlTextWriter w)
        {
            foreach (KeyValuePair<string, string> pair in _Values)
            {
                XHtml.Hidden(w, PREFIX + pair.Key, pair.Value);
            }
        }
    }
}
