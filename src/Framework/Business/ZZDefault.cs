/*
 * Fills blank values from ZZDEFAULT, using the first DEFAULT_VALUE stored for this UID_CODE and
 * field, or an empty string when there is none.
 */
using System.Collections.Generic;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class ZZDefault : BLogic
    {
        private string _UID_CODE = "";

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }

        public string getDefault(string field, string value)
        {
            return string.IsNullOrEmpty(value) ? Lookup(field) : value;
        }

        /// <summary>
        /// A true value is kept as it is; a false one becomes whatever XConvert.IsTrue makes of the
        /// stored default.
        /// </summary>
        public bool getDefault(string field, bool value)
        {
            return value || XConvert.IsTrue(Lookup(field));
        }

        private string Lookup(string field)
        {
            List<VContexts> rows = ZZRows.Read(Trans, "ZZDEFAULT", "DEFAULT_VALUE", "WHERE UID_CODE = @p0 AND FIELD_NAME = @p1", UID_CODE, field);
            return rows.Count > 0 ? rows[0]["DEFAULT_VALUE"] : "";
        }
    }
}
