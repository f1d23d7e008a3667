using System;
public class B1DataNodeType
{
    private B1Enums.DataType Type = B1Enums.DataType.DATA_NONE;
    private bool IsVector = false;
    static System.Collections.Generic.Dictionary<string, int> bcs;

    public B1DataNodeType()
    {
    }
    public B1DataNodeType(string newType)
    {
        string lower = newType.ToUpper().Trim();
        int vidx = lower.IndexOf(":V");
        IsVector = vidx > -1 ? true : false;
        if (IsVector)
        {
            lower = lower.Substring(0, vidx);
        }
        switch (lower)
        {
            case "U16":
                Type = B1Enums.DataType.DATA_U16;
                break;
            case "U32":
                Type = B1Enums.DataType.DATA_U32;
                break;
            case "U64":
                Type = B1Enums.DataType.DATA_U64;
                break;
            case "INT16":
                Type = B1Enums.DataType.DATA_INT16;
                break;
            case "INT32":
                Type = B1Enums.DataType.DATA_INT32;
                break;
            case "INT64":
                Type = B1Enums.DataType.DATA_INT64;
                break;
            case "FLOAT":
                Type = B1Enums.DataType.DATA_FLOAT;
                break;
            case "BOOL":
                Type = B1Enums.DataType.DATA_BOOL;
                break;
            case "STRING":
                Type = B1Enums.DataType.DATA_STRING;
                break;
        }
    }
    public B1Enums.DataType _Type
    {
        get
        {
            return Type;
        }
    }
    public bool _IsVector
    {
        get
        {
            return IsVector;
        }
    }
}
