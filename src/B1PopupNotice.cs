/*
 * Popup state for the shared notice panel. It has no work of its own on enter or per frame, tells
 * the panel it is auto-closing on Leave, and can fill the panel with a player level-up message.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class B1PopupNotice : B1PopupBase
{
	public B1PopupNotice(string name) : base(name) {}

	public override void Enter()
	{
		/* nothing to do */
	}

	public override void Leave()
	{
        B1LobbyManager.Instance.PopupNoticeIdentity.OnAutoClose();
    }

    public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
		/* nothing to do */
	}

	public override void Update()
	{
		/* nothing to do */
	}

    public void SetPlayerLevelUpDesc()
    {
        int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
        int playerBeforeLevel = MonoSingleton<B1GameClient>.Instance.Player.GetPlayerLevelBefore();

		// The body joins three formatted parts with blank lines: old and new level, old and new
		// shield count, and shields added. Messages 720 and 103 fill SetDataOkOnly's other two
		// text arguments.
		string desc1 = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(721u), playerBeforeLevel.ToString(), playerLevel.ToString());

        // Levels are cast to ushort for the level table lookup.
        int shieldCount = B1DataNodeHelper.GetPlayerLevelTableShieldCount((ushort)playerLevel);
        int beforeShieldCount = B1DataNodeHelper.GetPlayerLevelTableShieldCount((ushort)playerBeforeLevel);

        string desc2 = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(723u), beforeShieldCount.ToString(), shieldCount.ToString());

        int shieldAddCount = MonoSingleton<B1GameClient>.Instance.Player.GetLevelUpShieldAddCount();
        string desc3 = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(722u), shieldAddCount.ToString());

        string desc4 = B1DataNodeHelper.GetSystemMessage(720u);
        string desc5 = B1StringHelper.StrBuilder.Append(desc1).Append("\n\n").Append(desc2).Append("\n\n").Append(desc3).ToString();
        string desc6 = B1DataNodeHelper.GetSystemMessage(103u);
        B1LobbyManager.Instance.PopupNoticeIdentity.SetDataOkOnly(desc4, desc5, desc6, null);
    }
}
