// Stand-in for NGUI's Localization (3.0 style: Localization.instance.Get, currentLanguage). Loads the "Localization"
// text asset from Resources: CSV, first line "KEY,<language>,<language>...", then one key and its texts per line;
// quoted values may hold commas, doubled quotes and line breaks, and "\n" in a value is a line break.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInst;

    public static Localization instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (mInst == null)
                {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInst = go.AddComponent<Localization>();
                }
            }
            return mInst;
        }
    }

    string[] mLanguages;
    Dictionary<string, string[]> mTexts;
    int mColumn = 1;

    public string currentLanguage
    {
        get
        {
            Load();
            return mLanguages.Length > mColumn ? mLanguages[mColumn] : "English";
        }
        set
        {
            Load();
            // A language the data has no column for leaves the current one, as NGUI does when its file is missing.
            int col = System.Array.IndexOf(mLanguages, value);
            if (col > 0) mColumn = col;
        }
    }

    public string Get(string key)
    {
        Load();
        string[] row;
        if (key != null && mTexts.TryGetValue(key, out row) && row.Length > mColumn) return row[mColumn];
        return key;
    }

    void Load()
    {
        if (mTexts != null) return;
        mTexts = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;

        List<string[]> rows = ReadCSV(asset.text);
        if (rows.Count == 0) return;
        mLanguages = rows[0];
        for (int i = 1; i < rows.Count; ++i)
        {
            string[] row = rows[i];
            if (row.Length < 2 || string.IsNullOrEmpty(row[0])) continue;
            mTexts[row[0]] = row;
        }
    }

    static List<string[]> ReadCSV(string text)
    {
        List<string[]> rows = new List<string[]>();
        List<string> fields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') sb.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(sb.ToString().Replace("\\n", "\n")); sb.Length = 0; }
            else if (c == '\r') { }
            else if (c == '\n') { EndRow(rows, fields, sb); }
            else sb.Append(c);
        }
        EndRow(rows, fields, sb);
        return rows;
    }

    static void EndRow(List<string[]> rows, List<string> fields, StringBuilder sb)
    {
        fields.Add(sb.ToString().Replace("\\n", "\n"));
        sb.Length = 0;
        if (fields.Count > 1 || fields[0].Length > 0) rows.Add(fields.ToArray());
        fields.Clear();
    }
}
