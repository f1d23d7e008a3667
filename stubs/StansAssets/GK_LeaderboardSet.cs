// Stand-in for Stan's Assets iOS Native (GK_LeaderboardSet): a group of leaderboards. The stand-in
// Game Center defines no sets; a set's board list loads at once.
using System;
using System.Collections.Generic;

public class GK_LeaderboardSet
{
	public event Action<ISN_LoadSetLeaderboardsInfoResult> OnLoaderboardsInfoLoaded;

	private readonly string identifier;
	private readonly List<GK_LeaderBoardInfo> boardsInfo = new List<GK_LeaderBoardInfo>();

	internal GK_LeaderboardSet(string identifier)
	{
		this.identifier = identifier;
	}

	public string Identifier
	{
		get { return identifier; }
	}

	public string Title
	{
		get { return identifier; }
	}

	public string GroupIdentifier
	{
		get { return string.Empty; }
	}

	public List<GK_LeaderBoardInfo> BoardsInfo
	{
		get { return boardsInfo; }
	}

	public void LoadLeaderBoardsInfo()
	{
		if (OnLoaderboardsInfoLoaded != null)
		{
			OnLoaderboardsInfoLoaded(new ISN_LoadSetLeaderboardsInfoResult(this));
		}
	}
}
