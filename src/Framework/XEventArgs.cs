/*
 * Holds the data for one screen event and defines the exception used for business errors.
 * XEventArgs bundles an event code, event name, status, sender, a count and a VContexts of values.
 * LogisticException keeps its name, logistic text and reference separately, so Window can show
 * each part through captions.
 */
using System;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    public class XEventArgs
    {
        private string _UDEF_CODE = "";
        private string _Events = "";
        private string _STATUS_CODE = "";
        private string _Sender = "";
        /// <summary>
        /// Defaults to 1 when the caller does not set it.
        /// </summary>
        private int _Top = 1;
        private VContexts _Data = new VContexts();

        public string UDEF_CODE
        {
            set { this._UDEF_CODE = value; }
            get { return _UDEF_CODE; }
        }
        public string Events
        {
            set { this._Events = value; }
            get { return _Events; }
        }
        public string STATUS_CODE
        {
            set { this._STATUS_CODE = value; }
            get { return _STATUS_CODE; }
        }
        public string Sender
        {
            set { this._Sender = value; }
            get { return _Sender; }
        }
        public int Top
        {
            set { this._Top = value; }
            get { return _Top; }
        }
        public VContexts Data
        {
            set { this._Data = value; }
            get { return _Data; }
        }
    }

    public class LogisticException : Exception
    {
        private string _Name = "";
        private string _Logistic = "";
        private string _Refx = "";

        /// <summary>
        /// The base message joins the three parts; for example, name E1, logistic lbl_REQUIRED and
        /// refx FIELD1 give "E1: lbl_REQUIRED FIELD1".
        /// </summary>
        public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic + " " + refx)
        {
            _Name = name;
            _Logistic = logistic;
            _Refx = refx;
        }

        public string Name
        {
            get { return _Name; }
        }
        public string Logistic
        {
            get { return _Logistic; }
        }
        public string Refx
        {
            get { return _Refx; }
        }
    }
}
