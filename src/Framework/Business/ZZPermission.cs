/*
 * Two permission checks. ZZDocsPermission answers yes or no for a uid, logon and right code from
 * ZZDOCSAUTH. ZZDataPermission finds the logon's ZZDATAAUTH row for one table and adds a bound on
 * ZSECURITY_RIGHT to query conditions.
 */
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string uid, string logon, string right)
        {
            // An empty or null logon is refused without querying.
            if (string.IsNullOrEmpty(logon))
            {
                return false;
            }
            return ZZRows.Read(Trans, "ZZDOCSAUTH", "RIGHT_CODE", "WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uid, logon, right).Count > 0;
        }
    }

    public class ZZDataPermission : BLogic
    {
        private string _TABLE_NAME = "";
        private VContexts _ACCESS_AUTH = new VContexts();

        public string TABLE_NAME
        {
            set { this._TABLE_NAME = value; }
            get { return _TABLE_NAME; }
        }
        public VContexts ACCESS_AUTH
        {
            get { return _ACCESS_AUTH; }
        }

        public void DataAccessRight()
        {
            _ACCESS_AUTH = Auth();
        }

        public void AccessCondition(Condition condition)
        {
            Restrict(condition);
        }

        public void UpdateCondition(Condition condition)
        {
            Restrict(condition);
        }

        public void DeleteCondition(Condition condition)
        {
            Restrict(condition);
        }

        /// <summary>
        /// Shared by the access, update and delete conditions, and it queries ZZDATAAUTH again
        /// instead of reading ACCESS_AUTH. With no row the condition is left unchanged; with
        /// SECURITY_RIGHT 3 it calls LessThan with 4.
        /// </summary>
        private void Restrict(Condition condition)
        {
            VContexts auth = Auth();
            if (auth.Count > 0)
            {
                condition.LessThan("ZSECURITY_RIGHT", auth.getInteger("SECURITY_RIGHT") + 1);
            }
        }

        /// <summary>
        /// Uses ZZLOGON_ID from BLogic, so that and TABLE_NAME must be set first; only the first
        /// matching row counts.
        /// </summary>
        private VContexts Auth()
        {
            List<VContexts> rows = ZZRows.Read(Trans, "ZZDATAAUTH", "SECURITY_CODE1, SECURITY_CODE2, SECURITY_CODE3, SECURITY_CODE4, SECURITY_CODE5, SECURITY_CODE6, SECURITY_RIGHT",
                "WHERE TABLE_NAME = @p0 AND LOGON_ID = @p1", TABLE_NAME, ZZLOGON_ID);
            return rows.Count > 0 ? rows[0] : new VContexts();
        }
    }
}
