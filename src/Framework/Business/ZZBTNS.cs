/*
 * Builds a screen's button list by reading ZZBTNS rows and keeping those that fit the current data
 * status in a WebBTNS; dbToolbar is the same logic fixed to the TOOLBAR button class.
 */
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class ZZBTNS : BLogic
    {
        private string _BTNS_CODE = "";
        private string _UID_CODE = "";
        private string _BTN_CLASS_CODE = "";
        private string _DATA_STATUS_CODE = "";
        private string _VIEW_STAGEU_CODE = "";
        private WebBTNS _BTNS;

        public string BTNS_CODE
        {
            set { this._BTNS_CODE = value; }
            get { return _BTNS_CODE; }
        }
        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public string BTN_CLASS_CODE
        {
            set { this._BTN_CLASS_CODE = value; }
            get { return _BTN_CLASS_CODE; }
        }
        public string DATA_STATUS_CODE
        {
            set { this._DATA_STATUS_CODE = value; }
            get { return _DATA_STATUS_CODE; }
        }
        public string VIEW_STAGEU_CODE
        {
            set { this._VIEW_STAGEU_CODE = value; }
            get { return _VIEW_STAGEU_CODE; }
        }
        public WebBTNS BTNS
        {
            get { return _BTNS; }
        }

        /// <summary>
        /// Rebuilds BTNS from scratch, so set BTNS_CODE, BTN_CLASS_CODE, DATA_STATUS_CODE and Trans
        /// first. BTNS_CODE is a ';' list read in order: 'MAIN;;EXTRA' queries MAIN then EXTRA and
        /// skips the empty middle item, and each code's rows arrive by ORDINAL.
        /// </summary>
        public void Process()
        {
            _BTNS = null;
            foreach (string code in BTNS_CODE.Split(';'))
            {
                if (code == "")
                {
                    continue;
                }
                foreach (VContexts row in ZZRows.Read(Trans, "ZZBTNS", "LABEL_ID, EVENT_ARGS, EVENT_STATUS, DATA_STATUS_CODE",
                    "WHERE BTNS_CODE = @p0 AND BTN_CLASS_CODE = @p1 ORDER BY ORDINAL", code, BTN_CLASS_CODE))
                {
                    // A row with a blank DATA_STATUS_CODE shows in every status; a non-blank one
                    // shows only on an exact match.
                    if (row["DATA_STATUS_CODE"] != "" && row["DATA_STATUS_CODE"] != DATA_STATUS_CODE)
                    {
                        continue;
                    }
                    // Created on the first kept row, so BTNS stays null when no row qualifies.
                    if (_BTNS == null)
                    {
                        _BTNS = new WebBTNS();
                    }
                    _BTNS.Add(row["LABEL_ID"], row["EVENT_ARGS"], row["EVENT_STATUS"]);
                }
            }
        }
    }

    public class dbToolbar : ZZBTNS
    {
        public dbToolbar()
        {
            BTN_CLASS_CODE = "TOOLBAR";
        }

        public WebBTNS XWebBTNS
        {
            get { return BTNS; }
        }
    }
}
