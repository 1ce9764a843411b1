/*
 * Base for the business-logic classes. It carries the StreamContext every query runs on plus two
 * strings, ZZLiveBlock and ZZLOGON_ID; Trans must be set before any subclass reads rows.
 */
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        private StreamContext _Trans;
        private string _ZZLiveBlock = "";
        private string _ZZLOGON_ID = "";

        public StreamContext Trans
        {
            set { this._Trans = value; }
            get { return _Trans; }
        }
        public string ZZLiveBlock
        {
            set { this._ZZLiveBlock = value; }
            get { return _ZZLiveBlock; }
        }
        public string ZZLOGON_ID
        {
            set { this._ZZLOGON_ID = value; }
            get { return _ZZLOGON_ID; }
        }
    }
}
