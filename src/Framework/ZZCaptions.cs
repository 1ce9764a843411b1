/*
 * Loads every row of ZZCAPTION into memory, keyed by screen code and label, and resolves labels
 * through a fallback chain: the screen's own caption, then the one under screen code ZZ, then the
 * label text itself. For example, Caption("P1","lbl_SAVE") tries P1, then ZZ, then returns
 * lbl_SAVE.
 */
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    public class ZZCaptions
    {
        private string _DbName = "";
        private Dictionary<string, string> _Captions = new Dictionary<string, string>();

        public string DbName
        {
            set { this._DbName = value; }
            get { return _DbName; }
        }

        public void LoadCaption()
        {
            _Captions.Clear();
            foreach (VContexts row in ZZRows.Read(new StreamContext(DbName), "ZZCAPTION", "UID_CODE, LABEL_ID, CAPTION", ""))
            {
                // The newline joins the two codes into one key, and a later row with the same pair
                // replaces an earlier one.
                _Captions[row["UID_CODE"] + "\n" + row["LABEL_ID"]] = row["CAPTION"];
            }
        }

        public string Caption(string uid, string label)
        {
            string caption;
            if (_Captions.TryGetValue(uid + "\n" + label, out caption) || _Captions.TryGetValue("ZZ\n" + label, out caption))
            {
                return caption;
            }
            return label;
        }
    }
}
