using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SaveGameTests
{
	[Fact]
	public void NewGameStartsFromPlayerInfoTable()
	{
		GameRun.NewPlayer();
		// The save has to be loaded before the start values can be read.
		GameRun.Client.Load();

		B1DataNode info = B1DataNodeHelper.GetPlayerInfoTable();
		B1GameClient client = GameRun.Client;
		Assert.Equal(B1DataNodeHelper.GetPlayerInfoStartGold(info), client.Player.GetGold());
		Assert.Equal(B1DataNodeHelper.GetPlayerInfoStartCash(info), client.Player.GetCash());
		var heroes = new List<uint>();
		client.CharInven.GetCharacterAllTableIds(heroes);
		// Both lists are sorted, so the order of the start heroes does not matter.
		Assert.Equal(B1DataNodeHelper.GetPlayerInfoStartCharacterIDList(info).OrderBy(id => id), heroes.OrderBy(id => id));
		// Only the first team slot is checked.
		Assert.Equal(B1DataNodeHelper.GetPlayerInfoStartTeamCharacterIDList(info)[0], client.Player.GetTeamCharacterTableId(0));
		Assert.Equal(B1DataNodeHelper.GetPlayerInfoStartInvenExtendLevel(info), client.ItemInven.GetExtendLevel());
		uint[] startItems = B1DataNodeHelper.GetPlayerInfoStartInvenItemTableIdList(info);
		foreach (uint tableId in startItems)
			Assert.Contains(Items(client), item => item.Item1 == tableId);
	}

	[Fact]
	public void APlayedGameComesBackTheSameAfterSaveAndLoad()
	{
		GameRun.NewPlayer();
		B1GameClient client = GameRun.Client;
		client.Load();
		var results = new List<B1GameResultCode>();
		client.TryCharacterBuyAsync(4, result => results.Add(result));
		client.TryGacha(1, false, (result, items) => results.Add(result));
		// Assert.All passes on an empty list, so the hero check below is what shows that the buy
		// took effect.
		Assert.All(results, result => Assert.Equal(B1GameResultCode.Success, result));
		var heroes = new List<uint>();
		client.CharInven.GetCharacterAllTableIds(heroes);
		Assert.Contains(4u, heroes);
		var before = (client.Player.GetGold(), client.Player.GetCash(), Heroes(client), Items(client));

		GameRun.Restart();
		// Restart replaces the client, so it has to be read again.
		client = GameRun.Client;
		client.Load();

		var after = (client.Player.GetGold(), client.Player.GetCash(), Heroes(client), Items(client));
		Assert.Equal(before.Item1, after.Item1);
		Assert.Equal(before.Item2, after.Item2);
		Assert.Equal(before.Item3, after.Item3);
		Assert.Equal(before.Item4, after.Item4);
	}

	static List<(uint, int, int)> Heroes(B1GameClient client) =>
		client.CharInven.GetCharacters().Select(c => (c.GetTableId(), c.GetLevel(), c.GetEquippedItemCount())).OrderBy(h => h.Item1).ToList();

	static List<(uint, int, int, int)> Items(B1GameClient client) =>
		Enumerable.Range(0, client.ItemInven.GetItemCount()).Select(client.ItemInven.GetItem)
			.Select(i => (i.GetTableId(), i.GetStackCount(), i.GetLevel(), i.GetEnchantLevel())).OrderBy(i => i).ToList();
}
