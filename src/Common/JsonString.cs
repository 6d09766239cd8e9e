/*
 * Wraps a string as a JSON value and turns it into JSON text by escaping it. Both ToString and
 * ToFormattedString give the same quoted output from ToJsonString.
 */
using UnityEngine;
using System.Security.Policy;
using System.Collections.Generic;
using System;
using System.Linq;
namespace FendaTo.Common

{
public class JsonString:JsonValue
    {
        private string _value;
        public JsonString(string value)
		{
            _value = value;
		}
        public string Value
        { get { return _value; } }
       
        public override string ToString()
        {
            return ToJsonString(_value);
        }
        public override string ToFormattedString()
        {
            return ToJsonString(_value);
        }

        static public string ToJsonString(string text, bool jsonEnds = true)
		{
			char[] chars = text.ToCharArray();
			List<string> jsonString = new List<string>();
			foreach (char c in chars)
			{
				if (c == '\b')
				{
					jsonString.Add("\\b");
				}
				else if (c == '\t')
				{
					jsonString.Add("\\t");
				}
				else if (c == '\n')
				{
					jsonString.Add("\\n");
				}
				else if (c == '\f')
				{
					jsonString.Add("\\f");
				}
				else if (c == '\r')
				{
					jsonString.Add("\\r");
				}
				else if (c == '\"')
				{
					jsonString.Add("\\" + c.ToString());
				}
				else if (c == '/')
				{
					jsonString.Add("\\" + c.ToString());
				}
				else if (c == '\\')
				{
					jsonString.Add("\\" + c.ToString());
				}
				else if (Convert.ToInt32(c) > 31)
				{
					jsonString.Add(c.ToString());
				}
			}

			// With jsonEnds false only the escaped body is returned, e.g. a"b gives a\"b rather
			// than "a\"b".
			if (jsonEnds)
			{
				return "\"" + string.Join(string.Empty, jsonString.ToArray()) + "\"";
			}
			else
			{
				return string.Join(string.Empty, jsonString.ToArray());
			}
		}
    }
}
