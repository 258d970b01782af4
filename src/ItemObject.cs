/*
 * Display/value pair items whose ToString returns the display text, plus a list type with a
 * two-string Add shortcut.
 */
using System.Collections.Generic;

namespace RaldeZo
{


    public class StringList : List<StringItem>
    {
        public void Add(string display, string value)
        {
            this.Add(new StringItem(display, value));
        }
    }
    public class StringItem
    {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        public StringItem(string display, string value)
        {
            this.DisplayMember = display;
            this.ValueMember = value;
        }
        /// <summary>
        /// Returning DisplayMember means anything that formats the item as text shows its display
        /// text, not its value.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayMember;
        }
    }

    /// <summary>
    /// Same pattern as StringItem, with an int value.
    /// </summary>
    public class IntegerItem
    {
        public string DisplayMember { get; set; }
        public int ValueMember { get; set; }

        public IntegerItem(string display, int value)
        {
            this.DisplayMember = display;
            this.ValueMember = value;
        }
        public override string ToString()
        {
            return this.DisplayMember;
        }
    }
}
