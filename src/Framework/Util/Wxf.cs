/*
 * Collects a list of column declarations and a set of rows built one at a time. AddNew starts a
 * row, the indexer and PK_DATA fill it with string values, and Update appends it to Rows.
 * XDeclareStart clears both columns and rows.
 */
using System;
using System.Collections.Generic;

using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
    public class Wxf
    {
        private VContexts _Row = new VContexts();
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<VContexts> Rows = new List<VContexts>();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }

        public void XDeclare(AttributeMapping mapping)
        {
            Columns.Add(mapping);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new VContexts();
        }

        public object this[string name]
        {
            set { _Row[name] = Convert.ToString(value); }
            get { return _Row[name]; }
        }

        public string PK_DATA
        {
            set { _Row["PK_DATA"] = value; }
            get { return _Row["PK_DATA"]; }
        }

        public void Update()
        {
            // The current row object itself is added, so writes made after Update and before the
            // next AddNew change the row already in Rows.
            Rows.Add(_Row);
        }
    }
}
