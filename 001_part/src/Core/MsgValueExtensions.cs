using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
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
            s = s.Trim();
            if (s.Length == 0)
            {
                return 0;
            }
            long l;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return l;
            }
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return (long)Math.Truncate(d);
            }
            bool b;
            if (bool.TryParse(s, out b))
            {
                return b ? 1 : 0;
            }
            throw new FormatException("ToLong: \"" + s + "\" is not a number");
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
            throw new FormatException("ToDouble: \"" + s + "\" is not a number");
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
            s = s.Trim();
            if (s.Length == 0)
            {
                return false;
            }
            bool b;
            if (bool.TryParse(s, out b))
            {
                return b;
            }
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d != 0;
            }
            throw new FormatException("ToBool: \"" + s + "\" is not a flag");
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

    /// <summary>Readable text of a value, for the log: dictionaries and lists as JSON, null as "null".</summary>
    public static string ToMsgString(this object value)
    {
        if (value is string)
        {
            return (string)value;
        }
        StringBuilder sb = new StringBuilder();
        Write(sb, value, 0);
        return sb.ToString();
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

    private const int MaxDepth = 32;

    private static void Write(StringBuilder sb, object value, int depth)
    {
        if (value == null)
        {
            sb.Append("null");
            return;
        }
        if (depth > MaxDepth)
        {
            sb.Append("...");
            return;
        }
        JToken token = value as JToken;
        if (token != null)
        {
            sb.Append(token.ToString(Formatting.None));
            return;
        }
        if (value is string)
        {
            WriteString(sb, (string)value);
            return;
        }
        if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
            return;
        }
        if (value is Enum)
        {
            sb.Append(value.ToString());
            return;
        }
        if (value is UnityEngine.Object)
        {
            sb.Append(value.ToString());
            return;
        }
        if (value is IFormattable)
        {
            sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            return;
        }
        IDictionary dict = value as IDictionary;
        if (dict != null)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                sb.Append(':');
                Write(sb, entry.Value, depth + 1);
            }
            sb.Append('}');
            return;
        }
        IEnumerable list = value as IEnumerable;
        if (list != null)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in list)
            {
                if (!first) sb.Append(',');
                first = false;
                Write(sb, item, depth + 1);
            }
            sb.Append(']');
            return;
        }
        sb.Append(value.ToString());
    }

    private static void WriteString(StringBuilder sb, string s)
    {
        sb.Append(JsonConvert.ToString(s));
    }
}
