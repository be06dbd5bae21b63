// Stand-in for MvvmCross (MvvmCross.Binding.Parse): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MvvmCross.Exceptions;

namespace MvvmCross.Binding.Parse
{
    public class MvxSerializableBindingDescription
    {
        public string TargetName { get; set; }

        public string Path { get; set; }

        public string Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object FallbackValue { get; set; } = MvxBindingConstant.UnsetValue;

        public MvxBindingMode Mode { get; set; }
    }

    // Parses the Swiss binding syntax of an MvxBind attribute, e.g.
    // "Text Username, Mode=TwoWay; Click SignInCommand; Visibility IsBusy, Converter=Visibility, ConverterParameter=x".
    // Values may be 'quoted' or "quoted", numbers (long/double), true/false, null or bare words.
    public static class MvxSwissBindingParser
    {
        public static IList<MvxSerializableBindingDescription> Parse(string text)
        {
            var descriptions = new List<MvxSerializableBindingDescription>();
            foreach (var clause in SplitTopLevel(text ?? string.Empty, ';'))
            {
                var trimmed = clause.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }

                var nameEnd = 0;
                while (nameEnd < trimmed.Length && !char.IsWhiteSpace(trimmed[nameEnd]))
                {
                    nameEnd++;
                }

                var description = new MvxSerializableBindingDescription { TargetName = trimmed.Substring(0, nameEnd), Path = string.Empty };
                var parts = SplitTopLevel(trimmed.Substring(nameEnd), ',');
                for (var i = 0; i < parts.Count; i++)
                {
                    var part = parts[i].Trim();
                    var equals = IndexOfTopLevel(part, '=');
                    if (equals < 0)
                    {
                        if (i != 0)
                        {
                            throw new MvxException("Binding: unexpected '{0}' in '{1}'", part, trimmed);
                        }

                        description.Path = part;
                        continue;
                    }

                    var key = part.Substring(0, equals).Trim();
                    var value = part.Substring(equals + 1).Trim();
                    switch (key)
                    {
                        case "Path":
                            description.Path = Unquote(value);
                            break;
                        case "Converter":
                            description.Converter = Unquote(value);
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = ParseValue(value);
                            break;
                        case "FallbackValue":
                            description.FallbackValue = ParseValue(value);
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), Unquote(value), true);
                            break;
                        // Keys other than these five throw here, including CommandParameter, which
                        // MvvmCross's Swiss parser accepts.
                        default:
                            throw new MvxException("Binding: unknown key '{0}' in '{1}'", key, trimmed);
                    }
                }

                descriptions.Add(description);
            }

            return descriptions;
        }

        private static object ParseValue(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
            {
                return Unquote(value);
            }

            if (value == "null")
            {
                return null;
            }

            if (bool.TryParse(value, out var boolean))
            {
                return boolean;
            }

            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer))
            {
                return integer;
            }

            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var real))
            {
                return real;
            }

            return value;
        }

        private static string Unquote(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
            {
                var inner = new StringBuilder();
                for (var i = 1; i < value.Length - 1; i++)
                {
                    if (value[i] == '\\' && i + 1 < value.Length - 1)
                    {
                        i++;
                    }

                    inner.Append(value[i]);
                }

                return inner.ToString();
            }

            return value;
        }

        private static List<string> SplitTopLevel(string text, char separator)
        {
            var parts = new List<string>();
            var start = 0;
            var index = 0;
            while (true)
            {
                var next = IndexOfTopLevel(text.Substring(index), separator);
                if (next < 0)
                {
                    parts.Add(text.Substring(start));
                    return parts;
                }

                parts.Add(text.Substring(start, index + next - start));
                index += next + 1;
                start = index;
            }
        }

        // Position of the separator outside quotes and brackets, or -1.
        private static int IndexOfTopLevel(string text, char separator)
        {
            var depth = 0;
            var quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '(' || c == '[' || c == '{')
                {
                    depth++;
                }
                else if (c == ')' || c == ']' || c == '}')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
