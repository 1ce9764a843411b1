/*
 * Form field components. AComponent holds a field's name, text and layout settings, loads its text
 * from the request by name and renders an HTML text input; subclasses replace that rendering with
 * hidden, caption and checkbox forms. Allows decides from a comma list of view statuses whether a
 * field applies to the current one. The markup passes names and values through XHtml.E before
 * writing them.
 */
using System.Web.UI;

namespace Ixlelin.Framework.UI
{
    public abstract class AComponent
    {
        private string _Name = "";
        private string _Caption = "";
        private string _Text = "";
        private string _OnBlurEvents = "";
        private string _STATUS_CODE = "";
        private int _Length = 0;
        private int _Height = 0;
        private int _Decimal_Point = 0;
        /// <summary>
        /// Spans default to 1, so an unset component spans a single column and row.
        /// </summary>
        private int _COLSPAN = 1;
        private int _ROWSPAN = 1;
        private int _Index = 0;
        private bool _Compulsory = false;
        private bool _NEW_LINE = false;
        private bool _NEW_CELL = false;
        private bool _LINE_REVEAL = false;

        public string Name
        {
            set { this._Name = value; }
            get { return _Name; }
        }
        public string Caption
        {
            set { this._Caption = value; }
            get { return _Caption; }
        }
        public string Text
        {
            // A null assignment is stored as an empty string, so the renderers never see a null
            // Text.
            set { this._Text = value ?? ""; }
            get { return _Text; }
        }
        public string OnBlurEvents
        {
            set { this._OnBlurEvents = value; }
            get { return _OnBlurEvents; }
        }
        public string STATUS_CODE
        {
            set { this._STATUS_CODE = value; }
            get { return _STATUS_CODE; }
        }
        public int Length
        {
            set { this._Length = value; }
            get { return _Length; }
        }
        public int Height
        {
            set { this._Height = value; }
            get { return _Height; }
        }
        public int Decimal_Point
        {
            set { this._Decimal_Point = value; }
            get { return _Decimal_Point; }
        }
        public int COLSPAN
        {
            set { this._COLSPAN = value; }
            get { return _COLSPAN; }
        }
        public int ROWSPAN
        {
            set { this._ROWSPAN = value; }
            get { return _ROWSPAN; }
        }
        public int Index
        {
            set { this._Index = value; }
            get { return _Index; }
        }
        public bool Compulsory
        {
            set { this._Compulsory = value; }
            get { return _Compulsory; }
        }
        public bool NEW_LINE
        {
            set { this._NEW_LINE = value; }
            get { return _NEW_LINE; }
        }
        public bool NEW_CELL
        {
            set { this._NEW_CELL = value; }
            get { return _NEW_CELL; }
        }
        public bool LINE_REVEAL
        {
            set { this._LINE_REVEAL = value; }
            get { return _LINE_REVEAL; }
        }

        /// <summary>
        /// An empty status allows only ADDNEW and UPDATE. Otherwise each comma-separated item is
        /// trimmed and compared exactly, so 'VIEW, UPDATE' allows 'UPDATE' but not 'update'.
        /// </summary>
        public static bool Allows(string status, string viewStatus)
        {
            if (status == "")
            {
                return viewStatus == "ADDNEW" || viewStatus == "UPDATE";
            }
            foreach (string item in status.Split(','))
            {
                if (item.Trim() == viewStatus)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Load()
        {
            Text = ZZGeneral.XRequest(Name);
        }

        public virtual void Render(HtmlTextWriter w, bool editable)
        {
            w.Write("<input type=\"text\" name=\"" + XHtml.E(Name) + "\" id=\"" + XHtml.E(Name) + "\" value=\"" + XHtml.E(Text) + "\"");
            // maxlength is written only for a positive Length, so 0 leaves the input unlimited.
            if (Length > 0)
            {
                w.Write(" maxlength=\"" + Length + "\"");
            }
            // A read-only box never gets the onblur handler; an editable one gets it only when
            // OnBlurEvents is set.
            if (!editable)
            {
                w.Write(" readonly=\"readonly\"");
            }
            else if (OnBlurEvents != "")
            {
                w.Write(" onblur=\"" + XHtml.E(OnBlurEvents) + "\"");
            }
            w.Write(" />");
        }
    }

    /// <summary>
    /// A text box that can carry a WebBrowser settings object and its own UGET_CODE, and that
    /// renders with the base text input.
    /// </summary>
    public class WebTextBox : AComponent
    {
        private WebBrowser _Browser;
        private string _UGET_CODE = "";

        public WebBrowser Browser
        {
            set { this._Browser = value; }
            get { return _Browser; }
        }
        public string UGET_CODE
        {
            set { this._UGET_CODE = value; }
            get { return _UGET_CODE; }
        }
    }

    public class WebDateBox : AComponent
    {
    }

    public class WebFloatBox : AComponent
    {
    }

    /// <summary>
    /// Renders only a hidden field, so its Text is posted back whether or not the form is editable.
    /// </summary>
    public class WebHideBox : AComponent
    {
        public override void Render(HtmlTextWriter w, bool editable)
        {
            XHtml.Hidden(w, Name, Text);
        }
    }

    public class WebCaption : AComponent
    {
        /// <summary>
        /// Left empty so that a caption's Text is not replaced by a request value; a span never
        /// posts one.
        /// </summary>
        public override void Load()
        {
        }

        public override void Render(HtmlTextWriter w, bool editable)
        {
            w.Write("<span id=\"" + XHtml.E(Name) + "\">" + XHtml.E(Text) + "</span>");
        }
    }

    public class WebCheckBox : AComponent
    {
        public override void Render(HtmlTextWriter w, bool editable)
        {
            bool ticked = new XConvert().ToBoolean(Text);
            string check = ticked ? " checked=\"checked\"" : "";
            if (editable)
            {
                // 'True' is the value a ticked box posts; an unticked box posts nothing under
                // Name.
                w.Write("<input type=\"checkbox\" name=\"" + XHtml.E(Name) + "\" id=\"" + XHtml.E(Name) + "\" value=\"True\"" + check);
                if (OnBlurEvents != "")
                {
                    w.Write(" onblur=\"" + XHtml.E(OnBlurEvents) + "\"");
                }
                w.Write(" />");
                return;
            }
            // A disabled input is not submitted and has no name here, so a ticked read-only box
            // adds a hidden 'True' under Name to keep its value on post-back.
            w.Write("<input type=\"checkbox\" id=\"" + XHtml.E(Name) + "\" disabled=\"disabled\"" + check + " />");
            if (ticked)
            {
                XHtml.Hidden(w, Name, "True");
            }
        }
    }

    /// <summary>
    /// Holds three strings that a WebTextBox can reference through its Browser property.
    /// </summary>
    public class WebBrowser
    {
        private string _UGET_CODE = "";
        private string _Data_Viewer = "";
        private string _ACTIVE_FIELD = "";

        public string UGET_CODE
        {
            set { this._UGET_CODE = value; }
            get { return _UGET_CODE; }
        }
        public string Data_Viewer
        {
            set { this._Data_Viewer = value; }
            get { return _Data_Viewer; }
        }
        public string ACTIVE_FIELD
        {
            set { this._ACTIVE_FIELD = value; }
            get { return _ACTIVE_FIELD; }
        }
    }
}
