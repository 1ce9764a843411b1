/*
 * Describes a SELECT for one entity type. The constructor reflects the mapped properties into the
 * parallel Properties and Columns lists. Condition objects build a parameterized WHERE tree whose
 * values go into the shared Values dictionary, and OrderBy and Top add sorting and a row limit.
 * StreamContext.Read turns the whole description into SQL. Column names from callers are resolved
 * through Index, which checks them and returns the position shared by Properties and Columns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dot.StreamObject
{
    public class CriteriaRetrieve
    {
        private int _Top = 0;
        internal Type EntityType;
        internal string TableName = "";
        internal List<PropertyInfo> Properties = new List<PropertyInfo>();
        internal List<string> Columns = new List<string>();
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
        internal List<string> OrderColumns = new List<string>();
        internal List<bool> OrderAsc = new List<bool>();
        internal Condition Root;

        /// <summary>
        /// Properties[i] and Columns[i] always describe the same mapped property. TableName ends up
        /// as the table named by the last mapped property found.
        /// </summary>
        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
            foreach (PropertyInfo p in entityType.GetProperties())
            {
                AttributeMapping m = (AttributeMapping)Attribute.GetCustomAttribute(p, typeof(AttributeMapping));
                if (m == null)
                {
                    continue;
                }
                Properties.Add(p);
                Columns.Add(m.ColumnName);
                TableName = m.TableName;
            }
        }

        public int Top
        {
            set { this._Top = value; }
            get { return _Top; }
        }

        /// <summary>
        /// Each call replaces Root, so only the latest root and its children reach the WHERE
        /// clause.
        /// </summary>
        public Condition NewCondition()
        {
            Root = new Condition(this);
            return Root;
        }

        public void OrderBy(string column, bool asc)
        {
            // Stores the mapped spelling of the column rather than the caller's; an unmapped
            // column throws from Index.
            OrderColumns.Add(Columns[Index(column)]);
            OrderAsc.Add(asc);
        }

        internal int Index(string column)
        {
            // For "ZNUSRAPM.LOGON_ID", dot is 8 and name is "LOGON_ID", and the prefix must equal
            // TableName ignoring case. For "LOGON_ID" alone, dot is -1, so Substring(0) keeps the
            // whole string and no prefix is checked.
            int dot = column.IndexOf('.');
            string name = column.Substring(dot + 1);
            int i = Columns.FindIndex(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0 || (dot >= 0 && !string.Equals(column.Substring(0, dot), TableName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException(EntityType.Name + " does not map column " + column);
            }
            return i;
        }
    }

    /// <summary>
    /// The terms of one Condition are joined with AND. Its child conditions form a single OR group
    /// that is appended as one further AND term.
    /// </summary>
    public class Condition
    {
        private CriteriaRetrieve _Criteria;
        private List<string> _Terms = new List<string>();
        private List<Condition> _Conditions = new List<Condition>();

        internal Condition(CriteriaRetrieve criteria)
        {
            _Criteria = criteria;
        }

        public void Equals(string column, object value)
        {
            Add(column, "{0} = {1}", value);
        }

        public void GreaterThan(string column, object value)
        {
            Add(column, "{0} > {1}", value);
        }

        public void LessThan(string column, object value)
        {
            Add(column, "{0} < {1}", value);
        }

        /// <summary>
        /// Case-insensitive substring match: the term is true when the value occurs anywhere in the
        /// column text.
        /// </summary>
        public void Expression(string column, string value)
        {
            Add(column, "instr(lower({0}), lower({1})) > 0", value);
        }

        public Condition NewCondition()
        {
            Condition condition = new Condition(_Criteria);
            _Conditions.Add(condition);
            return condition;
        }

        private void Add(string column, string format, object value)
        {
            if (string.IsNullOrEmpty(column))
            {
                return;
            }
            string name = "@p" + _Criteria.Values.Count;
            _Terms.Add(string.Format(format, _Criteria.Columns[_Criteria.Index(column)], name));
            _Criteria.Values.Add(name, value);
        }

        internal string Sql()
        {
            // Example: the term "A = @p0" with children "B = @p1" and "C = @p2" gives "A = @p0 AND
            // ((B = @p1) OR (C = @p2))". Children with no terms are skipped, and "" means the
            // query gets no WHERE.
            List<string> terms = new List<string>(_Terms);
            List<string> group = new List<string>();
            foreach (Condition condition in _Conditions)
            {
                string sql = condition.Sql();
                if (sql != "")
                {
                    group.Add("(" + sql + ")");
                }
            }
            if (group.Count > 0)
            {
                terms.Add("(" + string.Join(" OR ", group) + ")");
            }
            return string.Join(" AND ", terms);
        }
    }
}
