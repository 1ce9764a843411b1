/*
 * A string dictionary whose indexer never throws: missing names read as "" and null writes are
 * stored as "", with typed readers built on top.
 */
using System.Collections.Generic;

namespace Ixlelin.Framework.Util
{
    public class VContexts : Dictionary<string, string>
    {
        /// <summary>
        /// The new indexer hides the base one only when accessed through a VContexts reference;
        /// through a Dictionary reference, a missing key still throws.
        /// </summary>
        public new string this[string name]
        {
            set { base[name] = value ?? ""; }
            get
            {
                string value;
                return TryGetValue(name, out value) ? value : "";
            }
        }

        public string getValue(string name)
        {
            return this[name];
        }

        public int getInteger(string name)
        {
            int value;
            // Missing or non-numeric values give 0.
            return int.TryParse(this[name], out value) ? value : 0;
        }

        public bool getBoolean(string name)
        {
            return XConvert.IsTrue(this[name]);
        }

        public void setValue(string name, string value)
        {
            this[name] = value;
        }
    }
}
