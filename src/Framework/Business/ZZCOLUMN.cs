/*
 * Reports whether a column belongs to a table's key, caching each table's key columns from
 * Trans.KeyColumns so each table is fetched once per instance; PK_COLUMN_BIT holds only the latest
 * answer.
 */
using System.Collections.Generic;

namespace Ixlelin.Framework.Business
{
    public class ZZCOLUMN : BLogic
    {
        private bool _PK_COLUMN_BIT = false;
        private Dictionary<string, List<string>> _Keys = new Dictionary<string, List<string>>();

        public bool PK_COLUMN_BIT
        {
            get { return _PK_COLUMN_BIT; }
        }

        public void getDefault(string table, string column)
        {
            if (!_Keys.ContainsKey(table))
            {
                _Keys[table] = Trans.KeyColumns(table);
            }
            _PK_COLUMN_BIT = _Keys[table].Contains(column);
        }
    }
}
