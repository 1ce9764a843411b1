/*
 * Forward-only cursor over one query. Set CommandText and Top, call Open, read columns while EOF
 * is false, call MoveNext, and then call Close. It borrows its connection from a StreamContext and
 * takes the parameters queued in that context's Parameters.
 */
using System;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    public class QueryRows
    {
        private StreamContext _Trans;
        private SqliteConnection _Connection;
        private SqliteCommand _Command;
        private SqliteDataReader _Reader;
        private string _CommandText = "";
        private int _Top = 0;
        private int _Count = 0;
        private bool _EOF = true;

        public QueryRows(StreamContext trans)
        {
            _Trans = trans;
        }

        public string CommandText
        {
            set { this._CommandText = value; }
            get { return _CommandText; }
        }

        public int Top
        {
            set { this._Top = value; }
            get { return _Top; }
        }

        public bool EOF
        {
            get { return _EOF; }
        }

        /// <summary>
        /// A DBNull column reads as "".
        /// </summary>
        public object this[int column]
        {
            get
            {
                object value = _Reader.GetValue(column);
                return value is DBNull ? "" : value;
            }
        }

        public void Open()
        {
            _Connection = _Trans.Connect();
            _Command = _Trans.Command(_Connection, _CommandText, _Trans.Parameters);
            // Clearing once the command is built keeps these parameters out of the next query on
            // the same context.
            _Trans.Parameters.Clear();
            try
            {
                _Reader = _Command.ExecuteReader();
            }
            catch
            {
                // The reader never opened, so Close would release nothing; the command and
                // connection are freed here before the rethrow.
                _Command.Dispose();
                _Trans.Release(_Connection);
                throw;
            }
            _Count = 0;
            MoveNext();
        }

        public void MoveNext()
        {
            // Top 0 means no limit. With Top 2, Open reads row 1 (count 0 becomes 1). The next
            // MoveNext reads row 2 (count becomes 2), and the one after that sets EOF without
            // reading.
            _EOF = (_Top > 0 && _Count >= _Top) || !_Reader.Read();
            _Count++;
        }

        public void Close()
        {
            // A second Close finds the reader null and only keeps EOF true. Release leaves a
            // writeable context's shared connection open.
            if (_Reader != null)
            {
                _Reader.Dispose();
                _Command.Dispose();
                _Trans.Release(_Connection);
                _Reader = null;
            }
            _EOF = true;
        }
    }
}
