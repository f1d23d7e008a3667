/*
 * Keeps, for each data file name, the ordered list of that file's attributes with their parsed
 * types, built by AddAttribute calls in column order. Lookups by position or by name return the
 * type with DATA_VECTOR OR-ed in for vector attributes. They return DATA_NONE, or an empty string
 * for names, when the file or attribute is unknown.
 */
using System;
using System.Collections.Generic;
public class B1DataNodeTypeManager
{
    public B1DataNodeTypeManager()
    {
    }
    /// <summary>
    /// Each list keeps insertion order, so the index used by AttributeName and
    /// AttributeType(string, int) is the position of the matching AddAttribute call for that file.
    /// </summary>
    private Dictionary<string, List<KeyValuePair<string, B1DataNodeType>>> Files
        = new Dictionary<string, List<KeyValuePair<string, B1DataNodeType>>>();
    public Dictionary<string, List<KeyValuePair<string, B1DataNodeType>>> _Files
    {
        get
        {
            return Files;
        }
    }
    /// <summary>
    /// Each list is emptied before the dictionary is cleared, so lists reached earlier through
    /// _Files end up empty as well, not just detached.
    /// </summary>
    public void Clear()
    {
        foreach (var entry in Files)
        {
            entry.Value.Clear();
        }
        Files.Clear();
    }
    /// <summary>
    /// A duplicate attribute name is appended again rather than replacing the first, and the lookup
    /// by name then only ever sees the first entry.
    /// </summary>
    public void AddAttribute(string FileName, string AttributeName, string Type)
    {
        if (!Files.ContainsKey(FileName))
        {
            Files.Add(FileName, new List<KeyValuePair<string, B1DataNodeType>>());
        }
        List<KeyValuePair<string, B1DataNodeType>> attribute = Attribute(FileName);
        if (attribute != null)
        {
            attribute.Add(new KeyValuePair<string, B1DataNodeType>(AttributeName, new B1DataNodeType(Type)));
        }
    }
    private List<KeyValuePair<string, B1DataNodeType>> Attribute(string FileName)
    {
        if (Files.ContainsKey(FileName))
        {
            return Files[FileName];
        }
        return null;
    }
    /// <summary>
    /// Index is expected to be zero or more; only the upper bound is checked, and an index past the
    /// end yields string.Empty.
    /// </summary>
    public string AttributeName(string FileName, int Index)
    {
        if (Files.ContainsKey(FileName) && Files[FileName].Count > Index)
        {
            return Files[FileName][Index].Key;
        }
        return string.Empty;
    }
    public B1Enums.DataType AttributeType(string FileName, int Index)
    {
        if (Files.ContainsKey(FileName) && Files[FileName].Count > Index)
        {
            B1DataNodeType type = Files[FileName][Index].Value;
            if (type._IsVector)
            {
                return type._Type | B1Enums.DataType.DATA_VECTOR;
            }
            return type._Type;
        }
        return B1Enums.DataType.DATA_NONE;
    }
    public B1Enums.DataType AttributeType(string FileName, string AttributeName)
    {
        if (Files.ContainsKey(FileName))
        {
            var key = AttributeName;
            bool isFind = false;
            foreach (var pair in Files[FileName])
            {
                if (string.Equals(pair.Key, key))
                {
                    isFind = true;
                    break;
                }
            }

            // The scan above is needed because List.Find returns a default pair with a null Value
            // when nothing matches, and reading _IsVector on that would throw.
            if (isFind)
            {
                var element = Files[FileName].Find((x) => string.Equals(x.Key, key));
                B1DataNodeType type = element.Value;
                if (type._IsVector)
                {
                    return type._Type | B1Enums.DataType.DATA_VECTOR;
                }
                else
                {
                    return type._Type;
                }
            }
        }
        return B1Enums.DataType.DATA_NONE;
    }
}
