// Stand-in for the value of Ufida.T.EAP.WebControls.DateDropDown, which no part holds: the date box's text, set and
// read by the pages both as a DateTime and as a string (an empty string clears the box).
using System;

namespace Ufida.T.EAP.WebControls
{
    public struct DateValue
    {
        private readonly string text;

        public DateValue(string text)
        {
            this.text = text ?? string.Empty;
        }

        /// <summary>The date that the text holds; DateTime.MinValue where it holds none.</summary>
        public static implicit operator DateTime(DateValue value)
        {
            DateTime date;
            return DateTime.TryParse(value.text, out date) ? date : DateTime.MinValue;
        }

        public static implicit operator DateValue(DateTime date)
        {
            return new DateValue(date.ToString("yyyy-MM-dd"));
        }

        public static implicit operator string(DateValue value)
        {
            return value.text ?? string.Empty;
        }

        public static implicit operator DateValue(string text)
        {
            return new DateValue(text);
        }

        public override string ToString()
        {
            return text ?? string.Empty;
        }
    }
}
