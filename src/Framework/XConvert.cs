/*
 * Converts values to and from text. IsTrue trims and upper-cases its input and accepts TRUE, 1 or
 * YES, so " yes " is true while "Y" or null is false.
 */
using System;
using System.Globalization;

using Ixlelin.Framework.Business;

namespace Ixlelin.Framework
{
    public class XConvert : BLogic
    {
        public string ToString(object value)
        {
            return Convert.ToString(value);
        }

        public bool ToBoolean(string text)
        {
            return IsTrue(text);
        }

        public string ToDateTimeString(DateTime value)
        {
            // DateTime.MinValue is shown as empty; other values use a fixed, culture-independent
            // format.
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        internal static bool IsTrue(string text)
        {
            text = (text ?? "").Trim().ToUpperInvariant();
            return text == "TRUE" || text == "1" || text == "YES";
        }
    }
}
