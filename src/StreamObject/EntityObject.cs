/*
 * Base type of mapped entities; Verified makes StreamContext.SaveChanges UPDATE rather than
 * INSERT.
 */
namespace Dot.StreamObject
{
    public class EntityObject
    {
        private bool _Verified = false;

        public bool Verified
        {
            set { this._Verified = value; }
            get { return _Verified; }
        }
    }
}
