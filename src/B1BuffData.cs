/*
 * Keeps buff entries and a flag that lets the table load run once. Both constructors call
 * LoadFromTable, which clears the flag on its first pass. Later calls then skip until
 * SetNeedUpdateFromTable(true) sets it again.
 */
using System.IO;


public class B1BuffData
{
    public class BuffInfo
    {
        public uint buffTableId;
        public long startTimeUTC;

        public BuffInfo()
        {
        }
    }

    bool _needUpdateFromTable = true;

    public B1BuffData()
    {
        LoadFromTable();
    }

    public B1BuffData(BinaryReader reader)
    {
        LoadFromTable();
    }

    public void SaveData(BinaryWriter writer)
    {
    }
	
    public void LoadFromTable()
    {
        if(GetNeedUpdateFromTable())
        {
            SetNeedUpdateFromTable(false);
        }
    }

    public bool GetNeedUpdateFromTable()
    {
        return _needUpdateFromTable;
    }

    public void SetNeedUpdateFromTable(bool needUpdate)
    {
        _needUpdateFromTable = needUpdate;
    }
}
