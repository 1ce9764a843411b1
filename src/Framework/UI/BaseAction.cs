/*
 * Base HTTP handler for a screen. ProcessRequest runs OnInit, then Process, then Render onto the
 * response writer, and Process turns the ZZEventArgs string into a call to one of the abstract
 * handlers. Subclasses must set ZZEventArgs and ZZVIEW_STATUS_CODE in OnInit, because Process
 * reads them next.
 */
using System.Web;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
    public abstract class BaseAction : IHttpHandler
    {
        private StreamContext _Trans;
        private string _DbName = "";
        private string _ZZEventArgs = "";
        private string _ZZVIEW_STATUS_CODE = "";

        /// <summary>
        /// Returning false tells ASP.NET not to reuse one instance across requests, so the state in
        /// these fields belongs to a single request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public StreamContext Trans
        {
            set { this._Trans = value; }
            get { return _Trans; }
        }

        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }

        public string ZZEventArgs
        {
            set { this._ZZEventArgs = value; }
            get { return _ZZEventArgs; }
        }

        public string ZZVIEW_STATUS_CODE
        {
            set { this._ZZVIEW_STATUS_CODE = value; }
            get { return _ZZVIEW_STATUS_CODE; }
        }

        public void ProcessRequest(HttpContext objHttpContext)
        {
            OnInit(objHttpContext);
            Process();
            HtmlTextWriter objTextWriter = new HtmlTextWriter(objHttpContext.Response.Output);
            Render(objTextWriter);
            objTextWriter.Flush();
        }

        public virtual void Process()
        {
            // The string has the form 'ACTION:code[:code2]'. 'RETRIEVE:LOOKUP' calls
            // OnRetrieve("LOOKUP"), 'USERDEF:A:B' calls OnUserDef("A", "B"), and missing parts
            // become empty strings. An empty or unknown action matches no case and calls nothing.
            string[] args = ZZEventArgs.Split(':');
            string code = args.Length > 1 ? args[1] : "";
            switch (args[0])
            {
                case "RETRIEVE":
                    OnRetrieve(code);
                    break;
                case "DEFAULT":
                    OnDefault();
                    break;
                case "SAVE":
                    // SAVE is routed by view status: only ADDNEW and UPDATE lead to a handler, and
                    // any other status saves nothing.
                    if (ZZVIEW_STATUS_CODE == "ADDNEW")
                    {
                        OnAddNew();
                    }
                    else if (ZZVIEW_STATUS_CODE == "UPDATE")
                    {
                        OnUpdate();
                    }
                    break;
                case "DELETE":
                    OnDelete();
                    break;
                case "USERDEF":
                    OnUserDef(code, args.Length > 2 ? args[2] : "");
                    break;
            }
        }

        public abstract void OnRetrieve(string cDefined_Code);
        public abstract void OnDefault();
        public abstract void OnUpdate();
        public abstract void OnAddNew();
        public abstract void OnDelete();
        public abstract void OnUserDef(string cAction_Code, string cDefined_Code);
        public abstract void OnInit(HttpContext objHttpContext);
        public abstract void Render(HtmlTextWriter objTextWriter);
    }
}
