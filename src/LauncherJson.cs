using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reader of the launcher config. Objects become Dictionary&lt;string, object&gt;, arrays
/// List&lt;object&gt;, numbers double, and true, false and null their .NET values. Malformed text
/// throws a FormatException.
/// </summary>
public static class LauncherJson
{
    /// <summary>
    /// Returns the root object, or null when the root is another value.
    /// </summary>
    public static Dictionary<string, object> ParseObject(string json)
    {
        int index = 0;
        // Anything but whitespace after the root value throws, so two concatenated objects are
        // rejected.
        object root = ParseValue(json, ref index);
        SkipWhitespace(json, ref index);
        if (index < json.Length) throw Error(index);
        // An array, string or number root still has to parse in full, but it gives null.
        return root as Dictionary<string, object>;
    }

    /// <summary>
    /// A number or bool comes back as its invariant text; a missing key or null gives null.
    /// </summary>
    public static string GetString(Dictionary<string, object> obj, string key)
    {
        if (!obj.TryGetValue(key, out object value) || value == null) return null;
        // Invariant culture keeps the dot, so a number 1.5 gives "1.5" in any locale. A bool gives
        // "True" or "False".
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static object ParseValue(string json, ref int index)
    {
        SkipWhitespace(json, ref index);
        if (index >= json.Length) throw Error(index);
        switch (json[index])
        {
            case '{': return ParseObjectBody(json, ref index);
            case '[': return ParseArray(json, ref index);
            case '"': return ParseString(json, ref index);
        }
        if (TryLiteral(json, ref index, "true")) return true;
        if (TryLiteral(json, ref index, "false")) return false;
        if (TryLiteral(json, ref index, "null")) return null;
        return ParseNumber(json, ref index);
    }

    private static Dictionary<string, object> ParseObjectBody(string json, ref int index)
    {
        var result = new Dictionary<string, object>();
        index++;
        SkipWhitespace(json, ref index);
        if (TryLiteral(json, ref index, "}")) return result;
        while (true)
        {
            SkipWhitespace(json, ref index);
            // Keys must be quoted strings. A closing brace after a comma also lands here, so a
            // trailing comma throws.
            if (index >= json.Length || json[index] != '"') throw Error(index);
            string key = ParseString(json, ref index);
            SkipWhitespace(json, ref index);
            if (!TryLiteral(json, ref index, ":")) throw Error(index);
            // A repeated key keeps its last value.
            result[key] = ParseValue(json, ref index);
            SkipWhitespace(json, ref index);
            if (TryLiteral(json, ref index, "}")) return result;
            if (!TryLiteral(json, ref index, ",")) throw Error(index);
        }
    }

    private static List<object> ParseArray(string json, ref int index)
    {
        var result = new List<object>();
        index++;
        SkipWhitespace(json, ref index);
        if (TryLiteral(json, ref index, "]")) return result;
        while (true)
        {
            // A trailing comma in an array reaches ParseValue at ']' and fails as a number.
            result.Add(ParseValue(json, ref index));
            SkipWhitespace(json, ref index);
            if (TryLiteral(json, ref index, "]")) return result;
            if (!TryLiteral(json, ref index, ",")) throw Error(index);
        }
    }

    private static string ParseString(string json, ref int index)
    {
        var result = new StringBuilder();
        index++;
        while (index < json.Length)
        {
            char c = json[index++];
            if (c == '"') return result.ToString();
            if (c != '\\')
            {
                result.Append(c);
                continue;
            }
            // A backslash as the last character ends the loop and is reported as an unterminated
            // string.
            if (index >= json.Length) break;
            char escape = json[index++];
            switch (escape)
            {
                case '"':
                case '\\':
                case '/': result.Append(escape); break;
                case 'b': result.Append('\b'); break;
                case 'f': result.Append('\f'); break;
                case 'n': result.Append('\n'); break;
                case 'r': result.Append('\r'); break;
                case 't': result.Append('\t'); break;
                case 'u':
                    // Exactly four hex digits. A surrogate pair arrives as two escapes, and
                    // appending both rebuilds the character.
                    if (index + 4 > json.Length ||
                        !ushort.TryParse(json.AsSpan(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ushort code))
                        throw Error(index);
                    result.Append((char)code);
                    index += 4;
                    break;
                default: throw Error(index - 1);
            }
        }
        // Reached only when the text ends before the closing quote.
        throw Error(index);
    }

    private static double ParseNumber(string json, ref int index)
    {
        // The number is the longest run of these characters, and only double.TryParse checks it,
        // so a lone '-' throws at its start.
        int start = index;
        while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0) index++;
        if (!double.TryParse(json.AsSpan(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            throw Error(start);
        return number;
    }

    private static bool TryLiteral(string json, ref int index, string literal)
    {
        // Near the end of the text, CompareOrdinal compares the shorter remainder, which never
        // equals the literal, so no bounds check is needed.
        if (string.CompareOrdinal(json, index, literal, 0, literal.Length) != 0) return false;
        index += literal.Length;
        return true;
    }

    private static void SkipWhitespace(string json, ref int index)
    {
        while (index < json.Length && char.IsWhiteSpace(json[index])) index++;
    }

    private static FormatException Error(int index)
    {
        return new FormatException("Некорректный JSON в позиции " + index);
    }
}
