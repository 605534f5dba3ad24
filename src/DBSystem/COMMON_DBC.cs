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
            string[] lines = text.TrimStart('\uFEFF').Split('\n');
            string[] names = lines[0].TrimEnd('\r').Split('\t');
            FieldInfo[] fields = new FieldInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                fields[i] = recordType.GetField(names[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
            }
            FieldInfo keyField = recordType.GetField("id") ?? fields[0];

            for (int line = 1; line < lines.Length; line++)
            {
                string row = lines[line].TrimEnd('\r');
                if (row.Trim().Length == 0)
                {
                    continue;
                }
                string[] values = row.Split('\t');
                object record = Activator.CreateInstance(recordType);
                for (int i = 0; i < fields.Length && i < values.Length; i++)
                {
                    if (fields[i] != null)
                    {
                        fields[i].SetValue(record, Parse(fields[i].FieldType, values[i]));
                    }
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
            if (value.Trim().Length == 0)
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(bool))
            {
                return value.Trim() == "1" || value.Trim().ToLowerInvariant() == "true";
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public T Search_Index_EQU<T>(int id) where T : class
        {
            return Dicts[id] as T;
        }
    }
}
