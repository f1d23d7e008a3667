/*
 * Runs the adventure-mode stage-select popup. It tracks the selected area, difficulty and stage as
 * indices and only lets navigation and stage entry through when the game client's clear records,
 * player level and rank counts allow it. It then refreshes the area marker, difficulty buttons,
 * rank labels, reward row and the virtualized stage list to match. Enter chooses the starting
 * selection from globals left by a previous play (replay, next stage, last played), or from the
 * first playable stage, and scrolls the list there. It also hides the lobby's "Bottom_Menu" and
 * "Home" panels; Leave shows them again. Every stage choice goes through StageSlotSelect, which
 * opens the game-ready popup. Each difficulty remembers its last viewed area, so switching
 * difficulty returns to that area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1PopupAdventureModeStageSelect : B1PopupBase
{
	/// <summary>
	/// Visibility captured in Enter just before the panel is hidden, so Leave shows the panel again
	/// only if it was visible when the popup opened.
	/// </summary>
	bool _LobbyHomeButtomMenuVisible;
	bool _LobbyHomeVisible;
	/// <summary>
	/// Cached from the identity component in Enter. ScrollToStage uses it without a null check, so
	/// Enter must run before any scroll call.
	/// </summary>
	dfScrollPanel _stageScrolPanel					= null;
	dfPanel _popupPanel 							= null ;
	B1UIAdventureModeStageSelectIdentity _stageSelect = null ;
	/// <summary>
	/// -1 means no selection yet. Enter treats an area of -1 as a first visit and asks the game
	/// client for the first playable stage, and IsValidSelectedStageInfo rejects -1 in any of the
	/// three indices.
	/// </summary>
	int _currentAdventureAreaIndex					= -1 ;
	int _currentAdventureDifficultyIndex			= -1 ;
	/// <summary>
	/// Last area viewed under difficulty 0, 1 and 2. OnDifficultyChanged saves into these and
	/// OnClickLevelDifficulty reads them back. They start at 0, so a difficulty not yet visited
	/// opens on the first area.
	/// </summary>
	int _diff0LastAreaIndex							= 0;
	int _diff1LastAreaIndex							= 0;
	int _diff2LastAreaIndex							= 0;
	int _currentAdventureStageIndex					= 0;
	List< List< int > > _curRankCountArea1			= null;

	public B1PopupAdventureModeStageSelect(string name) : base(name)
	{
	}			
	
	/// <summary>
	/// The count comes from the data tables alone, independent of player progress.
	/// </summary>
	public uint GetAdventureAreaCount()
	{
		uint areaCount				= B1DataNodeHelper.GetAdventureModeAreaCount();
		return areaCount;
	}
	public int GetCurrentAdventureAreaIndex()
	{
		return _currentAdventureAreaIndex;
	}
	public int GetCurrentAdventureDifficultyIndex()
	{
		return _currentAdventureDifficultyIndex;
	}
	public int GetCurrentAdventureStageIndex()
	{
		return _currentAdventureStageIndex;
	}

	/// <summary>
	/// Moves one area back when the previous area's last stage under the current difficulty is
	/// cleared, or when cheats are on. Example: at area 2, with area 1 holding 5 stages, stage
	/// index 4 of area 1 is checked. At area 0 there is no previous area and the click does
	/// nothing.
	/// </summary>
	public void OnAreaLeftButtonSelected( dfControl control )
	{
		if( IsValidSelectedStageInfo() == false ) return;
		
		if( GetCurrentAdventureAreaIndex() - 1 >= 0 )
		{
			int areaIndex = GetCurrentAdventureAreaIndex() - 1 ;
			int difficultyIndex = GetCurrentAdventureDifficultyIndex() ;
			
			// The minus one turns the stage count into the last stage index, so this variable
			// holds an index, not a count.
			int stageCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint )areaIndex, ( uint )difficultyIndex ) - 1 ;
			bool adventureClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( areaIndex, difficultyIndex, stageCount ) ;
			if( false == adventureClear )
			{
				if( false == MonoSingleton< B1GameClient >.Instance.IsCheatEnabled() )
				{
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly( 
						B1DataNodeHelper.GetSystemMessage( 726 ), 
						B1DataNodeHelper.GetSystemMessage( 727 ), 
						B1DataNodeHelper.GetSystemMessage( 103 ), null );		
					return;
				}
			}
			// SetCurrentAdventrueArea refreshes the marker, list, difficulty and rank UI itself,
			// so this branch needs no further calls.
			SetCurrentAdventrueArea( GetCurrentAdventureAreaIndex() - 1 ) ;
		}
	}
	
	/// <summary>
	/// Moves one area forward only when the current area's last stage is cleared (or cheats are on)
	/// and the next area has stages under the current difficulty. If the current area has zero
	/// stages, the click does nothing.
	/// </summary>
	public void OnAreaRightButtonSelected( dfControl control )
	{		
		if( IsValidSelectedStageInfo() == false ) return;
		
		int areaIndex = GetCurrentAdventureAreaIndex();
		int difficultyIndex = GetCurrentAdventureDifficultyIndex();
				
		int stageCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint )areaIndex, ( uint )difficultyIndex );
		if( stageCount > 0 )
		{
			int lastStageIndex = stageCount - 1 ;
			bool adventureClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( areaIndex, difficultyIndex, lastStageIndex ) ;
			if( false == adventureClear )
			{
				if( false == MonoSingleton< B1GameClient >.Instance.IsCheatEnabled() )
				{
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly( 
						B1DataNodeHelper.GetSystemMessage( 726 ), 
						B1DataNodeHelper.GetSystemMessage( 727 ), 
						B1DataNodeHelper.GetSystemMessage( 103 ), null );		
					return;
				}
			}
			
			// The end of the area list is detected by the next area reporting zero stages for this
			// difficulty, not by comparing against GetAdventureAreaCount. Example: area 0 with 10
			// stages checks stage 9, then queries area 1; a count of 0 shows a notice and keeps
			// the selection.
			int nextStageCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint )( GetCurrentAdventureAreaIndex() + 1 ), ( uint )GetCurrentAdventureDifficultyIndex() );
			if( nextStageCount == 0 )
			{
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly( 
					B1DataNodeHelper.GetSystemMessage( 713 ), 
					B1DataNodeHelper.GetSystemMessage( 750 ), 
					B1DataNodeHelper.GetSystemMessage( 103 ), null );		
				return;
			}
			
			SetCurrentAdventrueArea( GetCurrentAdventureAreaIndex() + 1 ) ;
			UpdateAreaMark();
			UpdateUICurRankCountInfo();
		}
	}
	
	/// <summary>
	/// Shows the current area's name and moves the single foreground point marker onto that area's
	/// background point. A null or empty name returns before either changes. PointBGs is indexed
	/// directly by area index, so it needs one entry per area.
	/// </summary>
	public void UpdateAreaMark()
	{
		if( _stageSelect == null )
			return;
		
		if( IsValidSelectedStageInfo() == false ) return;
		
		int areaIndex 				= GetCurrentAdventureAreaIndex();
		string areaName 			= B1DataNodeHelper.GetAdventureModeAreaName( ( ushort )areaIndex ); // Name Text
		
		
		if( string.IsNullOrEmpty( areaName ) )
		{
			return;
		}
				
		_stageSelect.AreaNameLabel.Text = areaName;
		
				
		// Point Position
		dfControl prefPoint 		= _stageSelect.PointFG;
		dfControl currPoint			= _stageSelect.PointBGs[ areaIndex ];
		
		// Only the world position is copied, so one shared marker jumps between points rather than
		// each point toggling its own highlight.
		prefPoint.transform.position = currPoint.transform.position;
	}
	
	/// <summary>
	/// Stores the current area in the slot for the current difficulty. Callers must call it before
	/// overwriting _currentAdventureDifficultyIndex, or the area lands in the new difficulty's
	/// slot. With difficulty -1, as on a first visit, nothing is saved.
	/// </summary>
	public void OnDifficultyChanged()
	{
		if( _currentAdventureDifficultyIndex == 0 )
			_diff0LastAreaIndex = _currentAdventureAreaIndex;
		else if( _currentAdventureDifficultyIndex == 1 )
			_diff1LastAreaIndex = _currentAdventureAreaIndex;
		else if( _currentAdventureDifficultyIndex == 2 )
			_diff2LastAreaIndex = _currentAdventureAreaIndex;
	}
	
	/// <summary>
	/// Commits the given selection, refreshes the difficulty, area and rank UI, then rebuilds the
	/// virtual list and sets the scroll offset so the target stage is on screen.
	/// </summary>
	public void ScrollToStage( int stageAreaIndex, int stageDifficultyIndex, int stageIndex )
	{
		if( _currentAdventureDifficultyIndex != stageDifficultyIndex )
		{
			OnDifficultyChanged();
		}

		_currentAdventureAreaIndex 				= stageAreaIndex;
		_currentAdventureDifficultyIndex 		= stageDifficultyIndex;
		_currentAdventureStageIndex				= stageIndex;
		
		RefreshUIDifficultyState();
		UpdateAreaMark();
		UpdateUICurRankCountInfo();
		
		// Updating
		int stageCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint ) stageAreaIndex, ( uint )stageDifficultyIndex );
		// The list items are just the stage indices 0 to count minus one; the virtual tiles
		// receive these indices.
		List< int > stageList = new List< int >();
		for( int i = 0; i < stageCount; ++i )
		{
			stageList.Add( i );
		}
		
		bool downScroll = false;
		
		// A slot's height is the tile height plus the top and bottom flow padding. For example, a
		// tile of 100 with padding 10 and 10 gives 120, so 12 stages give a list height of 1440.
		float padVertical = _stageScrolPanel.FlowPadding.bottom + _stageScrolPanel.FlowPadding.top;
		float slotHeight = _stageScrolPanel.VirtualScrollingTile.Height + padVertical;
		float scrollHeight = stageList.Count * slotHeight;
		float scrollHeightOffset = 0.0f ;
		
		// Chooses the bottom-pinned path when the list is taller than the panel and the height
		// from the target slot to the end is less than the panel. Example: panel 500, slot 120, 12
		// stages: stage 10 leaves 1440 − 1200 = 240 < 500, so it pins; stage 3 leaves 1080 and
		// does not.
		if( scrollHeight > _stageScrolPanel.Height )
		{
			scrollHeightOffset = scrollHeight - ( stageIndex * slotHeight );
			if( scrollHeightOffset < _stageScrolPanel.Height )
			{
				downScroll = true;
			}
		}
		
		if( downScroll )
		{
			if( _stageScrolPanel.Controls.Count > 0 )
			{
				_stageScrolPanel.ScrollToTop();
			}
			// Virtualize runs after ScrollToTop (skipped when the panel has no children yet), and
			// the offset is then forced to y 0, so the stepping below always starts from the top.
			_stageScrolPanel.Virtualize< int >( stageList );
			
			// TempVector2 is a shared scratch vector. x is re-read from the panel each time, so
			// only the vertical offset changes.
			B1GlobalStaticValue.TempVector2.x = _stageScrolPanel.ScrollPositionUnLimiited.x;
			B1GlobalStaticValue.TempVector2.y = 0;
			_stageScrolPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2 ;
			
			// Steps the offset one slot at a time, then sets it to the maximum offset, which pins
			// the last slot to the bottom. Example: (1440 − 500 − 20) / 120 = 7.67 truncates to 7
			// steps at y 0 to 720, then a final y of 920.
			int iScrollSize = ( int ) ( ( scrollHeight - _stageScrolPanel.Height - padVertical ) / slotHeight );
			for( int i = 0; i < iScrollSize ; ++i )
			{
				B1GlobalStaticValue.TempVector2.x = _stageScrolPanel.ScrollPositionUnLimiited.x;			
				B1GlobalStaticValue.TempVector2.y = slotHeight * i;
				_stageScrolPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2 ;
			}
			B1GlobalStaticValue.TempVector2.x = _stageScrolPanel.ScrollPositionUnLimiited.x;			
			B1GlobalStaticValue.TempVector2.y = scrollHeight - _stageScrolPanel.Height - padVertical;
			_stageScrolPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2 ;
		}
		else
		{
			if( _stageScrolPanel.Controls.Count > 0 )
			{
				_stageScrolPanel.ScrollToTop();
			}
			
			_stageScrolPanel.Virtualize< int >( stageList );
			B1GlobalStaticValue.TempVector2.x = _stageScrolPanel.ScrollPositionUnLimiited.x;			
			B1GlobalStaticValue.TempVector2.y = 0;
			_stageScrolPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2 ;
			
			// Steps the offset from 0 up to stageIndex × slotHeight, so the target slot ends at
			// the top. Example: stage 3 with a 120 slot ends at y 360.
			int iScrollSize = stageIndex + 1;
			for( int i = 0; i < iScrollSize ; ++i )
			{
				B1GlobalStaticValue.TempVector2.x = _stageScrolPanel.ScrollPositionUnLimiited.x;			
				B1GlobalStaticValue.TempVector2.y = slotHeight * i;
				_stageScrolPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2 ;
			}
		}
	}

	/// <summary>
	/// Checks access and then opens the game-ready popup. Without cheats, stage 0 (or any negative
	/// index) passes the first check; any later stage needs the previous stage cleared. An
	/// already-cleared stage skips the level and rank check; an uncleared one needs the player
	/// level and total rank count to reach the table's open values.
	/// </summary>
	public void StageSlotSelect( int advStageAreaIndex, int advStageDifficultyIndex, int advStageIndex )
	{
		if( false == MonoSingleton< B1GameClient >.Instance.IsCheatEnabled() )
		{
			bool isClear 				= false;
			if( advStageIndex <= 0 )
			{
				isClear = true;
			}
			else
			{
				isClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( advStageAreaIndex, advStageDifficultyIndex, advStageIndex - 1 ) ;
			}
		
			if( isClear == false )
			{
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly( 
						B1DataNodeHelper.GetSystemMessage( 710 ), 
						B1DataNodeHelper.GetSystemMessage( 893 ), 
						B1DataNodeHelper.GetSystemMessage( 103 ), null );		
				return;
			}
			else
			{
				int playerLevel 			= MonoSingleton< B1GameClient >.Instance.Player.GetLevel();
				bool stageClear				= MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( advStageAreaIndex, advStageDifficultyIndex, advStageIndex );
				int totalRankCount			= MonoSingleton< B1GameClient >.Instance.AdventureMode.GetTotalRankCount();
				uint playerLevelOpen		= B1DataNodeHelper.GetAdventureModeStageOpenPlayerLevel( ( uint )advStageAreaIndex, ( uint )advStageDifficultyIndex, ( uint )advStageIndex );
				uint totalRankCountOpen		= B1DataNodeHelper.GetAdventureModeStageOpenTotalRankCount( ( uint )advStageAreaIndex, ( uint )advStageIndex, ( uint )advStageDifficultyIndex );
				
				// The level and rank limits apply only to a first clear, so replaying a cleared
				// stage is never blocked by them.
				if( stageClear == false )
				{
					if( playerLevel < playerLevelOpen || totalRankCount < totalRankCountOpen )
					{
						string title				= B1DataNodeHelper.GetSystemMessage( 756 );
						string noticeMessage 		= string.Empty;
						
						// The message body is formatted from system message 758 and the required
						// total rank count only when the rank count is the failing condition.
						if( totalRankCount < totalRankCountOpen )
						{
							noticeMessage = B1GlobalHelper.HandleFormat( B1DataNodeHelper.GetSystemMessage( 758 ), new string[]{ totalRankCountOpen.ToString() } );
						}
						
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly( title, 
																	noticeMessage, 
																	B1DataNodeHelper.GetSystemMessage( 103 ), null );		
						return;
					}
				}
			}
		}
		// The selection fields change only after every check has passed, so a refused click leaves
		// the current selection as it was.
		if( _currentAdventureDifficultyIndex != advStageDifficultyIndex )
		{
			OnDifficultyChanged();
		}				
		
		_currentAdventureAreaIndex 				= advStageAreaIndex;		
		_currentAdventureStageIndex				= advStageIndex;
		_currentAdventureDifficultyIndex		= advStageDifficultyIndex;
		
		// SetCurrentStage takes its arguments in (area, stage, difficulty) order, unlike this
		// class's (area, difficulty, stage).
		B1PopupAdventureModeGameReady popup = B1LobbyManager.Instance.GetPopup( "Popup_AdventureModeGameReady" ) as B1PopupAdventureModeGameReady ;
		B1LobbyManager.Instance.OpenPopup( "Popup_AdventureModeGameReady", false );
		popup.SetCurrentStage( ( uint )advStageAreaIndex, ( uint )advStageIndex , ( uint )advStageDifficultyIndex );
	}
	
	/// <summary>
	/// Slot click handler. It reads the stage identity stored on the clicked slot's component and
	/// casts its unsigned indices to int.
	/// </summary>
	public void OnStageSlotSelected( dfControl control )
	{
		B1UIStageSlotIdentity slotInfo = B1ObjectHelper.GetSafeComponent< B1UIStageSlotIdentity >( control );
		StageSlotSelect( (int)slotInfo.adventureAreaIndex, (int)slotInfo.adventureStageDifficultyIndex, (int)slotInfo.adventureStageIndex );
	}
	
	/// <summary>
	/// Caches the panel and identity component on the first call only, resets the scroll panel and
	/// applies the daily reset using UnbiasedTime ticks. It then picks the selection in priority
	/// order: replay, next stage, last played, first visit, current selection.
	/// </summary>
	public override void Enter()
	{
		if( _popupPanel == null )
		{
			_popupPanel = B1LobbyManager.Instance.GetPanel( PopupName );
		}
		if( _stageSelect == null )
		{
			_stageSelect = B1ObjectHelper.GetSafeComponent< B1UIAdventureModeStageSelectIdentity >( _popupPanel );
			_stageScrolPanel = _stageSelect.StageScrollPanel;
		}
			
			
		_stageSelect.StageScrollPanel.Reset();
		MonoSingleton< B1GameClient >.Instance.AdventureMode.UpdateDailyReset( UnbiasedTime.Instance.UtcNow().Ticks  );

		// Replay restores the exact last stage, scrolls to it and reopens the game-ready popup
		// through a coroutine. WaitForSeconds resumes no earlier than a later frame, so the popup
		// opens after this Enter finishes. The globals are cleared so the next Enter does not
		// repeat this.
		if( B1GlobalStaticValue.AdvModeReplayStage )
		{
			_currentAdventureAreaIndex = B1GlobalStaticValue.AdvModeLastPlayAreaIndex;
			_currentAdventureDifficultyIndex = B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex;
			_currentAdventureStageIndex = B1GlobalStaticValue.AdvModeLastPlayStageIndex;
			
			RefreshUIDifficultyState();
			UpdateAreaMark();
			RefreshCurrentAreaStageSlotList();
			UpdateUICurRankCountInfo();
			
			ScrollToStage( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex, _currentAdventureStageIndex );
			B1LobbyManager.Instance.StartCoroutine( DelayStageSlotSelect( 0.0001f, _currentAdventureAreaIndex, _currentAdventureDifficultyIndex, _currentAdventureStageIndex ) ); 
			
			B1GlobalStaticValue.AdvModeLastPlayAreaIndex = -1;
			B1GlobalStaticValue.AdvModeReplayStage = false;
			B1GlobalStaticValue.AdvModeNextStage = false;
		}
		else if( B1GlobalStaticValue.AdvModeNextStage )
		{
			int lastAreaIndex = B1GlobalStaticValue.AdvModeLastPlayAreaIndex;
			int lastStageIndex = B1GlobalStaticValue.AdvModeLastPlayStageIndex;
			int lastDifficultyIndex = B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex;
			int lastStageCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint )lastAreaIndex, ( uint )lastDifficultyIndex );
			int areaCount = ( int )B1DataNodeHelper.GetAdventureModeAreaCount();
			
			// Advances one stage. Past the end of an area it moves to stage 0 of the next area if
			// one exists, otherwise it stays on the last stage. Example: with 8 stages, last
			// played stage 7 becomes 8 ≥ 8, giving the next area's stage 0; in the last area it
			// clamps back to 7.
			lastStageIndex ++;
			if( lastStageIndex >= lastStageCount && lastAreaIndex < areaCount - 1)
			{
				lastAreaIndex ++;
				lastStageIndex = 0;
			}
			else if( lastStageIndex >= lastStageCount )
			{
				lastStageIndex = lastStageCount - 1;
			}
			
			// Auto-selects only when the game client reports the stage as playable and not
			// completed. Otherwise it just scrolls back to the stage that was played.
			if( MonoSingleton< B1GameClient >.Instance.AdventureMode.IsNotCompletedPlayableStage( lastAreaIndex, lastDifficultyIndex, lastStageIndex ) )
			{
				_currentAdventureAreaIndex = lastAreaIndex;
				_currentAdventureDifficultyIndex = lastDifficultyIndex;
				_currentAdventureStageIndex = lastStageIndex;

				UpdateAreaMark();
				RefreshUIDifficultyState();
				UpdateUICurRankCountInfo();
				RefreshCurrentAreaStageSlotList();
				B1LobbyManager.Instance.StartCoroutine( DelayStageSlotSelect( 0.00001f, lastAreaIndex, lastDifficultyIndex, lastStageIndex ) );
				B1LobbyManager.Instance.StartCoroutine( DelayScrollToStage( 0, lastAreaIndex, lastDifficultyIndex, lastStageIndex ) );
			}
			else
			{
				// The arguments are evaluated when the coroutine starts, so resetting
				// AdvModeLastPlayAreaIndex just below does not change where it scrolls.
				B1LobbyManager.Instance.StartCoroutine( DelayScrollToStage( 0, 
																		B1GlobalStaticValue.AdvModeLastPlayAreaIndex, 
																		B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex, 
																		B1GlobalStaticValue.AdvModeLastPlayStageIndex ) );
			}
			
			B1GlobalStaticValue.AdvModeLastPlayAreaIndex = -1;
			B1GlobalStaticValue.AdvModeReplayStage = false;
			B1GlobalStaticValue.AdvModeNextStage = false;
		}
		else if( B1GlobalStaticValue.AdvModeLastPlayAreaIndex >= 0 )
		{
			ScrollToStage( B1GlobalStaticValue.AdvModeLastPlayAreaIndex , B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex , B1GlobalStaticValue.AdvModeLastPlayStageIndex );
			B1GlobalStaticValue.AdvModeLastPlayAreaIndex = -1;
		}
		else if( GetCurrentAdventureAreaIndex() == -1 )
		{
			int firstAreaIndex 						= 0;
			int difficultyIndex 					= 0;
			int stageIndex							= 0;
			
			// First visit: the game client supplies the starting area, difficulty and stage
			// through the out parameters.
			MonoSingleton< B1GameClient >.Instance.AdventureMode.GetFirstPlayableStageInfo( out firstAreaIndex,
																				out difficultyIndex,
																				out stageIndex );
			ScrollToStage( firstAreaIndex , difficultyIndex , stageIndex );
		}
		else
		{
			ScrollToStage( GetCurrentAdventureAreaIndex() , GetCurrentAdventureDifficultyIndex() , GetCurrentAdventureStageIndex() );
		}
		
		// Totals and the reward row are refreshed after any synchronous selection change above.
		UpdateUITotalRankCountInfo();
		UpdateUIRankReward();
		
		// The notice for a newly opened difficulty is shown only if the unlocking stage listed on
		// table row (area 0, that difficulty, stage 0) is cleared. The global is reset to -1
		// either way, so the notice shows at most once.
		if( B1GlobalValue.NewOpenDifficultyIndex > 0 )
		{
			B1DataNode openDiffNode = B1DataNodeHelper.GetAdventureModeStageNode( 0, ( uint )B1GlobalValue.NewOpenDifficultyIndex, 0 );
			int clearAreaIndex = ( int )B1DataNodeHelper.GetUIntAttribute( openDiffNode, "OpenClearAreaIndex" );
			int clearDifficultyIndex = ( int )B1DataNodeHelper.GetUIntAttribute( openDiffNode, "OpenClearDifficultyIndex" );
			int clearStageIndex = ( int )B1DataNodeHelper.GetUIntAttribute( openDiffNode, "OpenClearStageIndex" );
			bool openNotice = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear( clearAreaIndex, clearDifficultyIndex, clearStageIndex );
			if( openNotice )
			{
				// Only difficulties 1 and 2 map to message ids; any other value passes
				// uint.MaxValue ids to the message lookup.
				uint openTitleSysMsg = uint.MaxValue;
				uint openDescSysMsg = uint.MaxValue;
				if( B1GlobalValue.NewOpenDifficultyIndex == 1 )
				{
					openTitleSysMsg = 728;
					openDescSysMsg = 729;
				}
				else if( B1GlobalValue.NewOpenDifficultyIndex == 2 )
				{
					openTitleSysMsg = 728;
					openDescSysMsg = 730;
				}
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly( B1DataNodeHelper.GetSystemMessage( openTitleSysMsg ), B1DataNodeHelper.GetSystemMessage( openDescSysMsg ), B1DataNodeHelper.GetSystemMessage( 103 ), null );
			}
			B1GlobalValue.NewOpenDifficultyIndex = -1;
		}

		// Visibility is recorded before hiding so that Leave can restore the lobby to its earlier
		// state.
		dfPanel bottomMenu = B1LobbyManager.Instance.GetPanel( "Bottom_Menu" );
		_LobbyHomeButtomMenuVisible = bottomMenu.IsVisible;
		bottomMenu.IsVisible = false;

		
		dfPanel home = B1LobbyManager.Instance.GetPanel( "Home" );
		_LobbyHomeVisible = home.IsVisible;
		home.IsVisible = false;
	}
	
	/// <summary>
	/// Restores only the lobby panels that were visible when Enter ran.
	/// </summary>
	public override void Leave()
	{
		if( _LobbyHomeButtomMenuVisible )
		{
			dfPanel bottomMenu = B1LobbyManager.Instance.GetPanel( "Bottom_Menu" );
			bottomMenu.IsVisible = true;
		}

		if( _LobbyHomeVisible )
		{
			dfPanel home = B1LobbyManager.Instance.GetPanel( "Home" );
			home.IsVisible = true;
		}
	}
	
	public override void Pause(bool invisible = false)
	{
	}
	
	public override void Resume()
	{
	}
	
	/// <summary>
	/// Full refresh in the same order the selection-changing methods use: difficulty state, area
	/// marker, stage list, then rank and reward info.
	/// </summary>
	public override void UpdateUI()
	{
		RefreshUIDifficultyState();
		UpdateAreaMark();
		RefreshCurrentAreaStageSlotList();
		UpdateUICurRankCountInfo();
		UpdateUITotalRankCountInfo();
		UpdateUIRankReward();
	}
	
	public override void Update()
	{
	}
	
	/// <summary>
	/// Ignores negative or unchanged areas. It keeps the difficulty and stage index and refreshes
	/// every area-dependent part of the UI.
	/// </summary>
	void SetCurrentAdventrueArea( int areaIndex )
	{
		// 모험 지역 변경은 난이도 상태를 유지한다.
		
		if( areaIndex < 0 )
			return;
			
		if( _currentAdventureAreaIndex == areaIndex )
			return;
		

		_currentAdventureAreaIndex = areaIndex;
		
		UpdateAreaMark();
		RefreshUIDifficultyState();
		RefreshCurrentAreaStageSlotList();
		UpdateUICurRankCountInfo();
		UpdateUIRankReward();
	}

	/// <summary>
	/// Ignores the current difficulty, negative values and values above 3. For difficulties above 0
	/// without cheats, the unlock stage named on table row (0, difficulty, 0) must be cleared, or a
	/// notice using message 732 or 733 is shown.
	/// </summary>
	public void OnClickLevelDifficulty( int difficultyIndex )
	{
		if( _currentAdventureDifficultyIndex == difficultyIndex || difficultyIndex < 0 || difficultyIndex > 3 )
			return;
		
		if( difficultyIndex > 0 && false == MonoSingleton< B1GameClient >.Instance.IsCheatEnabled() )
		{
			ushort areaIndex 		= ( ushort )GetCurrentAdventureAreaIndex();
			int playerLevel 		= MonoSingleton< B1GameClient >.Instance.Player.GetLevel();
			uint openPlayerLevel 	= B1DataNodeHelper.GetAdventureModeStageOpenPlayerLevel( 0, ( uint )difficultyIndex, 0 );
			int openClearAreaIndex = B1DataNodeHelper.GetAdventureModeStageOpenClearAreaIndex( 0, difficultyIndex, 0 );
			int openClearDifficultyIndex = B1DataNodeHelper.GetAdventureModeStageOpenClearDifficultyIndex( 0, difficultyIndex, 0 );
			int openClearStageIndex = B1DataNodeHelper.GetAdventureModeStageOpenClearStageIndex( 0, difficultyIndex, 0 );
			bool areaClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( openClearAreaIndex, openClearDifficultyIndex, openClearStageIndex ) ;
			if( areaClear == false )
			{
				// Builds a one-based area-stage label; an unlock stage at area 0, stage 9 reads
				// "1-10".
				string clearAreaDesc = B1StringHelper.StrBuilder.Append( openClearAreaIndex + 1 ).Append( "-" ).Append( openClearStageIndex + 1 ).ToString();
				uint descSysMsgIdentity = 0;
				if( difficultyIndex == 1 )
				{
					descSysMsgIdentity = 732;
				}
				else if( difficultyIndex == 2 )
				{
					descSysMsgIdentity = 733;
				}
				
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly( B1DataNodeHelper.GetSystemMessage( 713 ), 
					B1DataNodeHelper.GetSystemMessage( descSysMsgIdentity ), 
					B1DataNodeHelper.GetSystemMessage( 103 ), null );	
				return;
			}
		}
		
		// Saves the old difficulty's area before switching, then restores the area last viewed
		// under the new difficulty.
		OnDifficultyChanged();
		
		// 모험 난이도 변경은 지역의 상태를 유지
		_currentAdventureDifficultyIndex = difficultyIndex;
		if( _currentAdventureDifficultyIndex == 0 )
			_currentAdventureAreaIndex = _diff0LastAreaIndex;
		else if( _currentAdventureDifficultyIndex == 1 )
			_currentAdventureAreaIndex = _diff1LastAreaIndex;
		if( _currentAdventureDifficultyIndex == 2 )
			_currentAdventureAreaIndex = _diff2LastAreaIndex;
		
		RefreshUIDifficultyState();
		UpdateAreaMark();
		RefreshCurrentAreaStageSlotList();
		UpdateUICurRankCountInfo();
		UpdateUIRankReward();
	}

	/// <summary>
	/// Shows the player's total rank count across all of adventure mode through system message
	/// 899's neighbour, message 900.
	/// </summary>
	public void UpdateUITotalRankCountInfo()
	{
		if( _stageSelect == null )
			return;
		
		string message = B1GlobalHelper.HandleFormat( 
					B1DataNodeHelper.GetSystemMessage( 900 ), 
					new string[]{ MonoSingleton< B1GameClient >.Instance.AdventureMode.GetTotalRankCount().ToString() } ) ;		
		B1GlobalHelper.SetText( _stageSelect.TotalRankCountLabel, message, true );
	}
	
	/// <summary>
	/// Only -1 counts as unset; other negative values pass.
	/// </summary>
	public bool IsValidSelectedStageInfo()
	{
		if( GetCurrentAdventureAreaIndex() == -1 || GetCurrentAdventureDifficultyIndex() == -1 || GetCurrentAdventureStageIndex() == -1 )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Shows the current area's earned rank count against the stage count times three; 10 stages
	/// give "x/30" through message 899.
	/// </summary>
	public void UpdateUICurRankCountInfo()
	{
		if( _stageSelect == null )
			return;
		
		if( IsValidSelectedStageInfo() == false ) return;
		
		int curRankCount = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetAreaRankCount( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		uint totalRankCount = (uint)B1DataNodeHelper.GetAdventureModeStageCount( (uint)_currentAdventureAreaIndex, (uint)_currentAdventureDifficultyIndex ) * 3;
		
		string message = B1GlobalHelper.HandleFormat( 
					B1DataNodeHelper.GetSystemMessage( 899 ), 
					new string[]{ curRankCount.ToString(), totalRankCount.ToString() } ) ;		
		B1GlobalHelper.SetText( _stageSelect.CurAreaRankCountLabel, message, true );
	}

	/// <summary>
	/// Sets button colour and lock for difficulties 1 and 2 from whether the unlock stages on table
	/// rows (0,1,0) and (0,2,0) are cleared. Focus follows the current difficulty and difficulty 0
	/// never shows a lock. The lock state does not depend on the current area.
	/// </summary>
	public void RefreshUIDifficultyState()
	{
		if( _stageSelect == null )
			return;

		ushort areaIndex 					= ( ushort )GetCurrentAdventureAreaIndex();
		int playerLevel 					= MonoSingleton< B1GameClient >.Instance.Player.GetLevel();
		uint playerLevelNormal 				= B1DataNodeHelper.GetAdventureModeStageOpenPlayerLevel( 0, 0, 0 );
		uint playerLevelHard  				= B1DataNodeHelper.GetAdventureModeStageOpenPlayerLevel( 0, 1, 1 );
		uint playerLevelDiabolic 			= B1DataNodeHelper.GetAdventureModeStageOpenPlayerLevel( 0, 2, 2 );
		int openClearAreaIndexHard = B1DataNodeHelper.GetAdventureModeStageOpenClearAreaIndex( 0, 0, 0 );
		int openClearDifficultyIndexHard = B1DataNodeHelper.GetAdventureModeStageOpenClearDifficultyIndex( 0, 0, 0 );
		int openClearStageIndexHard = B1DataNodeHelper.GetAdventureModeStageOpenClearStageIndex( 0, 0, 0 );
		int openClearAreaIndexDiabolic = B1DataNodeHelper.GetAdventureModeStageOpenClearAreaIndex( 0, 1, 0 );
		int openClearDifficultyIndexDiabolic = B1DataNodeHelper.GetAdventureModeStageOpenClearDifficultyIndex( 0, 1, 0 );
		int openClearStageIndexDiabolic = B1DataNodeHelper.GetAdventureModeStageOpenClearStageIndex( 0, 1, 0 );
		int openClearAreaIndexAscension = B1DataNodeHelper.GetAdventureModeStageOpenClearAreaIndex( 0, 2, 0 );
		int openClearDifficultyIndexAscension = B1DataNodeHelper.GetAdventureModeStageOpenClearDifficultyIndex( 0, 2, 0 );
		int openClearStageIndexAscension = B1DataNodeHelper.GetAdventureModeStageOpenClearStageIndex( 0, 2, 0 );
		
		bool normalClear = true;
		bool hardClear = true;
		
		if( _currentAdventureAreaIndex > 0 )
		{
			int peralocation = _currentAdventureAreaIndex - 1;
			int areaperlocationCount = B1DataNodeHelper.GetAdventureModeStageCount( (uint)peralocation, (uint)0 );
			normalClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( _currentAdventureAreaIndex - 1, 1, areaperlocationCount - 1 );
			int areaperlocationCounthard = B1DataNodeHelper.GetAdventureModeStageCount( (uint)peralocation, (uint)1 );
			hardClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( _currentAdventureAreaIndex - 1, 2, areaperlocationCounthard - 1 );
		}
		
		bool hardOpenClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( openClearAreaIndexHard, openClearDifficultyIndexHard, openClearStageIndexHard ) ;
		bool diabolicOpenClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( openClearAreaIndexDiabolic, openClearDifficultyIndexDiabolic, openClearStageIndexDiabolic ) ;
		bool ascensionOpenClear = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetStageClear( openClearAreaIndexAscension, openClearDifficultyIndexAscension, openClearStageIndexAscension ) ;

		_stageSelect.Difficulties[ 1 ].DiffButton.BackgroundColor = diabolicOpenClear ? Color.white : Color.black;
		_stageSelect.Difficulties[ 2 ].DiffButton.BackgroundColor = ascensionOpenClear ? Color.white : Color.black;

		_stageSelect.Difficulties[ 0 ].Focus.IsVisible = _currentAdventureDifficultyIndex == 0;
		_stageSelect.Difficulties[ 1 ].Focus.IsVisible = _currentAdventureDifficultyIndex == 1;
		_stageSelect.Difficulties[ 2 ].Focus.IsVisible = _currentAdventureDifficultyIndex == 2;

		_stageSelect.Difficulties[ 0 ].Lock.IsVisible = false; // 난이도는 현재 잠금이 없다. 이미 NORMAL은 시작 조건으로 되어 있음
		_stageSelect.Difficulties[ 1 ].Lock.IsVisible = !diabolicOpenClear;
		_stageSelect.Difficulties[ 2 ].Lock.IsVisible = !ascensionOpenClear;
	}
	
	/// <summary>
	/// Rebuilds the virtual list for the current area and difficulty and leaves it scrolled to the
	/// top. ScrollToStage is what brings a selected stage back into view.
	/// </summary>
	void RefreshCurrentAreaStageSlotList()
	{
		if( _stageSelect == null )
			return;
		
		if( IsValidSelectedStageInfo() == false ) return; 
		
		uint areaIndex = (uint)GetCurrentAdventureAreaIndex();
		uint difficultyIndex = (uint)GetCurrentAdventureDifficultyIndex();
		
		// Count
		int stageCount = B1DataNodeHelper.GetAdventureModeStageCount( areaIndex, difficultyIndex );
		
		// indexList
		List<int>stageList = new List<int>();
		for( int i = 0 ; i < stageCount ; ++i )
		{
			stageList.Add( i );
		}
		
		_stageScrolPanel.ScrollToTop();
		_stageScrolPanel.Virtualize< int >( stageList );
	}
	
	/// <summary>
	/// Refreshes only the realized slot control whose stage index matches, so a stage scrolled out
	/// of the tiles is not updated.
	/// </summary>
	public void UpdateUIStageSlot( int stageIndex )
	{
		if( _stageSelect == null )
			return;
		
		for( int i = 0; i < _stageScrolPanel.Controls.Count; ++i )
		{
			B1UIStageSlotIdentity uiStageSlot = _stageScrolPanel.Controls[ i ].GetComponent< B1UIStageSlotIdentity >();
			
			if( stageIndex == (int)uiStageSlot.adventureStageIndex )
			{
				uiStageSlot.UpdateUI( stageIndex );
				break;
			}
		}
	}
	
	/// <summary>
	/// Scrolls first, then runs the access checks. A refused selection still leaves the list
	/// scrolled to that stage.
	/// </summary>
	public void ScrollToStageAndSelect( int stageAreaIndex, int stageDifficultyIndex, int stageIndex )
	{
		ScrollToStage( stageAreaIndex, stageDifficultyIndex, stageIndex );
		StageSlotSelect( stageAreaIndex, stageDifficultyIndex, stageIndex );
	}
	
	/// <summary>
	/// Matches tiles by virtual item index alone and updates the play-count mark of the first
	/// match.
	/// </summary>
	public void UpdateStagePlayCountMark( int areaIndex, int difficultyIndex, int stageIndex )
	{
		if( _stageScrolPanel == null )
		{
			return;
		}
		
		var virtualDataInfo = _stageScrolPanel.GetVirtualScrollData< int >();
		for( int i = 0; i < virtualDataInfo.Tiles.Count; ++i )
		{
			if( virtualDataInfo.Tiles[ i ].VirtualScrollItemIndex == stageIndex )
			{
				B1UIStageSlotIdentity uiStageSlot = virtualDataInfo.Tiles[ i ] as B1UIStageSlotIdentity;
				uiStageSlot.UpdateUIPlayCountMark();
				break;
			}
		}
	}
	
	/// <summary>
	/// The coroutines below wait the given number of seconds and then make one call; Enter runs
	/// them on the lobby manager through StartCoroutine.
	/// </summary>
	public IEnumerator DelayOpenNormalPopup( float delay, string title, string desc, string btn )
	{
		yield return new WaitForSeconds( delay );
		B1LobbyManager.Instance.OpenPopupNoticeOkOnly( title, desc, btn, null );
	}
	
	public IEnumerator DelayScrollToStageAndSelect( float delay, int advStageAreaIndex, int advStageDifficulty, int advStageIndex )
	{
		yield return new WaitForSeconds( delay );
		ScrollToStageAndSelect( advStageAreaIndex , advStageDifficulty, advStageIndex );
	}
	
	public IEnumerator DelayStageSlotSelect( float delay, int advStageAreaIndex , int advStageDifficulty, int advStageIndex )
	{
		yield return new WaitForSeconds( delay );
		StageSlotSelect( advStageAreaIndex, advStageDifficulty, advStageIndex );
	}
	
	public IEnumerator DelayScrollToStage( float delay, int advStageAreaIndex, int advStageDifficulty, int advStageIndex )
	{
		yield return new WaitForSeconds( delay );
		ScrollToStage( advStageAreaIndex , advStageDifficulty, advStageIndex );
	}

	/// <summary>
	/// Plays a click sound, then takes one of three outcomes. If the box is claimable (difficulty
	/// data exists, the rank count meets the need and the reward is not yet acquired), it requests
	/// the claim. If already acquired, it shows a notice. Otherwise it previews the reward items
	/// with the needed count formatted into the description.
	/// </summary>
	public void OnClickRewardBox( int rewardIndex )
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound( "UIButton" ) ;

		
		B1DataNode rankRewardNode = B1DataNodeHelper.GetAdventureModeRankRewardTableRankRewardNode( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		uint[] itemTableIdList = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardItemTableIdList( rankRewardNode, rewardIndex );
		int[] itemCountList = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardItemCountList( rankRewardNode, rewardIndex );
		int needRankCount = B1DataNodeHelper.GetAdventureModeRankRewardTableRankCount( rankRewardNode, rewardIndex );
		// Claim eligibility reads GetDifficultyTotalRankCount, while the reward row in
		// UpdateUIRankReward uses GetAreaRankCount.
		int curRankCount = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetDifficultyTotalRankCount( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		bool isAcquired = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetRankRewardAcquired( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex, rewardIndex );
		
		B1AdventureModeData.AdvDifficultyData advDifficultyData = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetDifficultyData( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		
		if( advDifficultyData != null && curRankCount >= needRankCount && false == isAcquired )
		{
			MonoSingleton<B1GameClient>.Instance.TryAdventureModeRankRewardAcquire( _currentAdventureAreaIndex
																	, _currentAdventureDifficultyIndex
																	, rewardIndex
																	, delegate( B1GameResultCode result, List< KeyValuePair< B1ItemData, int> > rewardItemList ) {
																// The callback uses the item lists and node captured
																// at click time, and refreshes the reward row and
																// lobby only on success; any other result code goes
																// to the generic notice.
																if( result == B1GameResultCode.Success )
																{
																	B1PopupItemList popup = B1LobbyManager.Instance.GetPopup( "Popup_ItemList" ) as B1PopupItemList ;
																	
																	B1LobbyManager.Instance.OpenPopup( "Popup_ItemList", false );
																	popup.SetRewardViewInfo( itemTableIdList, itemCountList, OnCallbackRewardOk );
																	string rewardAcquireTitle = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardAcquireTitle( rankRewardNode );
																	string rewardAcquireDesc	= B1DataNodeHelper.GetAdventureModeRankRewardTableRewardAcquireDesc( rankRewardNode );
																	popup.SetHeaderText( rewardAcquireTitle );
																	popup.SetDescText( rewardAcquireDesc );
																	
																	
																	UpdateUIRankReward();
																	B1LobbyManager.Instance.UpdateUILobby();
																}
																else
																{
																	B1LobbyManager.Instance.OpenPopupNotice( result, null, null );
																}
															} );
		}
		else if( isAcquired )
		{
			string title 				= B1DataNodeHelper.GetSystemMessage( 812 );
			string desc 				= B1DataNodeHelper.GetSystemMessage( 627 );
			string btn 					= B1DataNodeHelper.GetSystemMessage( 103 );
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly( title, desc, btn, null );		
		}
		else if( false == isAcquired )
		{
			B1PopupItemList popup = B1LobbyManager.Instance.GetPopup( "Popup_ItemList" ) as B1PopupItemList ;
			
			B1LobbyManager.Instance.OpenPopup( "Popup_ItemList", false );
			popup.SetRewardViewInfo( itemTableIdList, itemCountList, null );
			string rewardListTitle = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardListTitle( rankRewardNode );
			string rewardListDesc		= B1DataNodeHelper.GetAdventureModeRankRewardTableRewardListDesc( rankRewardNode );
			rewardListDesc 				= B1GlobalHelper.HandleFormat( rewardListDesc, new string[]{ needRankCount.ToString() } );
			popup.SetHeaderText( rewardListTitle );
			popup.SetDescText( rewardListDesc );
		}
	}
	
	/// <summary>
	/// Runs when the claim popup is confirmed. The interstitial ad is recorded in analytics and
	/// shown only when banner ads are enabled.
	/// </summary>
	public void OnCallbackRewardOk()
	{
		if( MonoSingleton<B1GameClient>.Instance.Shop.GetBannerAdsEnabled() )
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordViewAdsInterstitial( "Itr_Atn_AdvModeReward", 1 ) ;
			
			MonoSingleton<B1AdMobManager>.Instance.ShowInterstitialAd();
		}
	}
	
	/// <summary>
	/// Fills the progress label and bar with current rank count over stage count times three; 12 of
	/// 30 gives 0.4. For each reward box it shows the needed count, a check when acquired, and the
	/// notice and background when claimable.
	/// </summary>
	public void UpdateUIRankReward()
	{
		if( _stageSelect == null )
			return;
		// 보상 정보
		B1DataNode rankRewardNode = B1DataNodeHelper.GetAdventureModeRankRewardTableRankRewardNode( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		int rewardBoxCount = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardBoxCount( rankRewardNode );
		
		// 진행 단계
		int curRankCount = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetAreaRankCount( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex );
		int totalRankCount = B1DataNodeHelper.GetAdventureModeStageCount( ( uint )_currentAdventureAreaIndex, ( uint )_currentAdventureDifficultyIndex ) * 3 ;
		
		_stageSelect.RankRewardDescLabel.Text = B1StringHelper.StrBuilder.Append("[sprite icon_itemgrade] ").Append(curRankCount).Append("/").Append(totalRankCount).ToString();
		_stageSelect.RankRewardProgress.Value = ( float )curRankCount / ( float )totalRankCount;
		
		// 보상 단계
		for( int i = 0 ; i < rewardBoxCount ; ++i )
		{
			int needRankCount = B1DataNodeHelper.GetAdventureModeRankRewardTableRankCount( rankRewardNode, i );
			_stageSelect.RankRewardRankCountLabelList[i].Text = B1StringHelper.StrBuilder.Append("[sprite icon_itemgrade]").Append(needRankCount).ToString();
			
			bool isAcquired = MonoSingleton< B1GameClient >.Instance.AdventureMode.GetRankRewardAcquired( _currentAdventureAreaIndex, _currentAdventureDifficultyIndex, i );
			_stageSelect.RankRewardCheckList[ i ].IsVisible = isAcquired;
			// A box counts as claimable when it is not acquired and the current count meets its
			// need; a box needing 10 with 12 earned lights up.
			_stageSelect.RankRewardNoticeList[ i ].IsVisible = false == isAcquired && ( curRankCount >= needRankCount );
			_stageSelect.RankRewardBGList[ i ].IsVisible = false == isAcquired && ( curRankCount >= needRankCount );
		}
	}
}
