/*
 * Builds a new WebPanels on each Create call, adding one tab per ZZTAB row for UID_CODE in ORDINAL
 * order, with the row's TAB_UID_CODE and LABEL_ID passed to AddTab.
 */
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class dbTab : BLogic
    {
        private string _UID_CODE = "";
        private WebPanels _Panels;

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public WebPanels Panels
        {
            get { return _Panels; }
        }

        public void Create()
        {
            _Panels = new WebPanels();
            foreach (VContexts row in ZZRows.Read(Trans, "ZZTAB", "TAB_UID_CODE, LABEL_ID", "WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE))
            {
                _Panels.AddTab(row["TAB_UID_CODE"], row["LABEL_ID"]);
            }
        }
    }
}
