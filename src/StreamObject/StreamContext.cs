using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    public class StreamContext
    {
        private string _DbName = "";
        private bool _Writeable = false;
        /// <summary>
        /// Set only when Writeable was true at the first Connect. Connect, Release and Command
        /// compare against it to tell the shared connection from per-statement ones.
        /// </summary>
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;
        /// <summary>
        /// Filled by callers of QueryRows and cleared by QueryRows.Open each time it runs.
        /// </summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public StreamContext(string dbName)
        {
            _DbName = dbName;
        }

        public bool Writeable
        {
            set { this._Writeable = value; }
            get { return _Writeable; }
        }

        public void Commit()
        {
            if (_Transaction != null)
            {
                _Transaction.Commit();
                // A new transaction starts at once so later statements on the shared connection
                // still run inside one. Without a shared connection, both methods do nothing.
                _Transaction = _Connection.BeginTransaction();
            }
        }

        public void RollBack()
        {
            if (_Transaction != null)
            {
                _Transaction.Rollback();
                _Transaction = _Connection.BeginTransaction();
            }
        }

        public void Close()
        {
            if (_Connection == null)
            {
                return;
            }
            try
            {
                // Uncommitted work is discarded; the finally disposes the connection even when the
                // rollback throws.
                _Transaction.Rollback();
            }
            finally
            {
                _Connection.Dispose();
                _Connection = null;
                _Transaction = null;
            }
        }

        public List<EntityObject> RetrieveEntitys(CriteriaRetrieve criteria)
        {
            return Read(criteria, null);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the criteria's entity type is not T.
        /// </summary>
        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Read(criteria, null).ConvertAll(e => (T)e);
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            List<EntityObject> entitys = Read(criteria, null);
            return entitys.Count > 0 ? entitys[0] : null;
        }

        /// <summary>
        /// Loads the row whose key columns equal the entity's current property values into that
        /// same object. When no row matches, the object and its Verified flag stay as they were.
        /// Keys throws when the table has no primary key, and Index throws when a key column is not
        /// mapped.
        /// </summary>
        public void RetrieveEntity(EntityObject entity)
        {
            CriteriaRetrieve criteria = new CriteriaRetrieve(entity.GetType());
            criteria.Top = 1;
            Condition condition = criteria.NewCondition();
            foreach (string key in Keys(criteria))
            {
                condition.Equals(key, criteria.Properties[criteria.Index(key)].GetValue(entity));
            }
            Read(criteria, entity);
        }

        public void SaveChanges(EntityObject entity)
        {
            CriteriaRetrieve criteria = new CriteriaRetrieve(entity.GetType());
            Dictionary<string, object> values = new Dictionary<string, object>();
            List<string> names = new List<string>();
            List<string> sets = new List<string>();
            for (int i = 0; i < criteria.Columns.Count; i++)
            {
                values.Add("@v" + i, criteria.Properties[i].GetValue(entity));
                names.Add("@v" + i);
                sets.Add(criteria.Columns[i] + " = @v" + i);
            }
            if (entity.Verified)
            {
                // KeyWhere adds @k names, so its values do not collide with the @v ones in the
                // same dictionary. The SET list includes the key columns, writing back their
                // current values.
                Execute("UPDATE " + criteria.TableName + " SET " + string.Join(", ", sets) + KeyWhere(criteria, entity, values), values);
            }
            else
            {
                Execute("INSERT INTO " + criteria.TableName + " (" + string.Join(", ", criteria.Columns) + ") VALUES (" + string.Join(", ", names) + ")", values);
            }
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            CriteriaRetrieve criteria = new CriteriaRetrieve(entity.GetType());
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Deletes by key only; the entity's Verified flag is left unchanged.
            Execute("DELETE FROM " + criteria.TableName + KeyWhere(criteria, entity, values), values);
        }

        public List<string> KeyColumns(string tableName)
        {
            List<string> keys = new List<string>();
            if (!Regex.IsMatch(tableName ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return keys;
            }
            SortedList<long, string> pk = new SortedList<long, string>();
            SqliteConnection con = Connect();
            try
            {
                using (SqliteCommand cmd = Command(con, "PRAGMA table_info(" + tableName + ")", new Dictionary<string, object>()))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // pk is 0 for a non-key column and the 1-based position inside the key
                        // otherwise. For PRIMARY KEY (APPV_CODE, LOGON_ID), the sorted list yields
                        // APPV_CODE and then LOGON_ID, whatever order the columns were declared
                        // in.
                        long order = Convert.ToInt64(reader["pk"]);
                        if (order > 0)
                        {
                            pk.Add(order, Convert.ToString(reader["name"]));
                        }
                    }
                }
            }
            finally
            {
                Release(con);
            }
            keys.AddRange(pk.Values);
            return keys;
        }

        /// <summary>
        /// Unlike KeyColumns, turns a table with no key columns into an InvalidOperationException,
        /// because key-based statements cannot be built for it.
        /// </summary>
        private List<string> Keys(CriteriaRetrieve criteria)
        {
            List<string> keys = KeyColumns(criteria.TableName);
            if (keys.Count == 0)
            {
                throw new InvalidOperationException("No key columns for " + criteria.TableName);
            }
            return keys;
        }

        private string KeyWhere(CriteriaRetrieve criteria, EntityObject entity, Dictionary<string, object> values)
        {
            List<string> terms = new List<string>();
            foreach (string key in Keys(criteria))
            {
                int i = criteria.Index(key);
                // The parameter name uses the mapped index, so a key LOGON_ID mapped at position 1
                // becomes "LOGON_ID = @k1".
                values.Add("@k" + i, criteria.Properties[i].GetValue(entity));
                terms.Add(criteria.Columns[i] + " = @k" + i);
            }
            return " WHERE " + string.Join(" AND ", terms);
        }

        /// <summary>
        /// Builds SELECT columns FROM table, then the optional WHERE, ORDER BY and LIMIT, runs the
        /// query, and fills one entity per row. When target is given, every row is written into
        /// that same object and the object is added to the list again.
        /// </summary>
        private List<EntityObject> Read(CriteriaRetrieve criteria, EntityObject target)
        {
            List<EntityObject> entitys = new List<EntityObject>();
            // Copied so that adding @top leaves the criteria unchanged for later reads.
            Dictionary<string, object> values = new Dictionary<string, object>(criteria.Values);
            string sql = "SELECT " + string.Join(", ", criteria.Columns) + " FROM " + criteria.TableName;
            string where = criteria.Root == null ? "" : criteria.Root.Sql();
            if (where != "")
            {
                sql += " WHERE " + where;
            }
            // Key columns are appended after the explicit order so rows come back in a fixed
            // order. They take the first explicit direction, or ascending when there is none.
            // Example: OrderBy("LOGON_ID", false) on key (APPV_CODE, LOGON_ID) gives "ORDER BY
            // LOGON_ID DESC, APPV_CODE DESC".
            List<string> order = new List<string>(criteria.OrderColumns);
            List<bool> asc = new List<bool>(criteria.OrderAsc);
            foreach (string key in KeyColumns(criteria.TableName))
            {
                string column = criteria.Columns[criteria.Index(key)];
                if (!order.Contains(column))
                {
                    order.Add(column);
                    asc.Add(criteria.OrderAsc.Count == 0 || criteria.OrderAsc[0]);
                }
            }
            for (int i = 0; i < order.Count; i++)
            {
                sql += (i == 0 ? " ORDER BY " : ", ") + order[i] + (asc[i] ? " ASC" : " DESC");
            }
            if (criteria.Top > 0)
            {
                sql += " LIMIT @top";
                values.Add("@top", criteria.Top);
            }
            SqliteConnection con = Connect();
            try
            {
                using (SqliteCommand cmd = Command(con, sql, values))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        EntityObject entity = target ?? (EntityObject)Activator.CreateInstance(criteria.EntityType);
                        for (int i = 0; i < criteria.Properties.Count; i++)
                        {
                            // Reader column i belongs to Properties[i] because the SELECT lists
                            // criteria.Columns in the same order.
                            criteria.Properties[i].SetValue(entity, FromDb(reader.GetValue(i), criteria.Properties[i].PropertyType));
                        }
                        entity.Verified = true;
                        entitys.Add(entity);
                    }
                }
            }
            finally
            {
                Release(con);
            }
            return entitys;
        }

        private int Execute(string sql, Dictionary<string, object> values)
        {
            SqliteConnection con = Connect();
            try
            {
                using (SqliteCommand cmd = Command(con, sql, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                Release(con);
            }
        }

        internal SqliteConnection Connect()
        {
            if (_Connection != null)
            {
                return _Connection;
            }
            SqliteConnection con = new SqliteConnection(ConfigurationManager.ConnectionStrings[_DbName].ConnectionString);
            con.Open();
            using (SqliteCommand cmd = con.CreateCommand())
            {
                // Makes SQLite wait up to 30000 ms for a lock held by another connection instead
                // of failing at once with a busy error.
                cmd.CommandText = "PRAGMA busy_timeout = 30000";
                cmd.ExecuteNonQuery();
            }
            // Only a writeable context keeps the connection; otherwise the caller gets a fresh
            // one, which Release disposes.
            if (_Writeable)
            {
                _Connection = con;
                _Transaction = con.BeginTransaction();
            }
            return con;
        }

        /// <summary>
        /// Disposes per-statement connections and leaves the shared one for Close.
        /// </summary>
        internal void Release(SqliteConnection con)
        {
            if (con != _Connection)
            {
                con.Dispose();
            }
        }

        internal SqliteCommand Command(SqliteConnection con, string sql, Dictionary<string, object> values)
        {
            SqliteCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            // Commands on the shared connection join its open transaction; commands on other
            // connections run outside any transaction.
            if (con == _Connection)
            {
                cmd.Transaction = _Transaction;
            }
            foreach (KeyValuePair<string, object> value in values)
            {
                cmd.Parameters.Add(new SqliteParameter(value.Key, ToDb(value.Value)));
            }
            return cmd;
        }

        /// <summary>
        /// Converts values for binding. A bool becomes 1 or 0, and DateTime.MinValue becomes NULL.
        /// Other dates become "yyyy-MM-dd HH:mm:ss" text in the invariant culture, null becomes
        /// DBNull, and anything else passes through.
        /// </summary>
        private static object ToDb(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return date == DateTime.MinValue ? (object)DBNull.Value : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return value ?? DBNull.Value;
        }

        private static object FromDb(object value, Type type)
        {
            // NULL and empty text both count as empty and map to false, 0, DateTime.MinValue or ""
            // according to the property type, which mirrors ToDb turning MinValue into NULL.
            bool empty = value is DBNull || Convert.ToString(value, CultureInfo.InvariantCulture) == "";
            if (type == typeof(bool))
            {
                return !empty && Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (type == typeof(int))
            {
                return empty ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime))
            {
                return empty ? DateTime.MinValue : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
            // Any other property type receives the invariant text form of the value.
            return empty ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
