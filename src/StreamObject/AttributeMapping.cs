/*
 * Marks an entity property with the table and column it maps to. CriteriaRetrieve collects only
 * the properties that carry this attribute.
 */
using System;

namespace Dot.StreamObject
{
    /// <summary>
    /// AttributeUsage limits the attribute to properties, so placing it on a field or class does
    /// not compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        private string _TableName = "";
        private string _ColumnName = "";
        private string _Name = "";

        public string TableName
        {
            set { this._TableName = value; }
            get { return _TableName; }
        }

        public string ColumnName
        {
            set { this._ColumnName = value; }
            get { return _ColumnName; }
        }

        public string Name
        {
            set { this._Name = value; }
            get { return _Name; }
        }
    }
}
