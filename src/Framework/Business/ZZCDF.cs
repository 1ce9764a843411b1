/*
 * Two loaders that fill public row lists for a UID_CODE: ZZCDF reads field definitions from ZZCDF
 * ordered by ORDINAL, and XDepend reads ZZDEPEND rows unordered. Each Process replaces its list
 * rather than appending to it, and each row's keys are the column names as listed in the query.
 */
using System.Collections.Generic;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class ZZCDF : BLogic
    {
        private string _UID_CODE = "";
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }

        public void Process()
        {
            ZZCDFS = ZZRows.Read(Trans, "ZZCDF", "UID_CODE, CDF_CODE, CDF_TP_CODE, CDF_NAME01, LABEL_ID, CDF_LENGTH, DECIMAL_POINT, STATUS_CODE, COLUMN_NULLABLE, ORDINAL",
                "WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    public class XDepend : BLogic
    {
        private string _UID_CODE = "";
        public List<VContexts> Depends = new List<VContexts>();

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }

        public void Process()
        {
            Depends = ZZRows.Read(Trans, "ZZDEPEND", "FIELD_NAME, DEPEND_FIELD, DEPEND_VALUE, STATUS_CODE", "WHERE UID_CODE = @p0", UID_CODE);
        }
    }
}
