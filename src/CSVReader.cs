using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset from Resources. The first line names the columns; cells may be quoted
/// with "" to hold commas.
/// </summary>
public class CSVReader
{
    private static Regex cellPattern = new Regex("(?:^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)");

    /// <summary>
    /// One dictionary per row, column name to cell string, in column order.
    /// </summary>
    public static List<Dictionary<string, object>> Read(string path)
    {
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(path);
        string[] lines = data.text.Replace("\r", "").Split('\n');
        List<string> header = Split(lines[0]);

        for (int i = 1; i < lines.Length; i++)
        {
            if (string.IsNullOrEmpty(lines[i]))
                continue;

            List<string> cells = Split(lines[i]);
            Dictionary<string, object> row = new Dictionary<string, object>();
            for (int j = 0; j < header.Count && j < cells.Count; j++)
            {
                row[header[j]] = cells[j];
            }
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// A new T per row, each field named like a column (of any visibility) set from its cell.
    /// </summary>
    public static List<T> Read<T>(string path) where T : new()
    {
        List<T> list = new List<T>();
        foreach (Dictionary<string, object> row in Read(path))
        {
            T item = new T();
            foreach (KeyValuePair<string, object> cell in row)
            {
                FieldInfo fi = typeof(T).GetField(cell.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (fi != null)
                {
                    fi.SetValue(item, Convert.ChangeType(cell.Value, fi.FieldType));
                }
            }
            list.Add(item);
        }
        return list;
    }

    private static List<string> Split(string line)
    {
        List<string> cells = new List<string>();
        foreach (Match m in cellPattern.Matches(line))
        {
            string cell = m.Groups[1].Value;
            if (cell.StartsWith("\""))
            {
                cell = cell.Substring(1, cell.Length - 2).Replace("\"\"", "\"");
            }
            cells.Add(cell);
        }
        return cells;
    }
}
