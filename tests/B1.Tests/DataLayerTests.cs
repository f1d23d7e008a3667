using System.IO;
using UnityEngine;
using Xunit;

public class DataLayerTests
{
	[Fact]
	public void TablesLoadThroughResourcesAndAnswerTypedAndPathQueries()
	{
		string saved = EngineHost.ResourcesPath;
		try
		{
			EngineHost.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Data", "Tables");
			B1DataContainer.Instance.Reload();

			B1DataNode gacha = B1DataNodeHelper.GetGachaTableNode(2);
			Assert.Equal(2700, B1DataNodeHelper.GetGachaTablePrice(gacha));
			Assert.Equal(new[] { 0, 80, 20 }, B1DataNodeHelper.GetGachaTableItemGradeRatioList(gacha));
			Assert.Null(B1DataNodeHelper.GetGachaTableNode(3));

			// PlayerInfoTable has only two lines: it gets no root, so its getters answer defaults.
			Assert.NotSame(B1DataContainer.Instance.GetRootNode("PlayerInfoTable"), B1DataContainer.Instance.GetRootNode("PlayerInfoTable"));
			Assert.Same(B1DataContainer.Instance.GetRootNode("GachaTable"), B1DataContainer.Instance.GetRootNode("GachaTable"));
		}
		finally
		{
			EngineHost.ResourcesPath = saved;
			B1DataContainer.Instance.Reload();
		}
	}
}
