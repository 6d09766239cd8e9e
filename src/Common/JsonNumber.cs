/*
 * Keeps a JSON number as its original text and converts it to int or float only when IntValue or
 * FloatValue is read, so ToString writes it back unchanged.
 */
using UnityEngine;

namespace FendaTo.Common

{
    public class JsonNumber : JsonValue
    {
        private string _value;
        internal JsonNumber(string value)
        { _value = value; }
        public JsonNumber(int value)
        :this(value.ToString())
        {}
        /// <summary>
        /// Invariant culture keeps the decimal point a dot on every locale, e.g. 1.5f becomes
        /// "1.5".
        /// </summary>
        public JsonNumber(float value):this(value.ToString(System.Globalization.CultureInfo.InvariantCulture))
        {}
        public int IntValue
        { get { return _value.ToInt(); } }
        public float FloatValue
        { get { return _value.ToFloat(); } }
        public override string ToString()
        {
            return _value;
        }

    }
}
