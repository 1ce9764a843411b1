/*
 * A single shared instance looks up the ZZLIVEBLK row for a live-block code, using the database
 * name set on it. DbName is shared by every caller of getInstance, so it must be set before the
 * first lookup.
 */
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();
        private string _DbName = "";

        private XLiveManagement()
        {
        }

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }

        public VContexts this[string liveBlock]
        {
            get
            {
                // A new StreamContext is created for each lookup, with liveBlock passed as the
                // value for @p0. With no matching row an empty VContexts is returned, so every
                // field reads as "".
                List<VContexts> rows = ZZRows.Read(new StreamContext(DbName), "ZZLIVEBLK", "ZZLIVE_BLOCK, LOGON_ID, LOGON_LANG", "WHERE ZZLIVE_BLOCK = @p0", liveBlock);
                return rows.Count > 0 ? rows[0] : new VContexts();
            }
        }
    }
}
