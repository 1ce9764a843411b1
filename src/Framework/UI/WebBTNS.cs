/*
 * Collects buttons in the order they are added, each as a three-item array of label id, event args
 * and event status.
 */
using System.Collections.Generic;

namespace Ixlelin.Framework.UI
{
    public class WebBTNS
    {
        public List<string[]> Buttons = new List<string[]>();

        public void Add(string labelId, string eventArgs, string eventStatus)
        {
            Buttons.Add(new string[] { labelId, eventArgs, eventStatus });
        }
    }
}
