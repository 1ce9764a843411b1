/*
 * Holds status values for one request. Values set explicitly win; otherwise the getter falls back
 * to the request field of the same name. OnInit clears the set values, so each request starts from
 * the request alone.
 */
using System.Collections.Generic;
using System.Web;

namespace Ixlelin.Framework
{
    public class XStatus
    {
        private Dictionary<string, string> _Values = new Dictionary<string, string>();

        public void OnInit(HttpContext objHttpContext)
        {
            _Values.Clear();
        }

        public string this[string name]
        {
            set { _Values[name] = value; }
            get { return _Values.ContainsKey(name) ? _Values[name] : ZZGeneral.XRequest(name); }
        }
    }
}
