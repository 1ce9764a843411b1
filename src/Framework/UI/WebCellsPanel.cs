/*
 * A paged data grid. Process loads the stored query for USQL_CODE through ZZSQLStatement, applies
 * the queued where clauses, and reads one page of rows into a Wxf with a key string for each row.
 * Render writes those rows as an HTML table with previous and next buttons. The page number
 * travels in a hidden field named after the panel: OnInit reads it into VIEW_STATUS, and Process
 * and Render read it back through Page. Call OnInit first, then the Add...WhereClause methods,
 * then Process, then Render.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    public class WebCellsPanel
    {
        private string _ZZMUKI_EDITION = "";
        private string _Name = "";
        private string _UID_CODE = "";
        private string _USQL_CODE = "";
        private string _STATUS_CODE = "";
        private string _DbName = "";
        private string _VIEW_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private string _ZZEventArgs = "";
        private string _Pointer_Value = "";
        private bool _IsRender = false;
        private bool _WxfLook_Up = false;
        /// <summary>
        /// Rows per page; Process sets Top one row past the page end to learn whether a next page
        /// exists.
        /// </summary>
        private int _PageSize = 15;
        private StreamContext _Trans;
        private VContexts _VIEW_STATUS = new VContexts();
        /// <summary>
        /// Clauses are only queued here, as [table, column, value] and [name, columns, value], and
        /// are handed to ZZQLite inside Process, so they must be added before it runs.
        /// </summary>
        private List<string[]> _SimpleWhere = new List<string[]>();
        private List<string[]> _XWhere = new List<string[]>();
        private Wxf _Wxf;
        private bool _HasNext = false;

        public string ZZMUKI_EDITION
        {
            set { this._ZZMUKI_EDITION = value; }
            get { return _ZZMUKI_EDITION; }
        }
        public string Name
        {
            set { this._Name = value; }
            get { return _Name; }
        }
        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public string USQL_CODE
        {
            set { this._USQL_CODE = value; }
            get { return _USQL_CODE; }
        }
        public string STATUS_CODE
        {
            set { this._STATUS_CODE = value; }
            get { return _STATUS_CODE; }
        }
        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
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
        public string ZZEventArgs
        {
            set { this._ZZEventArgs = value; }
            get { return _ZZEventArgs; }
        }
        public string Pointer_Value
        {
            set { this._Pointer_Value = value; }
            get { return _Pointer_Value; }
        }
        public bool IsRender
        {
            set { this._IsRender = value; }
            get { return _IsRender; }
        }
        public bool WxfLook_Up
        {
            set { this._WxfLook_Up = value; }
            get { return _WxfLook_Up; }
        }
        public int PageSize
        {
            set { this._PageSize = value; }
            get { return _PageSize; }
        }
        public StreamContext Trans
        {
            set { this._Trans = value; }
            get { return _Trans; }
        }
        public VContexts VIEW_STATUS
        {
            set { this._VIEW_STATUS = value; }
            get { return _VIEW_STATUS; }
        }

        private string PageField
        {
            get { return Name + "_PAGE"; }
        }

        private int Page
        {
            // Never below 1, whatever VIEW_STATUS holds.
            get { return System.Math.Max(1, VIEW_STATUS.getInteger("PAGE")); }
        }

        public void OnInit(HttpContext objHttpContext)
        {
            int page;
            // A missing or non-numeric value leaves page at 0, which Max raises to 1.
            int.TryParse(ZZGeneral.XRequest(PageField), out page);
            VIEW_STATUS.setValue("PAGE", System.Math.Max(1, page).ToString());
        }

        public void AddSimpleWhereClause(string table, string column, string value)
        {
            _SimpleWhere.Add(new string[] { table, column, value });
        }

        public void AddXWhereClause(string name, string columns, string value)
        {
            _XWhere.Add(new string[] { name, columns, value });
        }

        public void Process()
        {
            // A new lookup always starts from the first page, whatever page was posted.
            if (ZZEventArgs == "RETRIEVE:LOOKUP")
            {
                VIEW_STATUS.setValue("PAGE", "1");
            }
            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = Trans;
            objZZSQLStatement.UID_CODE = UID_CODE;
            // No LIMIT is added here; paging is done below with Top and by skipping rows.
            objZZSQLStatement.Restrict = 0;
            objZZSQLStatement.Process(USQL_CODE);
            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;
            foreach (string[] clause in _SimpleWhere)
            {
                objZZQLite.AddSimpleWhereClause(clause[0], clause[1], clause[2]);
            }
            foreach (string[] clause in _XWhere)
            {
                objZZQLite.AddXWhereClause(clause[0], clause[1], clause[2]);
            }
            objZZQLite.Make();

            // For page 3 with PageSize 15, skip is 30 and Top is 46: rows 0 to 29 are passed over,
            // rows 30 to 44 are kept, and a row at index 45 only sets _HasNext.
            int skip = (Page - 1) * PageSize;
            QueryRows objQueryRows = new QueryRows(Trans);
            objQueryRows.CommandText = objZZQLite.SQLStatement;
            objQueryRows.Top = skip + PageSize + 1;
            objQueryRows.Open();

            _Wxf = new Wxf();
            _Wxf.XDeclareStart();
            // Key flags are worked out once per column before the row loop, and ZZCOLUMN caches
            // key columns per table, so a repeated table costs one lookup.
            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;
            List<bool> keys = new List<bool>();
            foreach (AttributeMapping oAttributeMapping in objZZQLite.AttributeMappings)
            {
                _Wxf.XDeclare(oAttributeMapping);
                objZZCOLUMN.getDefault(oAttributeMapping.TableName, oAttributeMapping.ColumnName);
                keys.Add(objZZCOLUMN.PK_COLUMN_BIT);
            }
            _Wxf.XDeclareFinal();

            _HasNext = false;
            for (int row = 0; !objQueryRows.EOF; row++)
            {
                if (row >= skip + PageSize)
                {
                    _HasNext = true;
                    break;
                }
                if (row >= skip)
                {
                    string PK_DATA = "";
                    _Wxf.AddNew();
                    int iColumn = 0;
                    foreach (AttributeMapping oAttributeMapping in objZZQLite.AttributeMappings)
                    {
                        // Values are read by position, which lines up with the mappings because
                        // both come from the same SELECT list.
                        object queryValue = objQueryRows[iColumn];
                        _Wxf[oAttributeMapping.Name] = queryValue;
                        if (keys[iColumn])
                        {
                            // PK_DATA joins the encoded 'COLUMN=value' of each key column with
                            // '|': key columns ID=7 and LINE=2 give Base64Encoder("ID=7") + "|" +
                            // Base64Encoder("LINE=2"). Render compares this string with
                            // Pointer_Value and puts it in the row's click script.
                            PK_DATA += (PK_DATA != "" ? "|" : "") + ZZGeneral.Base64Encoder(oAttributeMapping.ColumnName + "=" + queryValue);
                        }
                        iColumn++;
                    }
                    _Wxf.PK_DATA = PK_DATA;
                    _Wxf.Update();
                }
                objQueryRows.MoveNext();
            }
            objQueryRows.Close();
        }

        private string PageEvent(int page)
        {
            // Writes the target page into the hidden page field of the first form, then appends
            // the script from XHtml.Event with empty arguments.
            return "document.forms[0].elements[" + XHtml.Js(PageField) + "].value='" + page + "';" + XHtml.Event("", "", "");
        }

        public void Render(HtmlTextWriter w, ZZCaptions objCaptions)
        {
            w.Write("<div class=\"ZZGrid\">");
            // Written even when no grid was built, so the current page survives the next post.
            XHtml.Hidden(w, PageField, Page.ToString());
            if (_Wxf != null)
            {
                w.Write("<table><tr>");
                foreach (AttributeMapping column in _Wxf.Columns)
                {
                    // Headers come from captions keyed 'lbl_' plus the column name, under
                    // UID_CODE.
                    w.Write("<th>" + XHtml.E(objCaptions.Caption(UID_CODE, "lbl_" + column.ColumnName)) + "</th>");
                }
                w.Write("</tr>");
                foreach (VContexts row in _Wxf.Rows)
                {
                    string pk = row.getValue("PK_DATA");
                    // The row's click script comes from XHtml.Event with RETRIEVE:PICKUP, VIEW and
                    // the row's PK_DATA; the row whose key equals Pointer_Value gets the ZZPointer
                    // class.
                    w.Write("<tr onclick=\"" + XHtml.E(XHtml.Event("RETRIEVE:PICKUP", "VIEW", pk)) + "\"" + (pk == Pointer_Value ? " class=\"ZZPointer\"" : "") + ">");
                    foreach (AttributeMapping column in _Wxf.Columns)
                    {
                        w.Write("<td>" + XHtml.E(row.getValue(column.Name)) + "</td>");
                    }
                    w.Write("</tr>");
                }
                w.Write("</table>");
                // The previous button appears only after page 1, and the next button only when
                // Process saw an extra row.
                if (Page > 1)
                {
                    XHtml.Button(w, "<", PageEvent(Page - 1));
                }
                w.Write("<span class=\"ZZPage\">" + Page + "</span>");
                if (_HasNext)
                {
                    XHtml.Button(w, ">", PageEvent(Page + 1));
                }
            }
            w.Write("</div>");
        }
    }
}
