/*
 * Builds a whole HTML page for one screen and binds posted values back into its parts. Callers
 * attach optional parts (panels, lookup, form, cells panel, toolbar) and the status, call OnInit
 * on a post to load request values into them, then call Render. Render writes the head, the script
 * and the hidden state fields, then the parts in a fixed order. Page events are plain form posts:
 * the ZZEvent script fills the hidden event fields and submits, and the form posts back to
 * UID_CODE.ashx. Captions for the title, tabs, buttons and errors all come from one ZZCaptions
 * load per render.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
    public class Window
    {
        /// <summary>
        /// ZZEvent(a,s,o,u) writes args, status and options into the hidden fields emitted in
        /// Render and submits, optionally to another URL u. RefreshData posts a DEFAULT event with
        /// the current view status only when field n differs from its initial value (its checked
        /// state, for checkboxes).
        /// </summary>
        private const string SCRIPT =
            "function ZZEvent(a,s,o,u){var f=document.forms[0];f.elements['ZZEventArgs'].value=a;f.elements['ZZEventStatus'].value=s;"
            + "f.elements['ZZEventOpts'].value=o;if(u)f.action=u;f.submit();}"
            + "function RefreshData(g,m,n){var f=document.forms[0],e=f.elements[n];"
            + "if(e&&(e.type=='checkbox'?e.checked!=e.defaultChecked:e.value!=e.defaultValue))ZZEvent('DEFAULT',f.elements['ZZVIEW_STATUS_CODE'].value,'');}";
        private const string STYLE =
            "body{font-family:sans-serif}.ZZTabs button.active{font-weight:bold}.ZZExceptions{color:#b00}"
            + ".ZZGrid tr[onclick]{cursor:pointer}.ZZGrid tr.ZZPointer{background:#ffd}td.ZZCaption{text-align:right}";

        private StreamContext _Trans;
        private string _ZZLiveBlock = "";
        private string _LOGON_LANG = "";
        private string _DbName = "";
        private string _Template = "";
        private string _UID_CODE = "";
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private XStatus _WindowsStatus;
        private WebPanels _Panels;
        private WebLookup _LookUp;
        private XForm _WebForm;
        private WebCellsPanel _WxfPanel;
        private WebBTNS _ToolBar;

        /// <summary>
        /// Errors to list above the form. Each shows its Name and Logistic through captions, plus
        /// Refx as raw text.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

        public StreamContext Trans
        {
            set { this._Trans = value; }
            get { return _Trans; }
        }
        public string ZZLiveBlock
        {
            set { this._ZZLiveBlock = value; }
            get { return _ZZLiveBlock; }
        }
        public string LOGON_LANG
        {
            set { this._LOGON_LANG = value; }
            get { return _LOGON_LANG; }
        }
        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }
        public string Template
        {
            set { this._Template = value; }
            get { return _Template; }
        }
        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public string VIEW_STATUS_CODE
        {
            set { this._VIEW_STATUS_CODE = value; }
            get { return _VIEW_STATUS_CODE; }
        }
        public string VIEW_STAGEU_CODE
        {
            set { this._VIEW_STAGEU_CODE = value; }
            get { return _VIEW_STAGEU_CODE; }
        }
        public XStatus WindowsStatus
        {
            set { this._WindowsStatus = value; }
            get { return _WindowsStatus; }
        }

        public void AddPanels(WebPanels objWebPanels)
        {
            _Panels = objWebPanels;
        }

        public void AddLookUp(WebLookup objWebLookup)
        {
            _LookUp = objWebLookup;
        }

        public void AddWebForm(XForm objXForm)
        {
            _WebForm = objXForm;
        }

        public void AddWxfPanel(WebCellsPanel objWebCellsPanel)
        {
            _WxfPanel = objWebCellsPanel;
        }

        public void AddToolBar(WebBTNS objWebBTNS)
        {
            _ToolBar = objWebBTNS;
        }

        /// <summary>
        /// Each part is loaded only if attached. The lookup reads the search field and, if it has
        /// an option list, that list's own field name from the request.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            if (_WebForm != null)
            {
                _WebForm.Load();
            }
            if (_LookUp != null)
            {
                _LookUp.Text = ZZGeneral.XRequest(WebLookup.FIELD_NAME);
                if (_LookUp.XWebOption != null)
                {
                    _LookUp.XWebOption.Text = ZZGeneral.XRequest(_LookUp.XWebOption.Name);
                }
            }
            if (_Panels != null)
            {
                _Panels.Load(objHttpContext.Request);
            }
        }

        public void Render(HtmlTextWriter w)
        {
            // Captions are reloaded from the database on every render, and every label below is
            // looked up against UID_CODE with the ZZ fallback.
            ZZCaptions objCaptions = new ZZCaptions();
            objCaptions.DbName = DbName;
            objCaptions.LoadCaption();
            // The title uses label lbl_ plus the screen code, e.g. lbl_P1 for UID_CODE P1, or that
            // label text itself when no caption exists.
            string title = XHtml.E(objCaptions.Caption(UID_CODE, "lbl_" + UID_CODE));

            w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>" + title + "</title><style>" + STYLE
                + "</style><script>" + SCRIPT + "</script></head><body><form method=\"post\" action=\"" + XHtml.E(UID_CODE + ".ashx")
                + "\"><h1>" + title + "</h1>");
            XHtml.Hidden(w, "ZZLiveBlock", ZZLiveBlock);
            XHtml.Hidden(w, "LOGON_LANG", LOGON_LANG);
            // WindowsStatus must be set before Render. Its values fall back to the posted request
            // fields of the same name, so view status and stage carry over between posts.
            XHtml.Hidden(w, "ZZVIEW_STATUS_CODE", WindowsStatus["ZZVIEW_STATUS_CODE"]);
            XHtml.Hidden(w, "ZZVIEW_STAGEU_CODE", WindowsStatus["ZZVIEW_STAGEU_CODE"]);
            XHtml.Hidden(w, "IsPostBack", "1");
            // ZZEvent writes into these fields, so they must exist in the form even though they
            // start empty.
            foreach (string name in new string[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" })
            {
                XHtml.Hidden(w, name, "");
            }

            if (_Panels != null)
            {
                // Panel values are written as hidden fields first, so every tab switch posts them
                // along.
                _Panels.Render(w);
                w.Write("<div class=\"ZZTabs\">");
                foreach (string[] tab in _Panels.Tabs)
                {
                    // A tab posts RETRIEVE:ACTIVETAB to that tab's own page, e.g. tab P2 submits
                    // to P2.ashx. The tab whose code equals UID_CODE is drawn as active.
                    string onclick = "ZZEvent('RETRIEVE:ACTIVETAB','VIEW',''," + XHtml.Js(tab[0] + ".ashx") + ")";
                    w.Write("<button type=\"button\"" + (tab[0] == UID_CODE ? " class=\"active\"" : "") + " onclick=\"" + XHtml.E(onclick)
                        + "\">" + XHtml.E(objCaptions.Caption(UID_CODE, tab[1])) + "</button>");
                }
                w.Write("</div>");
            }

            if (_ToolBar != null)
            {
                w.Write("<div class=\"ZZToolBar\">");
                // Each button entry is {caption label, event args, event status}.
                foreach (string[] button in _ToolBar.Buttons)
                {
                    XHtml.Button(w, objCaptions.Caption(UID_CODE, button[0]), XHtml.Event(button[1], button[2], ""));
                }
                w.Write("</div>");
            }

            if (_LookUp != null)
            {
                _LookUp.Render(w, objCaptions.Caption(UID_CODE, "lbl_BTN_LOOKUP"));
            }

            if (Exceptions != null && Exceptions.Count > 0)
            {
                w.Write("<ul class=\"ZZExceptions\">");
                foreach (LogisticException ex in Exceptions)
                {
                    w.Write("<li>" + XHtml.E(objCaptions.Caption(UID_CODE, "lbl_" + ex.Name)) + ": "
                        + XHtml.E(objCaptions.Caption(UID_CODE, ex.Logistic)) + " " + XHtml.E(ex.Refx) + "</li>");
                }
                w.Write("</ul>");
            }

            if (_WebForm != null)
            {
                // The form gets the window's VIEW_STATUS_CODE and uses it, together with each
                // field's own status, to decide how each field renders.
                _WebForm.Render(w, VIEW_STATUS_CODE);
            }

            // The cells panel is written only when it reports IsRender.
            if (_WxfPanel != null && _WxfPanel.IsRender)
            {
                _WxfPanel.Render(w, objCaptions);
            }
            w.Write("</form></body></html>");
        }
    }
}
