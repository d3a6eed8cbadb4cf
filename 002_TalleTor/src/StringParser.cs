/*
 * Converts between a dictionary and a flat "key=value;" string held in one field, which UserString
 * and UserDictonary both read and write.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TalleTor
{
    //Пользовательский класс для работы со строкой, xml тега для хранения списка
    public class StringParser
    {
        private string fString = "";
        private string[] fSeparators = new string[] { "=", ";" };
        public StringParser(string value)
        {
            fString = value;
        }
        public string[] Separators()
        {
            return fSeparators;
        }
        //Достать из строки пользовательский словарь
        public IDictionary<string, string> UserDictonary
        {
            set
            {
                StringBuilder _sb = new StringBuilder();
                foreach (KeyValuePair<string, string> _kv in value)
                {
                    // Each pair ends with ";", so keys and values must not contain either
                    // separator, or the getter pairs the wrong tokens.
                    _sb.Append(_kv.Key + fSeparators[0] + _kv.Value + fSeparators[1]);
                }
                fString = _sb.ToString();
            }
            get
            {
                // Both separators split alike: "a=1;b=2;" gives a, 1, b, 2 and a trailing empty
                // token.
                string[] splited = fString.Split(fSeparators, StringSplitOptions.None);
                IDictionary<string, string> dictionary = new Dictionary<string, string>();

                // The bound Length - 1 drops that trailing token: with five tokens i is 0, then 2,
                // and an empty string gives no pairs.
                for (int i = 0; i < splited.Length - 1; i += 2) //Последним словом в строке должен быть разделитель
                {
                    // A repeated key makes Dictionary.Add throw.
                    dictionary.Add(splited[i], splited[i + 1]);
                }

                return dictionary;
            }
        }
        public string UserString
        {
            get { return (fString); }
            set { fString = value; }
        }
    }
}
