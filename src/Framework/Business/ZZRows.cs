/*
 * Runs a SELECT built from a table, a column list and a trailing clause. It binds the extra values
 * as @p0, @p1 and so on in Trans.Parameters, and returns each row as a VContexts of strings keyed
 * by the trimmed column names; no rows gives an empty list.
 */
using System;
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    internal static class ZZRows
    {
        internal static List<VContexts> Read(StreamContext trans, string table, string columns, string tail, params object[] values)
        {
            string[] names = columns.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                trans.Parameters["@p" + i] = values[i];
            }
            QueryRows objQueryRows = new QueryRows(trans);
            objQueryRows.CommandText = "SELECT " + columns + " FROM " + table + " " + tail;
            List<VContexts> rows = new List<VContexts>();
            objQueryRows.Open();
            try
            {
                while (!objQueryRows.EOF)
                {
                    VContexts row = new VContexts();
                    for (int i = 0; i < names.Length; i++)
                    {
                        // Values are read by position, so the i-th listed column must be the i-th
                        // selected one; Convert.ToString turns a null into an empty string.
                        row[names[i].Trim()] = Convert.ToString(objQueryRows[i]);
                    }
                    rows.Add(row);
                    objQueryRows.MoveNext();
                }
            }
            finally
            {
                objQueryRows.Close();
            }
            return rows;
        }
    }
}
