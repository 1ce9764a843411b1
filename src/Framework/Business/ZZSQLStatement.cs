/*
 * Loads a stored SQL text by code and lets callers narrow it. ZZQLite parses the SELECT list into
 * AttributeMappings and collects extra conditions as parameterized clauses. Make splices these
 * into the WHERE part ahead of any ORDER BY and appends LIMIT when Restrict is positive. Add
 * clauses first, then call Make, then run SQLStatement on the same Trans, because Make is the step
 * that copies the collected values into Trans.Parameters.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Dot.StreamObject;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class ZZSQLStatement : BLogic
    {
        private string _UID_CODE = "";
        private int _Restrict = 0;
        private ZZQLite _oZZQLite;

        public string UID_CODE
        {
            set { this._UID_CODE = value; }
            get { return _UID_CODE; }
        }
        public int Restrict
        {
            set { this._Restrict = value; }
            get { return _Restrict; }
        }
        public ZZQLite oZZQLite
        {
            get { return _oZZQLite; }
        }

        public void Process(string usqlCode)
        {
            // A missing ZZUSQL row yields an empty SQL text, and so a ZZQLite with no mappings.
            List<VContexts> rows = ZZRows.Read(Trans, "ZZUSQL", "SQL_TEXT", "WHERE USQL_CODE = @p0", usqlCode);
            _oZZQLite = new ZZQLite(rows.Count > 0 ? rows[0]["SQL_TEXT"] : "", Trans, Restrict);
        }
    }

    public class ZZQLite
    {
        private const string ZFILE_NAME = "ZZQLite";

        private string _SQL = "";
        private string _SQLStatement = "";
        private StreamContext _Trans;
        private int _Restrict = 0;
        private List<string> _Clauses = new List<string>();
        private Dictionary<string, object> _Values = new Dictionary<string, object>();
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();

        internal ZZQLite(string sql, StreamContext trans, int restrict)
        {
            _SQL = sql;
            _Trans = trans;
            _Restrict = restrict;
            // The lazy match stops at the first FROM. For 'SELECT a.X, Y FROM T' the items give
            // (TableName a, ColumnName X, Name a.X) and (Y, Y, Y), because an undotted item serves
            // as both table and column.
            Match select = Regex.Match(sql, @"^\s*SELECT\s+(.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (select.Success)
            {
                foreach (string item in select.Groups[1].Value.Split(','))
                {
                    string[] names = item.Trim().Split('.');
                    AttributeMappings.Add(new AttributeMapping { TableName = names[0], ColumnName = names[names.Length - 1], Name = item.Trim() });
                }
            }
        }

        public string SQLStatement
        {
            get { return _SQLStatement; }
        }

        public void AddXWhereClause(string name, string columns, string value)
        {
            if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(value))
            {
                return;
            }
            List<string> terms = new List<string>();
            foreach (string column in columns.Split(';'))
            {
                // A dotted column must equal a mapping's full Name and an undotted one its
                // ColumnName; empty pieces from a stray ';' never match.
                AttributeMapping mapping = AttributeMappings.Find(m => column != "" && (column.IndexOf('.') >= 0 ? m.Name == column : m.ColumnName == column));
                if (mapping != null)
                {
                    // Each matched column gets its own parameter holding the same value, so 'X;Y'
                    // gives a case-insensitive contains test on X with @p0 OR on Y with @p1.
                    terms.Add("instr(lower(" + mapping.Name + "), lower(" + Parameter(value) + ")) > 0");
                }
            }
            if (terms.Count > 0)
            {
                _Clauses.Add("(" + string.Join(" OR ", terms) + ")");
            }
        }

        public void AddSimpleWhereClause(string table, string column, string value)
        {
            AttributeMapping mapping = AttributeMappings.Find(m => m.TableName == table && m.ColumnName == column);
            if (!string.IsNullOrEmpty(value) && mapping != null)
            {
                _Clauses.Add(mapping.Name + " = " + Parameter(value));
            }
        }

        public void Make()
        {
            string sql = _SQL;
            if (_Clauses.Count > 0)
            {
                // Clauses go before the last ORDER BY and are joined with AND. An existing
                // condition is wrapped in parentheses so its ORs stay grouped: 'SELECT X FROM T
                // WHERE A=1 ORDER BY X' with one clause becomes 'SELECT X FROM T WHERE (A=1) AND X
                // = @p0 ORDER BY X'.
                Match order = Regex.Match(sql, @"\sORDER\s+BY\s", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
                int at = order.Success ? order.Index : sql.Length;
                string head = sql.Substring(0, at);
                string clause = string.Join(" AND ", _Clauses);
                Match where = Regex.Match(head, @"\sWHERE\s", RegexOptions.IgnoreCase);
                if (where.Success)
                {
                    int start = where.Index + where.Length;
                    head = head.Substring(0, start) + "(" + head.Substring(start) + ") AND " + clause;
                }
                else
                {
                    head += " WHERE " + clause;
                }
                sql = head + sql.Substring(at);
            }
            if (_Restrict > 0)
            {
                sql += " LIMIT " + _Restrict;
            }
            foreach (KeyValuePair<string, object> value in _Values)
            {
                _Trans.Parameters[value.Key] = value.Value;
            }
            _SQLStatement = sql;
            ZZTrace.Debug(ZFILE_NAME, sql);
        }

        private string Parameter(object value)
        {
            // Names follow the count of stored values, so parameters are numbered @p0, @p1 in the
            // order the clauses are added.
            string name = "@p" + _Values.Count;
            _Values[name] = value;
            return name;
        }
    }
}
