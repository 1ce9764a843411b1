/*
 * Lays out a screen's input components in a table and decides each one's status. Components render
 * in Index order, followed by the authorisation components in the order they were added.
 * Dependency rules can override a component's status based on another component's current Text.
 * Hidden components are left out of the table but still written as hidden inputs after it, so
 * their values post back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    public class XForm
    {
        private string _UID_CODE = "";
        private string _DbName = "";
        private List<AComponent> _Objects = new List<AComponent>();
        private List<AComponent> _AuthObjects = new List<AComponent>();
        /// <summary>
        /// Each rule is read through the keys FIELD_NAME, DEPEND_FIELD, DEPEND_VALUE and
        /// STATUS_CODE.
        /// </summary>
        private List<VContexts> _Depends = new List<VContexts>();

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }

        public void AddObject(AComponent objComponent)
        {
            _Objects.Add(objComponent);
        }

        public void AuthObject(AComponent objComponent)
        {
            _AuthObjects.Add(objComponent);
        }

        public void AddXDepend(List<VContexts> depends)
        {
            _Depends.AddRange(depends);
        }

        private List<AComponent> Components()
        {
            // OrderBy is stable, so components sharing an Index keep their insertion order.
            List<AComponent> all = _Objects.OrderBy(o => o.Index).ToList();
            all.AddRange(_AuthObjects);
            return all;
        }

        public void Load()
        {
            foreach (AComponent o in Components())
            {
                o.Load();
            }
        }

        private string Status(AComponent o, List<AComponent> all)
        {
            string status = o.STATUS_CODE;
            // Every matching rule is checked and the last one whose condition holds wins. Example:
            // a rule with FIELD_NAME=B, DEPEND_FIELD=A, DEPEND_VALUE=Y and STATUS_CODE=HIDDEN
            // makes B hidden while A.Text is Y; otherwise B keeps its own status.
            foreach (VContexts rule in _Depends)
            {
                if (rule.getValue("FIELD_NAME") != o.Name)
                {
                    continue;
                }
                // A rule whose DEPEND_FIELD names no component on the form never applies.
                AComponent depend = all.Find(c => c.Name == rule.getValue("DEPEND_FIELD"));
                if (depend != null && depend.Text == rule.getValue("DEPEND_VALUE"))
                {
                    status = rule.getValue("STATUS_CODE");
                }
            }
            return status;
        }

        public void Render(HtmlTextWriter w, string viewStatus)
        {
            List<AComponent> all = Components();
            List<AComponent> hidden = new List<AComponent>();
            bool row = false;
            w.Write("<table class=\"ZZForm\">");
            foreach (AComponent o in all)
            {
                string status = Status(o, all);
                if (status == "HIDDEN" || o is WebHideBox)
                {
                    hidden.Add(o);
                    continue;
                }
                // The first visible component opens a row, and NEW_LINE closes the current row and
                // opens the next. With no visible components the table stays empty.
                if (!row || o.NEW_LINE)
                {
                    w.Write(row ? "</tr><tr>" : "<tr>");
                    row = true;
                }
                string caption = XHtml.E(o.Caption) + (o.Compulsory ? "*" : "");
                // Caption components get bare text; all others get a label tied to their name.
                if (!(o is WebCaption))
                {
                    caption = "<label for=\"" + XHtml.E(o.Name) + "\">" + caption + "</label>";
                }
                w.Write("<td class=\"ZZCaption\">" + caption + "</td><td");
                if (o.COLSPAN > 1)
                {
                    w.Write(" colspan=\"" + o.COLSPAN + "\"");
                }
                if (o.ROWSPAN > 1)
                {
                    w.Write(" rowspan=\"" + o.ROWSPAN + "\"");
                }
                w.Write(">");
                // The result of AComponent.Allows for this status and the window's view status is
                // passed to the component's Render.
                o.Render(w, AComponent.Allows(status, viewStatus));
                w.Write("</td>");
            }
            w.Write(row ? "</tr></table>" : "</table>");
            foreach (AComponent o in hidden)
            {
                XHtml.Hidden(w, o.Name, o.Text);
            }
        }
    }
}
