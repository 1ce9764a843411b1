/*
 * Spliter turns text such as a=1|b=x=y|c into a VContexts of key/value pairs, splitting on
 * Separator and then on the first Separatorb. Util only wraps string.IsNullOrEmpty.
 */
using System;
using System.Text;

namespace Ixlelin.Framework.Util
{
    public static class Util
    {
        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }

    public class Spliter
    {
        private string _Text = "";
        private char _Separator = '|';
        private char _Separatorb = '=';
        private bool _DecodeBase64 = false;
        private VContexts _Values = new VContexts();

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator
        {
            set { this._Separator = value; }
            get { return _Separator; }
        }
        public char Separatorb
        {
            set { this._Separatorb = value; }
            get { return _Separatorb; }
        }
        public bool DecodeBase64
        {
            set { this._DecodeBase64 = value; }
            get { return _DecodeBase64; }
        }

        public void Split()
        {
            // Each call starts from an empty result, so Split must run before the indexer or
            // Values are read.
            _Values.Clear();
            foreach (string part in _Text.Split(Separator))
            {
                // With DecodeBase64, each part is decoded from Base64 as UTF-8 before the key
                // split. Input that is not Base64 makes Convert.FromBase64String throw
                // FormatException. An empty text yields one empty part, which decodes to nothing
                // and is skipped.
                string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
                int at = pair.IndexOf(Separatorb);
                if (at >= 0)
                {
                    // Parts without the separator are dropped, and later duplicate keys replace
                    // earlier ones: a=1|b=x=y|c gives a=1 and b=x=y.
                    _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
                }
            }
        }

        public string this[string name]
        {
            // A missing name returns an empty string through the VContexts indexer.
            get { return _Values[name]; }
        }

        internal VContexts Values
        {
            get { return _Values; }
        }
    }
}
