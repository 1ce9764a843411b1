/*
 * Renders a quick-search box: an optional drop-down (WebOption), then a text field and a button
 * that posts the RETRIEVE:LOOKUP event. WebOption keeps its choices as value/caption pairs and
 * marks as selected the one whose value equals Text. WebLookup wraps everything in one div.
 * Window.OnInit fills both Text values from the request before Window.Render calls
 * WebLookup.Render, so the posted search text and choice are shown again.
 */
using System.Collections.Generic;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
    public class WebOption
    {
        private string _Name = "";
        private string _Text = "";
        private string _STATUS_CODE = "";
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        /// <summary>
        /// Each entry is {value, caption}: index 0 is the value that posts, index 1 is the text
        /// shown.
        /// </summary>
        private List<string[]> _Options = new List<string[]>();

        public string Name
        {
            set { this._Name = value; }
            get { return _Name; }
        }
        public string Text
        {
            set { this._Text = value ?? ""; }
            // With no explicit text, this falls back to the first option's value, so the select
            // always has a selection. For example, options ("A","Alpha"),("B","Beta") with Text ""
            // give "A".
            get { return _Text != "" || _Options.Count == 0 ? _Text : _Options[0][0]; }
        }
        public string STATUS_CODE
        {
            set { this._STATUS_CODE = value; }
            get { return _STATUS_CODE; }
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

        public void Add(string value, string caption)
        {
            _Options.Add(new string[] { value, caption });
        }

        public void Render(HtmlTextWriter w)
        {
            // A HIDDEN status writes only a hidden input carrying Text, so the value still posts
            // but no choices are shown.
            if (STATUS_CODE == "HIDDEN")
            {
                XHtml.Hidden(w, Name, Text);
                return;
            }
            w.Write("<select name=\"" + XHtml.E(Name) + "\">");
            foreach (string[] option in _Options)
            {
                // The comparison uses the Text getter, so with no posted value the first option is
                // marked selected.
                w.Write("<option value=\"" + XHtml.E(option[0]) + "\"" + (option[0] == Text ? " selected=\"selected\"" : "") + ">" + XHtml.E(option[1]) + "</option>");
            }
            w.Write("</select>");
        }
    }

    public class WebLookup
    {
        /// <summary>
        /// Request field name for the search text; Window.OnInit reads the posted value back under
        /// this same name.
        /// </summary>
        public const string FIELD_NAME = "Txt_Quick_Search";

        private string _Text = "";
        private string _UGET_CODE = "";
        private string _DbName = "";
        private StreamContext _Trans;
        private WebOption _XWebOption;

        public string Text
        {
            set { this._Text = value ?? ""; }
            get { return _Text; }
        }
        public string UGET_CODE
        {
            set { this._UGET_CODE = value; }
            get { return _UGET_CODE; }
        }
        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }
        public StreamContext Trans
        {
            set { this._Trans = value; }
            get { return _Trans; }
        }
        public WebOption XWebOption
        {
            set { this._XWebOption = value; }
            get { return _XWebOption; }
        }

        public void Render(HtmlTextWriter w, string caption)
        {
            w.Write("<div class=\"ZZLookup\">");
            if (XWebOption != null)
            {
                XWebOption.Render(w);
            }
            w.Write("<input type=\"text\" name=\"" + FIELD_NAME + "\" value=\"" + XHtml.E(Text) + "\" />");
            // The button's onclick submits the page through the ZZEvent script function with args
            // RETRIEVE:LOOKUP and status VIEW.
            XHtml.Button(w, caption, XHtml.Event("RETRIEVE:LOOKUP", "VIEW", ""));
            w.Write("</div>");
        }
    }
}
