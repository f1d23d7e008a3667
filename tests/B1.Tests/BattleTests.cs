using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game scene: the prologue tutorial battle and adventure stages (won, lost, given up), played
/// through the handlers the scene's controls are bound to; then the rules the battle rests on.
/// </summary>
public class BattleTests
{
	[Fact]
	public void Prologue_NewPlayerPlaysTheTutorialBattleAndReachesTheLobby()
	{
		GameRun.NewPlayer();
		GameRun.Tap("B1Login.OnClickStart");
		Assert.True(GameRun.RunUntilScene("GameScene", 10f));
		Assert.Equal(B1Enums.GameMode.GAMEMODE_TUTORIAL, B1SceneDataBridge.Instance.startGameMode);
		Assert.Equal(3, Heroes().Length);

		using (var log = new EngineLog())
		{
			// The intros wait for a tap on their screen, each prompt for one on the touch screen;
			// auto battle is offered from step 8 on.
			for (float t = 0; t < 120f && EngineHost.ActiveScene == "GameScene"; t += 1f)
			{
				B1UIGameSceneTutorialIdentity tutorial = B1ObjectHelper.gGameController.tutorialIdentity;
				B1PlayerMoveController move = B1ObjectHelper.gMoveController;
				if (tutorial.IntroScreen.introBackground.IsVisible)
					GameRun.Tap("B1IntroScreen.OnClickScreen");
				else if (tutorial.touchScreenCallback != null)
					GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_TutorialScreen");
				else if (move._autoBattleBtn.IsVisible && !move.GetAutoBattle())
					GameRun.Tap("B1PlayerMoveController.OnClickAutoBattle");
				else
					GameRun.Run(1f);
				if (EngineHost.ActiveScene == "GameScene")
					log.AssertNoErrors();
			}
		}

		Assert.Equal("LobbyScene", EngineHost.ActiveScene);
		Assert.True(GameRun.Client.Tutorial.GetTutorialCompleted(1));
		// The prologue is saved: the next start goes straight to the lobby.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		Assert.True(GameRun.Client.Tutorial.GetTutorialCompleted(1));
	}

	[Fact]
	public void AdventureStage_WonWithAutoBattle_SavesRewardsRankAndPlayCount()
	{
		GameRun.LobbyPlayer();
		B1GameClient client = GameRun.Client;
		int gold = client.Player.GetGold();
		int exp = client.Player.GetExp();
		int shield = client.Player.GetShield();
		var owned = Quantities();
		B1SceneDataBridge bridge = B1SceneDataBridge.Instance;

		using (var log = new EngineLog())
		{
			StartAdventure(0, 0, 0, true);
			Assert.Equal(shield - 1, client.Player.GetShield());
			Assert.True(RunUntil(() => ResultShown(), 90f));
			log.AssertNoErrors();
		}

		// Heroes killed the stage's NPCs and its boss, picked up gold and boxes and cast skills.
		Assert.True(bridge.stageClear);
		Assert.Equal(bridge.npcSpawnedCount, bridge.npcKillCount);
		Assert.True(bridge.npcKillCount > 0);
		Assert.True(bridge.totalGold > 0);
		Assert.True(bridge.rewardBoxCount > 0);
		Assert.True(bridge.skillUseCount > 0);
		Assert.NotEmpty(bridge.advModeRewardItemList);
		uint totalGold = bridge.totalGold;
		var rewards = bridge.advModeRewardItemList.Select(r => (id: r.Key.GetTableId(), count: r.Key.GetStackEnable() ? r.Value : 1)).ToList();

		// The result screen shows the win, the player exp and the boxes, opened on a tap.
		string screen = GameRun.Screen();
		Assert.Contains("BattleResult: label \"Victory\"", screen);
		Assert.Contains("PlayerExpObtainCountLabel: label \"+60\"", screen);
		Assert.Contains("MissionTitleLabel: label \"Mission complete\"", screen);
		// The damage analysis: the leader's row shows the hero and the damage it dealt.
		GameRun.Tap("B1GameResultController.OnClickAnal");
		string analysis = GameRun.Screen();
		Assert.Contains("Popup_CharAnalysis/DamageAnalFront/LeaderIcon: sprite " + B1DataNodeHelper.GetCharacterIconName(bridge.leader.ID), analysis);
		Assert.DoesNotContain("DamageAnalFront/DamageTotalLabel: label \"0\"", analysis);
		// Once its exp bar has run, the leader's row on the result shows the level the hero has now.
		GameRun.Run(3f);
		Assert.Contains("Exp_Leader_Level: label \"Lv." + GameRun.Client.CharInven.GetCharacter(bridge.leader.ID).GetLevel() + "\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharAnalysisIdentity.OnClickClose");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_RewardScene_GameResult_OpenRewardBox");
		Assert.Contains("RewardSlot0/RewardBox/Icon: sprite " + B1DataNodeHelper.GetItemIconName(rewards[0].id), GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_RewardScene_GameResult_OK");
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));

		// Saved: the clear, its rank, one play, the stage's player exp, the gold picked up (at most
		// twice the stage total) and the reward box items.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		client = GameRun.Client;
		Assert.True(client.AdventureMode.GetStageClear(0, 0, 0));
		Assert.True(client.AdventureMode.GetStageRankCount(0, 0, 0) >= 1);
		Assert.Equal(1, client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.Equal(exp + 60, client.Player.GetExp());
		Assert.True(client.AdventureMode.GetStageMissionClear(0, 0, 0));
		Assert.Equal(gold + (int)Math.Min(totalGold, 300) + 500, client.Player.GetGold());
		var now = Quantities();
		foreach (uint id in rewards.Select(r => r.id).Distinct())
			Assert.Equal(owned.GetValueOrDefault(id) + rewards.Where(r => r.id == id).Sum(r => r.count), now[id]);
	}

	[Fact]
	public void AdventureStage_LostWhenTheTeamFalls_GiveUpOnTheContinuePopupEndsIt()
	{
		GameRun.LobbyPlayer();
		B1GameClient client = GameRun.Client;
		int gold = client.Player.GetGold();
		int exp = client.Player.GetExp();

		using (var log = new EngineLog())
		{
			// Without auto battle the lone knight stays where it walked in, and the bats of the
			// stage's last wave, out of its line of fire, shoot it down.
			StartAdventure(0, 0, 0, false);
			Assert.True(RunUntil(() => B1ObjectHelper.gPlayerController.IsVisibleContinuePlayPopup(), 90f));
			Assert.Equal(0f, B1ObjectHelper.gPlayerController.HeroTeamHPCur);
			Assert.Equal(0f, Time.timeScale);
			GameRun.Tap("B1PlayerController.OnClickContinuewPlayGiveup");
			Assert.True(RunUntil(() => ResultShown(), 20f));
			log.AssertNoErrors();
		}
		Assert.False(B1SceneDataBridge.Instance.stageClear);
		Assert.False(B1SceneDataBridge.Instance.stageGiveUp);
		uint totalGold = B1SceneDataBridge.Instance.totalGold;

		// The ads panel (a second after the result) offers gold for a video once: after the video
		// it is gone.
		GameRun.Run(1f);
		int adsGold = client.Player.GetAdsGoldCount();
		const string ads = "@GameResult/PopupPanel/AdsPanel/Ads_Btn";
		Assert.Contains("AdsPanel/Ads_RewardDescLabel: label \"Watch a video for " + adsGold + " gold!\"", GameRun.Screen());
		GameRun.Tap("B1GameResultController.OnClickAds", ads);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_PopupNotice_Ok");
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1GameResultController.OnClickAds", ads));
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1GameResultController.OnClickAds"));
		Assert.DoesNotContain("AdsPanel", GameRun.Screen());

		GameRun.Tap("B1ButtonEventReceiver.OnClick_RewardScene_GameResult_OK");
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		// A lost stage counts no play and gives no clear or player exp; the gold picked up stays.
		Assert.False(client.AdventureMode.GetStageClear(0, 0, 0));
		Assert.Equal(0, client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.Equal(exp, client.Player.GetExp());
		Assert.Equal(gold + (int)totalGold + adsGold, client.Player.GetGold());
	}

	[Fact]
	public void AdventureStage_GivenUpFromThePausePopup_ReturnsToTheLobbyWithNothing()
	{
		GameRun.LobbyPlayer();
		B1GameClient client = GameRun.Client;
		int gold = client.Player.GetGold();
		int shield = client.Player.GetShield();

		using (var log = new EngineLog())
		{
			StartAdventure(0, 0, 0, true);
			GameRun.Run(8f);
			Assert.True(B1GlobalHelper.ScoreObject.killprop > 0);
			GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Pause");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(B1ObjectHelper.gGameController.IsVisiblePausePopup());
			GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Giveup");
			Assert.Equal("GameScene", EngineHost.ActiveScene);
			GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_PopupNotice_Ok");
			log.AssertNoErrors();
		}
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));

		// The shield stays spent; no play, clear or gold is recorded.
		Assert.Equal(shield - 1, client.Player.GetShield());
		Assert.Equal(gold, client.Player.GetGold());
		Assert.Equal(0, client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.False(client.AdventureMode.GetStageClear(0, 0, 0));
	}

	[Fact]
	public void HeroAndNpc_DamageEachOtherThroughArmorAndContactRhythm_NpcDiesDropsItsWavesBoxAndCounts()
	{
		GameRun.LobbyPlayer();
		StartAdventure(0, 0, 0, false);
		Assert.True(RunUntil(() => Npcs().Any(n => n.IsEnter && n.IsVisible && n.GetNPCTableRefName() == "Npc_Slime"), 20f));
		B1Player hero = Heroes().Single();
		B1NPC slime = Npcs().First(n => n.IsEnter && n.IsVisible && n.GetNPCTableRefName() == "Npc_Slime");
		Assert.Equal(60f, slime.HP);	// NpcTable Npc_Slime level 1

		// A hit loses the part the target's armor takes (none for the slime) and is floored.
		slime.Hitted(25.5f, 0f, hero);
		Assert.Equal(35f, slime.HP);

		// Body contact hits both ways at once: the knight (armor 12, level 1 attacker: 12/372)
		// takes 8 -> 7, the slime 30; a second touch within 1 / BodyAtkSpeed s does nothing.
		float teamHP = B1ObjectHelper.gPlayerController.HeroTeamHPCur;
		hero.DoAttack(slime);
		Assert.Equal(5f, slime.HP);
		Assert.Equal(teamHP - 7f, B1ObjectHelper.gPlayerController.HeroTeamHPCur);
		hero.DoAttack(slime);
		Assert.Equal(5f, slime.HP);

		// At 0 HP the NPC is destroyed and counts as a kill. It holds its share of the stage's gold
		// (the boss takes half of the 150, the other NPCs share the rest), but the seeded run picks
		// its wave for the reward box, which it drops instead of the gold.
		B1LevelRoot root = B1ObjectHelper.gLevelManager.GetLevelRoot();
		int kills = root.GetNPCKillCount();
		Assert.Equal(150f * 0.5f / root.GetStageTotalGoldDropNPCCount(), slime.Money);
		slime.Hitted(100f, 0f, hero);
		Assert.Equal(0f, slime.HP);
		Assert.True(slime.IsDestroy);
		GameRun.Run(0.5f);
		Assert.Equal(kills + 1, root.GetNPCKillCount());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(B1ItemNormalBox)));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(B1ItemGold)));
	}

	[Fact]
	public void ActiveSkill_CastFromItsSlotOnceTheTeamHasWalkedIn_ThenOncePerCoolTime_ItsHitsCountAsSkillDamage()
	{
		GameRun.LobbyPlayer();
		GameRun.Client.TryPlayerTeamSetting(1, 2, 3, result => { });
		StartAdventure(0, 0, 0, false);
		B1GameScore score = B1GlobalHelper.ScoreObject;
		const string slots = "@UIRoot_Game/GameScreenPanel/switchPanelSkill/";

		// The slots do nothing until the team has walked in.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill1", slots + "SkillSlot");
		Assert.Equal(0u, score.SkillUseCount);
		GameRun.Run(3f);

		// Slot n casts the skill of the hero at place n (its object spawns at the hero): the slot
		// shows the skill's icon, and its cool time while the skill runs and recharges; the slot
		// refuses until that has passed.
		B1Player knight = Heroes().Single(h => h.DeployIndex == 0);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill1", slots + "SkillSlot");
		Assert.Equal(1u, score.SkillUseCount);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(B1Skill_MoonSlash)).Cast<B1Skill_MoonSlash>(), s => s.RootParent == knight);
		string screen = GameRun.Screen();
		Assert.Contains("switchPanelSkill/SkillSlot/Icon: sprite " + knight.ActiveSkill.SkillIconName, screen);
		Assert.Contains("switchPanelSkill/SkillSlot/CoolTime: sprite", screen);
		Assert.DoesNotContain("switchPanelSkill/SkillSlot2/CoolTime", screen);
		float coolTime = knight.ActiveSkill.CoolTimeSec;
		Assert.True(coolTime > 1f);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill1", slots + "SkillSlot");
		Assert.Equal(1u, score.SkillUseCount);
		GameRun.Run(coolTime);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill1", slots + "SkillSlot");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill2", slots + "SkillSlot2");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_GameScene_Skill3", slots + "SkillSlot3");
		Assert.Equal(4u, score.SkillUseCount);

		// Each hero's skill hit with the skill's attack, and its hits count as that hero's skill damage.
		GameRun.Run(2f);
		for (int i = 0; i < 3; i++)
			Assert.True(score.MonsterSkillDamageTotal.ElementAtOrDefault(i) + score.BossSkillDamageTotal.ElementAtOrDefault(i) > 0, "hero " + i);
	}

	// ---- helpers ----

	/// <summary>Starts an adventure stage as the ready popup's battle start does (B1PopupAdventureModeGameReady).</summary>
	static void StartAdventure(int area, int difficulty, int stage, bool autoBattle)
	{
		B1GameResultCode code = B1GameResultCode.NetworkError;
		GameRun.Client.TryAdventureModeStageStart(area, difficulty, stage, false, result => code = result);
		Assert.Equal(B1GameResultCode.Success, code);
		B1SceneDataBridge.Instance.DataToGameAdventureMode(area, difficulty, stage, true, false, autoBattle, false);
		SceneManager.LoadScene("GameScene");
		Assert.True(GameRun.RunUntilScene("GameScene", 5f));
		Assert.Equal(B1Enums.GameMode.GAMEMODE_ADVENTURE, B1ObjectHelper.gLevelManager.currentGameMode);
	}

	static bool RunUntil(Func<bool> condition, float maxSeconds)
	{
		for (float t = 0; t < maxSeconds && EngineHost.ActiveScene == "GameScene"; t += 0.5f)
		{
			if (condition()) return true;
			GameRun.Run(0.5f);
		}
		return EngineHost.ActiveScene == "GameScene" && condition();
	}

	static bool ResultShown()
	{
		GameObject result = GameObject.Find("GameResult");
		return result != null && result.GetComponent<B1GameResultController>().IsVisible();
	}

	static B1Player[] Heroes() => UnityEngine.Object.FindObjectsOfType(typeof(B1Player)).Cast<B1Player>().Where(p => p.DeployIndex >= 0).ToArray();

	static B1NPC[] Npcs() => UnityEngine.Object.FindObjectsOfType(typeof(B1NPC)).Cast<B1NPC>().Where(n => !n.IsDestroy).ToArray();

	/// <summary>How many of each item the player owns (a stack counts its items).</summary>
	static Dictionary<uint, int> Quantities()
	{
		B1ItemInvenData inven = GameRun.Client.ItemInven;
		return Enumerable.Range(0, inven.GetItemCount()).Select(inven.GetItem).GroupBy(i => i.GetTableId())
			.ToDictionary(g => g.Key, g => g.Sum(i => i.GetStackEnable() ? i.GetStackCount() : 1));
	}
}
