/*
 * Reads a boolean setting: the row for the current logon wins over the blank-logon default, and
 * the given value is used when neither row exists.
 */
using System.Collections.Generic;

using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    public class ZZSetting : BLogic
    {
        public bool getBoolean(string code, string value)
        {
            // Ordering LOGON_ID descending puts any non-empty logon before '', so rows[0] is the
            // user's own row whenever one exists.
            List<VContexts> rows = ZZRows.Read(Trans, "ZZSETTING", "LOGON_ID, SETTING_VALUE", "WHERE SETTING_CODE = @p0 AND LOGON_ID IN (@p1, '') ORDER BY LOGON_ID DESC", code, ZZLOGON_ID);
            return XConvert.IsTrue(rows.Count > 0 ? rows[0]["SETTING_VALUE"] : value);
        }
    }
}
