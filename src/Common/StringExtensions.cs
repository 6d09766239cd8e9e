namespace FendaTo.Common
{
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

    /// <summary>
    /// Extension helpers for parsing and converting strings. Most methods throw on a null receiver;
    /// only Capitalize, StripRichText and the To* converters accept null or empty input.
    /// </summary>
    public static class StringExtensions
    {
        #region Methods

        /// <summary>
        /// Determines if the value starts with any of the givne texts.
        /// </summary>
        /// <returns><c>true</c> if value starts with any of the provided texts; otherwise, <c>false</c>.</returns>
        /// <param name="value">Value.</param>
        /// <param name="checks">Checks.</param>
        public static bool StartsWithAny(this string value, params string[] checks)
        {
            // An empty checks array returns false. An empty string among the checks always
            // matches, because every string starts with "".
            foreach (string c in checks)
            {
                if (value.StartsWith(c)) return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the value ends with any of the provided texts.
        /// </summary>
        /// <returns><c>true</c> if value ends with any of the provided texts; otherwise, <c>false</c>.</returns>
        /// <param name="value">Value.</param>
        /// <param name="checks">Checks.</param>
        public static bool EndsWithAny(this string value, params string[] checks)
        {
            // An empty string among the checks always matches, because every string ends with "".
            foreach (string c in checks)
            {
                if (value.EndsWith(c)) return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a list into a delimited string.
        /// </summary>
        /// <returns>The delimited string.</returns>
        /// <param name="list">The list.</param>
        /// <param name="delimiter">The delimiter.</param>
        public static string ToDelimitedString(this List<string> list, string delimiter = ",")
        {
            // Copies the list to an array so both overloads share one joining rule.
            return ToDelimitedString(list.ToArray(), delimiter);
        }

        /// <summary>
        /// Converts an array into a delimited string.
        /// </summary>
        /// <returns>The delimited string.</returns>
        /// <param name="array">The array.</param>
        /// <param name="delimiter">The delimiter.</param>
        public static string ToDelimitedString(this string[] array, string delimiter = ",")
        {
            var str = string.Empty;
            // The delimiter goes only between items, so {"a","b","c"} with "," gives "a,b,c", and
            // an empty array gives an empty string.
            for(int i = 0, n = array.Length; i < n; i++)
            {
                str += array[i];
                if(i < n -1) str += delimiter;
            }

            return str;
        }

        /// <summary>
        /// Capitalizes the first chacacter of the given string.
        /// </summary>
        /// <returns>The string with its first letter capitalized.</returns>
        /// <param name="s">A string.</param>
        public static string Capitalize(this string s)
        {
            var output = s;
            // Only the first character changes; the rest keeps its case, so "hELLO" becomes
            // "HELLO". ToUpper uses the current culture.
            if (!IsNullOrEmpty(output)) output = output[0].ToString().ToUpper() + output.Substring(1);

            return output;
        }

        /// <summary>
        /// Strips the given string of the provided characters.
        /// </summary>
        /// <returns>The strip.</returns>
        /// <param name="s">String to be stripped.</param>
        /// <param name="chars">Characters to be stripped.</param>
        public static string Strip(this string s, params char[] chars)
        {
            // Removes every occurrence of each character, not just leading or trailing ones.
            foreach (char c in chars)
            s = s.Replace(c.ToString(), string.Empty);

            return s;
        }

        /// <summary>
        /// Strips the start of the provided text.
        /// </summary>
        /// <returns>The start.</returns>
        /// <param name="value">The string to check.</param>
        /// <param name="trim">The string to trim.</param>
		public static string TrimStart(this string value, string trim)
        {
            // Removes exactly one leading copy of trim, and only when the value really starts with
            // it. "abab".TrimStart("ab") gives "ab".
            if (!IsNullOrEmpty(trim) && value.StartsWith(trim))
            {
                for (int i = 0; i < trim.Length; i++)
                { 
                    // Removing one character per pass, trim.Length times, leaves the same result
                    // as a single Remove(0, trim.Length).
                    value = value.Remove(0, 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Strips the end of the provided text.
        /// </summary>
        /// <returns>The end.</returns>
        /// <param name="value">The string to check.</param>
        /// <param name="trim">The string to trim.</param>
		public static string TrimEnd(this string value, string trim)
        {
            // Removes exactly one trailing copy. "file.txt.txt".TrimEnd(".txt") gives "file.txt".
            if(!IsNullOrEmpty(trim) && value.EndsWith(trim))
            {
                // For "name.txt" and ".txt" the index is 8 - 4 = 4, which keeps "name".
                int index = value.Length - trim.Length;
                value = value.Remove(index);
            }

            return value;
        }

        /// <summary>
        /// Strips the rich text off the string.
        /// </summary>
        /// <returns>The string without rich text.</returns>
        /// <param name="s">A string.</param>
        public static string StripRichText(this string s)
        {
            // Null and empty input both return an empty string, not null.
            if (string.IsNullOrEmpty(s)) return string.Empty;

            var input = s;
            var output = string.Empty;

            for (int i = 0; i < input.Length; i++)
            {
                while (i < input.Length && input[i] == '<')
                {
                    // Scans forward from the '<' to the first '>' and resumes just past it, so
                    // "a<b>c" gives "ac".
                    int n = i;

                    for (n = i; n < input.Length; n++)
                    {
                        if (input[n] == '>')
                        {
                            // Steps past the '>' so it is not copied to the output.
                            n++;
                            break;
                        }
                        else if (n >= input.Length)
                            n = i;
                    }

                    // With no closing '>', n reaches the end of the input and everything from the
                    // '<' onward is dropped.
                    i = n;
                }

                // Stops when a tag closes at the last character, so no index past the end is read.
                if (i >= input.Length)
                    break;

                output += input[i];
            }

            // Both the input and the stripped result are written to the Unity log on every call.
            Debug.Log(input);
            Debug.Log(output);

            return output;
        }

        /// <summary>
        /// Determines if the string is null or empty.
        /// </summary>
        /// <returns><c>true</c> if this instance is <c>null</c> or empty; otherwise, <c>false</c>.</returns>
        /// <param name="value">The string value.</param>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Converters the string into an int. Returns zero if the string cannot be parsed.
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="value">The string value to convert.</param>
        public static int ToInt(this string value)
        {
            // Zero is returned both for unparseable text and for a real "0", so callers cannot
            // tell the two apart.
            return ToInt(value, 0);
        }

        /// <summary>
        /// Converters the string into an int. Returns the default value if the string cannot be parsed.
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="value">The string value to convert.</param>
        /// <param name="defaultValue">The default value to return if conversion fails.</param>
        public static int ToInt(this string value, int defaultValue)
        {
            if (value.IsNullOrEmpty()) return defaultValue;

            var n = 0;
            // TryParse uses the current culture and accepts surrounding whitespace and a leading
            // sign.
            var b = int.TryParse(value, out n);

            return b ? n : defaultValue;
        }

        /// <summary>
        /// Converters the string into a float. Uses floats and singles interchangeably. (Returns zero if conversion fails)
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="value">The string value to convert.</param>
        public static float ToFloat(this string value)
        {
            return ToFloat(value, 0);
        }

        /// <summary>
        /// Converters the string into a float. Uses floats and singles interchangeably. (Returns default value if conversion fails)
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="value">The string value to convert.</param>
        /// <param name="defaultValue">The default value to return if conversion fails.</param>
        public static float ToFloat(this string value, float defaultValue)
        {
            if (value.IsNullOrEmpty()) return defaultValue;

            var n = 0f;
            // Reads "1.5" the same in every culture; text the invariant culture rejects, such as
            // "1,5" where ',' is the decimal separator, is read in the current culture.
            var b = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out n) || float.TryParse(value, out n);

            return b ? n : defaultValue;
        }

        /// <summary>
        /// Converters the string into a float. Uses floats and singles interchangeably. (Returns zero if conversion fails)
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="value">The string value to convert.</param>
        public static float ToSingle(this string value)
        {
            return ToSingle(value, 0);
        }

        /// <summary>
        /// Converters the string into a float. Uses floats and singles interchangeably. (Returns default value if conversion fails)
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="value">The string value to convert.</param>
        /// <param name="defaultValue">The default value to return if conversion fails.</param>
        public static float ToSingle(this string value, float defaultValue)
        {
            // Same behaviour as ToFloat; float and Single are the same type.
            if (value.IsNullOrEmpty()) return defaultValue;

            var n = 0f;
            var b = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out n) || float.TryParse(value, out n);

            return b ? n : defaultValue;
        }

        /// <summary>
        /// Converters the string into a bool. Returns false if the string cannot be parsed.
        /// </summary>
        /// <returns>The bool.</returns>
        /// <param name="value">The string to be converted.</param>
        public static bool ToBool(this string value)
        {
            return ToBool(value, false);
        }

        /// <summary>
        /// Converters the string into a bool. Returns the default value if the string cannot be parsed.
        /// </summary>
        /// <returns>The bool.</returns>
        /// <param name="value">The string value to convert.</param>
        /// <param name="defaultValue">The default value to return if conversion fails.</param>
        public static bool ToBool(this string value, bool defaultValue)
        {
            if (value.IsNullOrEmpty()) return defaultValue;

            var n = false;
            // Accepts only "true" or "false", in any letter case. "1" and "yes" fall back to the
            // default.
            var b = bool.TryParse(value, out n);

            return b ? n : defaultValue;
        }

        /// <summary>
        /// Converts the given string into a string with quotes around it. Should be used to add quotation marks to strings before saving. "value"
        /// </summary>
        /// <returns>The quoted string.</returns>
        /// <param name="value">The string to be converted.</param>
        public static string ToQuotedString(this string value)
        {
            // Quotes already inside the value are not escaped, so quoted input cannot be split
            // again unambiguously.
            return '"' + value + '"';
        }


        /// <summary>
        /// Parses text such as "(1.5, 2)". Only digits, '.' and '-' are kept in each part, so
        /// exponents are dropped.
        /// </summary>
        public static Vector2 ToVector2(this string value)
        {
            string[] _arr = value.Split(',');

            for (int i = 0; i < _arr.Length; i++)
            {
                var newstr = string.Empty;
                foreach (char c in _arr[i].ToCharArray())
                {
                    if (char.IsNumber(c) || object.Equals(c, '.') || object.Equals(c, '-')) newstr += c;
                }
                _arr[i] = newstr;
            }

            // Needs at least two comma-separated parts, otherwise indexing throws. A part emptied
            // by filtering becomes 0.
            return new Vector2(ToFloat(_arr[0]), ToFloat(_arr[1]));
        }

        public static Vector3 ToVector3(this string value)
        {
            string[] _arr = value.Split(',');

            for (int i = 0; i < _arr.Length; i++)
            {
                var newstr = string.Empty;
                foreach (char c in _arr[i].ToCharArray())
                {
                    if (char.IsNumber(c) || object.Equals(c, '.') || object.Equals(c, '-')) newstr += c;
                }
                _arr[i] = newstr;
            }

            // Needs at least three comma-separated parts.
            return new Vector3(ToFloat(_arr[0]), ToFloat(_arr[1]), ToFloat(_arr[2]));
        }

        public static Color ToColor(this string value)
        {
            string[] _arr = value.Split(',');

            for (int i = 0; i < _arr.Length; i++)
            {
                var newstr = string.Empty;
                foreach (char c in _arr[i].ToCharArray())
                {
                    if (char.IsNumber(c) || object.Equals(c, '.') || object.Equals(c, '-')) newstr += c;
                }
                _arr[i] = newstr;
            }

            // Needs four parts, r, g, b and a, so "RGBA(1, 0, 0, 1)" works but a three-part string
            // throws.
            return new Color(ToFloat(_arr[0]), ToFloat(_arr[1]), ToFloat(_arr[2]), ToFloat(_arr[3]));
        }

        /// <summary>
        /// Returns default(T) for unknown names and for numbers that parse but match no defined
        /// member. Matching is case-sensitive.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct
        {
            try
            {
                T n = (T)System.Enum.Parse(typeof(T), value);

                // Enum.Parse accepts any numeric string, so this check rejects values such as "99"
                // that name no member.
                if (!System.Enum.IsDefined(typeof(T), n))
                    return default(T);

                return n;
            }
            catch
            {
                Debug.LogWarning(value + " is not a value of the given enum.");
                return default(T);
            }
        }

        #endregion
    }
}
