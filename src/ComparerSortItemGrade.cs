using System.Collections.Generic;

/// <summary>
/// Orders item inventory indexes (B1GameClient.ItemInven.GetItem) by the items' grade, highest
/// first; within a grade by grade-plus level, then level (both highest first), then table id,
/// then inventory order.
/// </summary>
public class ComparerSortItemGrade : IComparer<int>
{
	public int Compare(int x, int y)
	{
		B1ItemInvenData itemInven = MonoSingleton<B1GameClient>.Instance.ItemInven;
		B1ItemData itemX = itemInven.GetItem(x);
		B1ItemData itemY = itemInven.GetItem(y);

		if (itemX == null || itemY == null)
		{
			return x.CompareTo(y);
		}

		int result = itemY.GetGrade().CompareTo(itemX.GetGrade());
		if (result != 0)
			return result;

		result = itemY.GetGradePlusLevel().CompareTo(itemX.GetGradePlusLevel());
		if (result != 0)
			return result;

		result = itemY.GetLevel().CompareTo(itemX.GetLevel());
		if (result != 0)
			return result;

		result = itemX.GetTableId().CompareTo(itemY.GetTableId());
		if (result != 0)
			return result;

		return x.CompareTo(y);
	}
}
