/*
 * Converts one setting between its object value and an XML Setting element. Write picks a Type
 * name from the value's runtime type and stores either the text or Item children. Read switches on
 * that Type name to rebuild the value. The two work as a pair, and an unknown or missing Type is
 * read back as plain text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace branolix.m.Sdk
{
    /// <summary>
    /// Reads and writes a setting's value as a Setting element whose Type attribute names the
    /// value type.
    /// </summary>
    internal static class SettingValue
    {
        internal static object Read(XElement element)
        {
            string text = element.Value;
            // A missing Type attribute casts to null and falls to the default case, which gives
            // the raw text.
            switch ((string)element.Attribute("Type"))
            {
                case "bool": return XmlConvert.ToBoolean(text);
                case "int": return XmlConvert.ToInt32(text);
                case "double": return XmlConvert.ToDouble(text);
                case "color": return ReadColor(text);
                // Without a Values attribute, the current value is its own only choice: the text
                // "Red" gives Values ["Red"].
                case "enum": return new EnumValue { Value = text, Values = ((string)element.Attribute("Values") ?? text).Split(',') };
                case "file": return new FilePath { Path = text };
                // ToDictionary throws when two Items have the same Key or when an Item has no Key.
                case "dictionary": return element.Elements("Item").ToDictionary(item => (string)item.Attribute("Key"), item => item.Value);
                case "list": return element.Elements("Item").Select(item => item.Value).ToList();
                default: return text;
            }
        }

        // Kept apart so that only a colour value loads the WPF types.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReadColor(string text)
        {
            return (Color)ColorConverter.ConvertFromString(text);
        }

        internal static XElement Write(string key, string group, object value)
        {
            var element = new XElement("Setting", new XAttribute("Key", key));
            if (group != null)
                element.Add(new XAttribute("Group", group));

            // text starts as ToString, which the string, enum, file and colour cases keep. The
            // bool and numeric cases replace it with the culture-independent XmlConvert form, so
            // 1.5 is written as "1.5" in any locale.
            string type, text = value.ToString();
            if (value is bool)
                (type, text) = ("bool", XmlConvert.ToString((bool)value));
            else if (value is int)
                (type, text) = ("int", XmlConvert.ToString((int)value));
            else if (value is double)
                (type, text) = ("double", XmlConvert.ToString((double)value));
            else if (value is string)
                type = "string";
            else if (value is EnumValue)
            {
                type = "enum";
                element.Add(new XAttribute("Values", string.Join(",", ((EnumValue)value).Values)));
            }
            else if (value is FilePath)
                type = "file";
            else if (value is Dictionary<string, string>)
            {
                type = "dictionary";
                foreach (var pair in (Dictionary<string, string>)value)
                    element.Add(new XElement("Item", new XAttribute("Key", pair.Key), pair.Value));
            }
            else if (value is List<string>)
            {
                type = "list";
                foreach (var item in (List<string>)value)
                    element.Add(new XElement("Item", item));
            }
            else
                type = "color"; // a Color's text is its #AARRGGBB form

            element.Add(new XAttribute("Type", type));
            // Dictionary and list values were already written as Item children, so they get no
            // text of their own.
            if (type != "dictionary" && type != "list")
                element.Add(text);
            return element;
        }
    }
}
