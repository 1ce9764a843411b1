/*
 * Three plain data classes, each a set of string, bool, DateTime or int properties tagged with
 * AttributeMapping so that every property names its table and column, with each property's name
 * equal to its column name. Fields start as an empty string, false, zero or DateTime.MinValue
 * rather than null, so a newly built entity reads as blank. ZNUSRAPMEntity carries both APPV_CODE
 * and LOGON_ID, the code columns held by the other two classes. Its ZSECURITY_RIGHT column is the
 * one ZZDataPermission bounds when it restricts a query.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// Holds one ZNAPVCDM row: a code plus two name columns, each mapped one-to-one by the
    /// attribute above its property.
    /// </summary>
    public class ZNAPVCDMEntity : EntityObject
    {
        private string _APPV_CODE = "";
        private string _APPV_NAME01 = "";
        private string _APPV_NAME02 = "";

        /// <summary>
        /// Each attribute in a class repeats that class's table name, so a property moved to
        /// another class needs its TableName changed too.
        /// </summary>
        [AttributeMapping(TableName = "ZNAPVCDM", ColumnName = "APPV_CODE")]
        public string APPV_CODE
        {
            set { this._APPV_CODE = value; }
            get { return _APPV_CODE; }
        }

        [AttributeMapping(TableName = "ZNAPVCDM", ColumnName = "APPV_NAME01")]
        public string APPV_NAME01
        {
            set { this._APPV_NAME01 = value; }
            get { return _APPV_NAME01; }
        }

        [AttributeMapping(TableName = "ZNAPVCDM", ColumnName = "APPV_NAME02")]
        public string APPV_NAME02
        {
            set { this._APPV_NAME02 = value; }
            get { return _APPV_NAME02; }
        }
    }

    /// <summary>
    /// Holds one ZNUSERTM row: a LOGON_ID and two name columns.
    /// </summary>
    public class ZNUSERTMEntity : EntityObject
    {
        private string _LOGON_ID = "";
        private string _USER_NAME01 = "";
        private string _USER_NAME02 = "";

        [AttributeMapping(TableName = "ZNUSERTM", ColumnName = "LOGON_ID")]
        public string LOGON_ID
        {
            set { this._LOGON_ID = value; }
            get { return _LOGON_ID; }
        }

        [AttributeMapping(TableName = "ZNUSERTM", ColumnName = "USER_NAME01")]
        public string USER_NAME01
        {
            set { this._USER_NAME01 = value; }
            get { return _USER_NAME01; }
        }

        [AttributeMapping(TableName = "ZNUSERTM", ColumnName = "USER_NAME02")]
        public string USER_NAME02
        {
            set { this._USER_NAME02 = value; }
            get { return _USER_NAME02; }
        }
    }

    /// <summary>
    /// Holds one ZNUSRAPM row that pairs an APPV_CODE with a LOGON_ID, plus a flag, two date and
    /// user pairs for add and change, six security codes and a numeric right.
    /// </summary>
    public class ZNUSRAPMEntity : EntityObject
    {
        private string _APPV_CODE = "";
        private string _LOGON_ID = "";
        private bool _ACTIVE_BIT = false;
        /// <summary>
        /// DateTime is a value type, so DateTime.MinValue stands in for an unset date; readers of
        /// ZADD_DATE or ZCHG_DATE must compare against MinValue rather than null.
        /// </summary>
        private DateTime _ZADD_DATE = DateTime.MinValue;
        private string _ZADD_USER = "";
        private DateTime _ZCHG_DATE = DateTime.MinValue;
        private string _ZCHG_USER = "";
        /// <summary>
        /// The six ZSECURITY_CODEn columns match by number the SECURITY_CODE1 to SECURITY_CODE6
        /// columns that ZZDataPermission reads from ZZDATAAUTH, though only the right, not these
        /// codes, is applied there.
        /// </summary>
        private string _ZSECURITY_CODE1 = "";
        private string _ZSECURITY_CODE2 = "";
        private string _ZSECURITY_CODE3 = "";
        private string _ZSECURITY_CODE4 = "";
        private string _ZSECURITY_CODE5 = "";
        private string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// Zero by default. ZZDataPermission.Restrict passes this column name together with the
        /// user's SECURITY_RIGHT plus one, so a right of 3 gives a bound of 4.
        /// </summary>
        private int _ZSECURITY_RIGHT = 0;

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "APPV_CODE")]
        public string APPV_CODE
        {
            set { this._APPV_CODE = value; }
            get { return _APPV_CODE; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "LOGON_ID")]
        public string LOGON_ID
        {
            set { this._LOGON_ID = value; }
            get { return _LOGON_ID; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ACTIVE_BIT")]
        public bool ACTIVE_BIT
        {
            set { this._ACTIVE_BIT = value; }
            get { return _ACTIVE_BIT; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            set { this._ZADD_DATE = value; }
            get { return _ZADD_DATE; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            set { this._ZADD_USER = value; }
            get { return _ZADD_USER; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            set { this._ZCHG_DATE = value; }
            get { return _ZCHG_DATE; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            set { this._ZCHG_USER = value; }
            get { return _ZCHG_USER; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            set { this._ZSECURITY_CODE1 = value; }
            get { return _ZSECURITY_CODE1; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            set { this._ZSECURITY_CODE2 = value; }
            get { return _ZSECURITY_CODE2; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            set { this._ZSECURITY_CODE3 = value; }
            get { return _ZSECURITY_CODE3; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            set { this._ZSECURITY_CODE4 = value; }
            get { return _ZSECURITY_CODE4; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            set { this._ZSECURITY_CODE5 = value; }
            get { return _ZSECURITY_CODE5; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            set { this._ZSECURITY_CODE6 = value; }
            get { return _ZSECURITY_CODE6; }
        }

        [AttributeMapping(TableName = "ZNUSRAPM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            set { this._ZSECURITY_RIGHT = value; }
            get { return _ZSECURITY_RIGHT; }
        }
    }
}
