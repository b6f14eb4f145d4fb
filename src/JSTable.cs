/*
 * Keeps a table as a list of string-keyed dictionaries. It is filled either from a JSON document,
 * where each top-level child becomes one row, or from rows handed in directly. FindRecord scans
 * the rows in order for the first whose field matches by its string form.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class JSTable
{
    private List<Dictionary<string, object>> _rows;
    public JSTable()
    {
        _rows = new List<Dictionary<string, object>>();
    }

    public JSTable(string content)
    {
        _rows = new List<Dictionary<string, object>>();
        // An empty string leaves the table empty instead of reaching the parser.
        if (content != string.Empty)
        {
            Load(content);
        }
    }

    public List<Dictionary<string, object>> rows
    {
        get { return _rows; }
    }

    public void Load(string content)
    {
        _rows.Clear();
        JSONNode root = JSON.Parse(content);
        foreach (JSONNode obj in root.Childs)
        {
            // Each child of the root is read as a JSON object and turned into one row, in document
            // order.
            _rows.Add(obj.AsObject.GetData());
        }
    }

    public void Load(List<Dictionary<string, object>> Rows)
    {
        _rows.Clear();
        // The rows are added by reference, so later edits to the caller's dictionaries show up
        // here.
        _rows.AddRange(Rows);
    }

    public void AddRow( Dictionary<string, object> row )
    {
        _rows.Add(row);
    }

    public void AddKeyRow( string key, object value )
    {
        Dictionary<string, object> row = new Dictionary<string, object>();
        row["key"] = key;
        row["value"] = value;
        _rows.Add(row);
    }

    public void AddKeyRow(string key, object value1, object value2)
    {
        Dictionary<string, object> row = new Dictionary<string, object>();
        row["key"] = key;
        row["value1"] = value1;
        row["value2"] = value2;
        _rows.Add(row);
    }

    public Dictionary<string, object> FindRecord(string key, object value)
    {
        foreach( Dictionary<string,object> row in _rows )
        {
            // Both sides compare as strings, so an int 5 matches "5". Every row scanned must
            // contain key, and value must be non-null.
            if( row[key].ToString() == value.ToString() )
            {
                return row;
            }
        }
        return null;
    }

    public static Dictionary<string, object> MakeRow(string content)
    {
        return JSON.Parse(content).AsObject.GetData();
    }
    public static JSONNode MakeRowAsNode(string content)
    {
        return JSON.Parse(content);
    }
}
