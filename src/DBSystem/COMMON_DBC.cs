/*
 * One configuration table. The text is tab separated: the first line names the record class's
 * public fields, each further line is one record whose columns are stored into those fields.
 * Records are kept in Dicts under their id field (or their first column when the class has no
 * id), so a lookup of a missing id gives null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace DBC
{
    public class COMMON_DBC
    {
        public Hashtable Dicts = new Hashtable();

        public COMMON_DBC(Type recordType, string text)
        {
            string[] lines = text.Split('\n');
            string[] names = lines[0].Split('\t');
            FieldInfo[] fields = new FieldInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                fields[i] = recordType.GetField(names[i]);
            }
            FieldInfo keyField = recordType.GetField("id") ?? fields[0];

            for (int line = 1; line < lines.Length; line++)
            {
                if (lines[line].Length == 0)
                {
                    continue;
                }
                string[] values = lines[line].Split('\t');
                object record = Activator.CreateInstance(recordType);
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i].SetValue(record, Parse(fields[i].FieldType, values[i]));
                }
                Dicts[keyField.GetValue(record)] = record;
            }
        }

        private static object Parse(Type type, string value)
        {
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(string[]))
            {
                return value.Split(',');
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public T Search_Index_EQU<T>(int id) where T : class
        {
            return Dicts[id] as T;
        }
    }
}
