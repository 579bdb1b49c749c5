using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Conversions of message values: what the server sends (int, long, double, string, bool,
/// Dictionary&lt;string,object&gt;, List&lt;object&gt;) and config values (Newtonsoft JToken) to the
/// types the game reads them as. Numbers written as strings are read too ("12".ToInt()).
/// </summary>
public static class MsgValueExtensions
{
    public static int ToInt(this object value)
    {
        long l = ToLong(value);
        if (l < int.MinValue || l > int.MaxValue)
        {
            throw new OverflowException("ToInt: " + l + " does not fit in an int");
        }
        return (int)l;
    }

    /// <summary>The value as a whole number; fractions are cut off; null and "" are 0.</summary>
    public static long ToLong(this object value)
    {
        value = Unwrap(value);
        if (value == null)
        {
            return 0;
        }
        if (value is int) return (int)value;
        if (value is long) return (long)value;
        if (value is bool) return (bool)value ? 1 : 0;
        if (value is double || value is float || value is decimal)
        {
            return (long)Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
        if (value is Enum)
        {
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }
        string s = value as string;
        if (s != null)
        {
            long l;
            if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return l;
            }
            return (long)Math.Truncate(ParseNumber(s));
        }
        return Convert.ToInt64(value, CultureInfo.InvariantCulture);
    }

    public static float ToFloat(this object value)
    {
        return (float)ToDouble(value);
    }

    /// <summary>The value as a number; null and "" are 0.</summary>
    public static double ToDouble(this object value)
    {
        value = Unwrap(value);
        if (value == null)
        {
            return 0;
        }
        if (value is bool) return (bool)value ? 1 : 0;
        string s = value as string;
        if (s != null)
        {
            return ParseNumber(s);
        }
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The value as a flag: a bool as it is; "true"/"false" (any case); a number or a numeric
    /// string is true when it is not 0; null and "" are false.
    /// </summary>
    public static bool ToBool(this object value)
    {
        value = Unwrap(value);
        if (value == null)
        {
            return false;
        }
        if (value is bool)
        {
            return (bool)value;
        }
        string s = value as string;
        if (s != null)
        {
            return ParseNumber(s) != 0;
        }
        return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
    }

    /// <summary>
    /// The value as a message (object): a Dictionary&lt;string,object&gt; is returned as it is (not
    /// copied); a JObject or another dictionary is converted, its values made plain as messages
    /// have them. Null for null and for values that are not objects.
    /// </summary>
    public static Dictionary<string, object> ToMsg(this object value)
    {
        if (value == null)
        {
            return null;
        }
        Dictionary<string, object> msg = value as Dictionary<string, object>;
        if (msg != null)
        {
            return msg;
        }
        JObject jo = value as JObject;
        if (jo != null)
        {
            return (Dictionary<string, object>)FromJToken(jo);
        }
        IDictionary dict = value as IDictionary;
        if (dict != null)
        {
            msg = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in dict)
            {
                msg[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = entry.Value;
            }
            return msg;
        }
        return null;
    }

    /// <summary>Readable text of a value, for the log: dictionaries, lists and JSON as JSON, null as "null".</summary>
    public static string ToMsgString(this object value)
    {
        if (value is IDictionary || value is IList || value is JToken)
        {
            return JsonConvert.SerializeObject(value);
        }
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>Converts a JToken to plain values: objects to Dictionary&lt;string,object&gt;, arrays to List&lt;object&gt;, whole numbers to int (long when too big), other numbers to double.</summary>
    private static object FromJToken(JToken token)
    {
        if (token == null)
        {
            return null;
        }
        switch (token.Type)
        {
            case JTokenType.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    dict[p.Name] = FromJToken(p.Value);
                }
                return dict;
            case JTokenType.Array:
                List<object> list = new List<object>();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(FromJToken(item));
                }
                return list;
            case JTokenType.Integer:
                object v = ((JValue)token).Value;
                if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue)
                {
                    return (int)(long)v;
                }
                return v;
            case JTokenType.Float:
                return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                JValue jv = token as JValue;
                return jv != null ? jv.Value : token.ToString();
        }
    }

    /// <summary>A number written as a string: "" is 0, "true"/"false" are 1/0.</summary>
    private static double ParseNumber(string s)
    {
        s = s.Trim();
        if (s.Length == 0)
        {
            return 0;
        }
        double d;
        if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return d;
        }
        bool b;
        if (bool.TryParse(s, out b))
        {
            return b ? 1 : 0;
        }
        throw new FormatException("\"" + s + "\" is not a number");
    }

    /// <summary>The plain value of a JValue; anything else as it is.</summary>
    private static object Unwrap(object value)
    {
        JValue jv = value as JValue;
        if (jv != null)
        {
            return jv.Value;
        }
        return value;
    }
}
