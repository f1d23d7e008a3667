/*
 * Moves a party of player characters each frame. Update recomputes MoveSpeed from the base speed,
 * the team bonus, any boost and any timed modifiers. It then runs one of two paths. CalcAutoMove
 * steers every member toward a chosen target and may fire its active skill. CalcMove instead moves
 * the shared group position from the joystick or from a touch or mouse drag, and CalcClustering
 * then eases each member toward its Offsets entry relative to that position. Offsets is filled by
 * createDeployMode or rearrangeDeployMode_Rivival and is read by clustering and by the tag swap.
 * Vertical positions stay between LimitBackward and LimitForward, which Awake computes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class B1PlayerMoveController : MonoBehaviour
{
	/// <summary>
	/// Raised at the end of createDeployMode after the leader, secondary and third have been
	/// spawned. It is not raised when that method returns early because PCDeployCache has fewer
	/// entries than the party size.
	/// </summary>
	public event System.Action OnCompleteDep;
    #region Inspector Properties

    /// <summary>
    /// Speed before timed modifiers. Each frame CalcMoveSpeed sets MoveSpeed to this value times
    /// the summed variation, so a direct write to MoveSpeed lasts only until the next Update unless
    /// this field is changed too.
    /// </summary>
    public float RestoreMoveSpeed;
    public float ForwardRate = 0.33334f;
    public float BackwardRate = 0.16667f;
    /// <summary>
    /// Instantiated and immediately deactivated by GetPlayerFingerTargetPosEmptyOrAready, but only
    /// when no free PlayerFingerTargetPos slot can be reused.
    /// </summary>
    [SerializeField]
    private GameObject FingerDragMovePrefab;
    #endregion

    /// <summary>
    /// Per-frame displacement scratch. CalcAutoMove leaves both axes set, and their magnitude then
    /// drives the walk animation speed. CalcMove zeroes x before it computes y because it applies
    /// each axis separately.
    /// </summary>
    internal Vector2 _moveVec = Vector2.zero;

    public bool IsDistanceProp = true;

    public float DistanceExponent = 2;

    /// <summary>
    /// Written by Update through EnableWalkingMove. It is true in manual mode while the joystick is
    /// held or a drag move is active, and false in auto mode. While it is true, CalcClustering
    /// scales each deploy offset to 70%, which pulls the formation in.
    /// </summary>
    internal bool _walkingMoveEnable = false;

#region _teamMoveSpeedIncRatio
    public float _teamMoveSpeedIncRatio;
    /// <summary>
    /// Keyed by deploy index. Each value pairs a member's GameID with that member's offset,
    /// expressed in this transform's local frame. createDeployMode and rearrangeDeployMode_Rivival
    /// clear and rebuild it, and rearrangeDeployMode_Tag rewrites the GameIDs in place.
    /// </summary>
    public Dictionary<int, KeyValuePair<UInt64, Vector3>> Offsets = new Dictionary<int, KeyValuePair<UInt64, Vector3>>();
    /// <summary>
    /// Within this class it is refilled only in Awake and in UpdateMoveSpeedIncOption. The movement
    /// and clustering loops iterate it, so a member spawned later is not moved until the next
    /// UpdateMoveSpeedIncOption call.
    /// </summary>
    private List<B1Player> _playerList = new List<B1Player>();
	/// <summary>
	/// Latest world-space touch or mouse point. Update writes it during a drag and CalcMove
	/// consumes it.
	/// </summary>
	private Vector3 _teamFingerDragMoveTargetPos;
	/// <summary>
	/// Point the group walks toward in CalcMove. A drag start sets it to the group's current
	/// position. In relative mode each frame then adds the finger's movement since _prevTouchPos,
	/// so the group follows finger deltas rather than jumping under the finger.
	/// </summary>
	private Vector3 _posDest;
#endregion
	
	/// <summary>
	/// Slot that binds one player to a drag target and a marker object. A slot whose curPlayer is
	/// null is free for reuse. While a player is bound, CalcAutoMove sends that player to
	/// targetMovePos instead of a target and frees the slot on arrival, unless
	/// curPlayerFingerMoving is still set.
	/// </summary>
	private class PlayerFingerTargetPos
    {
	    public Vector3 targetMovePos = Vector3.zero;
	    public B1Player curPlayer = null;
        public bool curPlayerFingerMoving = false;

        /// <summary>
        /// -1 marks a slot without a touch. GetPlayerFingerTargetPosByTouchId matches on this
        /// field.
        /// </summary>
        public int curTouchId = -1;
        /// <summary>
        /// Captured once, when the slot object is constructed; reusing the slot does not refresh it
        /// here.
        /// </summary>
        public float touchStartRealTime = Time.realtimeSinceStartup;

        public GameObject fingerDragMoveGameObj = null;
	    public B1FingerDragMoveObject fingerDragMoveObj = null;
    }
    /// <summary>
    /// Only grows in this class. Slots are freed by clearing curPlayer and are never removed, so
    /// their marker instances stay alive.
    /// </summary>
    private List<PlayerFingerTargetPos> _playerfingerTargetPosList = new List<PlayerFingerTargetPos>();

    /// <summary>
    /// Asset names indexed by party size minus one. Child i of the loaded object gives the position
    /// for deploy index i. Both deploy methods stop early when this array is shorter than the
    /// party.
    /// </summary>
    public string[] PCDeployCache;

    /// <summary>
    /// Key passed to dfTouchJoystick.GetJoystickPosition in CalcMove to read this pad's axis
    /// vector.
    /// </summary>
    public string joystickID;
    public dfControl switchPanelJoystick;
    public dfControl switchPanelSkill;
    public dfControl switchPanelAutoBattle;
    public dfControl switchPanelAutoReplay;
    public dfControl switchPanelDrag;

    /// <summary>
    /// Cached in Awake from switchPanelJoystick. UpdateJoystickUIState and Update read its
    /// touchDown state.
    /// </summary>
    private dfTouchJoystick _joystick;
    private Vector2 _prevJoystickPos = (Vector2.zero);
    /// <summary>
    /// Awake overwrites these with the joystick's own values. They act as the unscaled base that
    /// UpdateMoveButtonUI multiplies by the pad-size option, so calling it repeatedly does not
    /// compound the scaling.
    /// </summary>
    private float _joystickDefaultRadius = 30f;
    private float _joystickDefaultFingerMaxRadius = 30f;
    private Vector2 _joystickThumbDefaultSize = Vector2.zero;
    private Vector2 _joystickAreaDefaultSize = Vector2.zero;

#region MoveSpeed Members
    /// <summary>
    /// Upper y bound shared by every movement path; the auto-target search window also uses it.
    /// </summary>
    private float LimitForward;
    /// <summary>
    /// Lower y bound shared by every movement path. Awake computes it from the camera's aspect, and
    /// auto targets are never aimed below it.
    /// </summary>
    private float LimitBackward;
    /// <summary>
    /// Base speed for virtual-pad and auto movement. MoveSpeedTouchPosOrigin is the base in drag
    /// mode.
    /// </summary>
    public float MoveSpeedOrigin = 6f;
    public float MoveSpeedTouchPosOrigin = 6f;
    /// <summary>
    /// Effective speed in world units per second, rebuilt every frame by CalcMoveSpeed.
    /// </summary>
    public float MoveSpeed = 6f;
    /// <summary>
    /// Duration in seconds of RearrangeTag's swap animation.
    /// </summary>
    public float DirectionTime = 0.2f;
#endregion

#region team action speed
    public float MoveSpeedWalking = 2f;
    /// <summary>
    /// Touch point at the previous CalcMove. Relative mode adds only the change from this point to
    /// _posDest.
    /// </summary>
    public Vector3 _prevTouchPos = Vector3.zero;
#endregion
    
    /// <summary>
    /// Panel x positions captured in Awake. UpdateMoveButtonUI restores them when the skill side
    /// switches from left back to right.
    /// </summary>
    private float _skillButtonX;
    private float _autoPosX;
    /// <summary>
    /// Starts at right, so the first UpdateMoveButtonUI call with the right-side option does not
    /// move any panel.
    /// </summary>
    private B1Enums.SkillButtonPos _curSkillButtonPos = B1Enums.SkillButtonPos.SBP_Right;

    /// <summary>
    /// Timed speed modifiers keyed by abnormal ID. While any entry exists, CalcMoveSpeed applies
    /// their summed variation, and AddMoveSpeed and SubMoveSpeed do nothing.
    /// </summary>
    private Dictionary<uint, List<B1AbnormalMoveSpeed>> abnormallist = new Dictionary<uint, List<B1AbnormalMoveSpeed>>(); 
    /// <summary>
    /// Keys whose lists became empty this frame. Their removal waits until the enumeration over
    /// abnormallist has finished.
    /// </summary>
    private List<uint> abnormalRemoveCandidates = new List<uint>();

    public bool UseKeyboard = true;
	
    public dfControl _autoBattleBtn;
    /// <summary>
    /// The visibility of this marker is the auto-battle flag itself; GetAutoBattle reads it back.
    /// </summary>
    public dfControl _autoBattleBtnFocus;

	// 조이스틱 사용여부
	public enum ControlType {
		CT_VirtualPad = 0,          //가상패드
		CT_TouchPos_Relative = 1,   //터치인 상대
	}
    /// <summary>
    /// Change it through SetControlType so that speed and panel visibility are re-derived along
    /// with it.
    /// </summary>
    public ControlType _controlType = ControlType.CT_VirtualPad;
    public dfLabel _autoBattleBtnLabel;

    public dfControl _autoReplayBtn;
    /// <summary>
    /// Auto replay counts as on only when both this marker and _autoReplayBtn are visible.
    /// </summary>
    public dfSprite _autoReplayActivating;


    /// <summary>
    /// True while CalcAutoMove drives the party. SetAutoMove changes it and re-derives speed,
    /// because auto movement always uses MoveSpeedOrigin.
    /// </summary>
    public bool _autoMove = false;
    // 2D좌표계를 사용하기 위한 클래스 입니다.
    private B1BoundingBox moveBox = new B1BoundingBox();

    /// <summary>
    /// Once CalcAutoMove runs, this points at the shared B1GlobalStaticValue.TempObjectList. That
    /// method clears the list and removes chosen targets from it as members pick them.
    /// </summary>
    private List<B1Object> _autoTargetCandidataObjList = new List<B1Object>();
    /// <summary>
    /// Mirrors the joystick position-fix option. A fixed pad shows its thumb and area all the time;
    /// a floating pad shows them only while touched.
    /// </summary>
    private bool _curJoystickPosFix = false;

    private Vector2 _prevDifPos = Vector2.zero;
	private Transform _cachedTransform = null;

    /// <summary>
    /// Lazily caches transform, so a caller that runs before Awake still gets a valid reference.
    /// </summary>
    public Transform GetCachedTransform()
    {
        if( _cachedTransform == null )
        {
            _cachedTransform = transform;
        }
        return _cachedTransform;
    }

    /// <summary>
    /// Raises speed by 0.1, capped at 12, and makes the result the new restore base; for example,
    /// 11.95 becomes 12. It is ignored while any timed modifier is active. UpdateMoveSpeedIncOption
    /// later overwrites both values, which discards this adjustment.
    /// </summary>
    public void AddMoveSpeed()
    {
        if( abnormallist.Count > 0 )
            return;

        MoveSpeed = Mathf.Min( MoveSpeed + 0.1f, 12 );
        RestoreMoveSpeed = MoveSpeed;
        ShowMoveSpeed();
    } // AddMoveSpeed

    /// <summary>
    /// Lowers speed by 0.1 with a floor of 0. The rules are the same as AddMoveSpeed: it is ignored
    /// under timed modifiers and overwritten by the next UpdateMoveSpeedIncOption.
    /// </summary>
    public void SubMoveSpeed()
    {
        if( abnormallist.Count > 0 )
            return;

        MoveSpeed = Mathf.Max( MoveSpeed - 0.1f, 0 );
        RestoreMoveSpeed = MoveSpeed;
        ShowMoveSpeed();
    } // SubMoveSpeed

    public dfLabel label_MoveSpeed = null;

    /// <summary>
    /// Writes MoveSpeed, rounded to two decimal places, into label_MoveSpeed.
    /// </summary>
    public void ShowMoveSpeed()
    {
        B1GlobalHelper.SetText(label_MoveSpeed, "MoveSpeed : " + B1GlobalHelper.Round(MoveSpeed,2), true);
    } // ShowMoveSpeed




    /// <summary>
    /// Reads the joystick defaults and the panel x positions before UpdateMoveButtonUI scales or
    /// moves anything, and resets speed to the base before the team bonus is added. It reads
    /// switchPanelJoystick, switchPanelSkill and switchPanelAutoBattle without null checks, so all
    /// three must be assigned.
    /// </summary>
    private void Awake()
    {
        _cachedTransform = transform;
        _joystick = switchPanelJoystick.GetComponent<dfTouchJoystick>();
	    _joystickDefaultFingerMaxRadius = _joystick.FlowFingerMaxRadius;
        _joystickDefaultRadius = _joystick.Radius;
        _joystickThumbDefaultSize = _joystick.ThumbControl.Size;
        _joystickAreaDefaultSize = _joystick.AreaControl.Size;
        _skillButtonX = switchPanelSkill.Position.x;
        _autoPosX = switchPanelAutoBattle.Position.x;
        
        MoveSpeed = MoveSpeedOrigin;
        RestoreMoveSpeed = MoveSpeedOrigin;
        UpdateMoveButtonUI();
        LimitForward = 12.599999f;// 640x1136 기준 (기기: 17.78 / pixel당 0.0140625 종횡비 1.777776862 ratio = (1/(height/width)) 1/1.777776862 = 0.562500)
        LimitBackward = 0;
        float tempRefWidth = 640;
        float tempRefHeight = 1060f;

        // Scales the camera height to a 640-wide reference. For a 720x1280 camera, scaleTemp =
        // 640/720 ≈ 0.889, actualRefHeight ≈ 1137.8 and remainMargin ≈ 77.8.
        float scaleTemp = tempRefWidth / B1GlobalStaticValue.camPixelWidth;
        float actualRefHeight = B1GlobalStaticValue.camPixelHeight * scaleTemp;
        float remainMargin = actualRefHeight - tempRefHeight;
        const float unitMargin = 75.71429f;
        const float unitMove = 1;
        LimitBackward = unitMove;

        // Screens taller than the 1060 reference lower the bound by one unit per unitMargin of
        // extra height. Continuing the example, 77.8/75.71 ≈ 1.03, so LimitBackward ≈ -0.03.
        // Screens that are not taller keep LimitBackward at 1.
        if( remainMargin > 0f )
        {
            float unitMoveCountBackward = remainMargin / unitMargin;
            if( unitMoveCountBackward > 0f )
            {
                LimitBackward += -unitMoveCountBackward;
            }
        }

        // Fills _playerList for the walk-speed loop. UpdateMoveSpeedIncOption refills it right
        // after.
        B1ObjectManager.Instance.getPlayers(_playerList);
        for(int i = 0 ; i < _playerList.Count ; ++i)
        {
	        B1Player player = _playerList[i];
	        player.SetLowerWalkAnimBaseSpeed(0.7f);
        }

#region TeamMove
        // Must come after the base-speed reset above, because it rebuilds MoveSpeed and
        // RestoreMoveSpeed from the base.
        UpdateMoveSpeedIncOption();

        // SetAutoBattle passes through SetAutoMove, which returns early when _autoMove already
        // matches. Starting with auto off therefore leaves _autoMove false and skips the group
        // repositioning done on a switch to manual.
        SetAutoBattle(B1SceneDataBridge.Instance.autoBattleEnabled);
        SetAutoReplayBtnVisible(B1SceneDataBridge.Instance.autoReplayStarted);
        SetAutoReplayEnabled(B1SceneDataBridge.Instance.autoReplayStarted);
#endregion
    }

    /// <summary>
    /// Sums TotalTeamMoveSpeedIncPercent over every non-null member and applies it as a percent
    /// bonus on the current mode's base, then multiplies by the boost ratio if one is set. Example:
    /// base 6 and members giving 10 and 5 percent yield 6 + 6*15*0.01 = 6.9; boost 1.5 makes it
    /// 10.35. It also refills _playerList.
    /// </summary>
    public void UpdateMoveSpeedIncOption()
    {
        float rate = 0;
        B1ObjectManager.Instance.getPlayers(_playerList);

        for (int i = 0; i < _playerList.Count; ++i)
        {
            var player = _playerList[i];
            if( player != null)
            {
                rate += player.sceneCharData.charData.TotalTeamMoveSpeedIncPercent;
            }
        }

	    // Auto movement uses MoveSpeedOrigin even when the control type is drag mode.
	    if(GetControlType() == ControlType .CT_VirtualPad || _autoMove == true)
	    {
	        MoveSpeed = MoveSpeedOrigin + (MoveSpeedOrigin * rate * 0.01f);
	        RestoreMoveSpeed = MoveSpeed;
	    }
	    else
	    {
		    MoveSpeed = MoveSpeedTouchPosOrigin + ( MoveSpeedTouchPosOrigin * rate * 0.01f );
		    RestoreMoveSpeed = MoveSpeed;
	    }

        // Boost 기능 적용
        if (_boostSpeedUpRatio != 0f) {
            // A ratio of 0 means no boost, which is why the multiply is skipped in that case.
            MoveSpeed *= _boostSpeedUpRatio;
            RestoreMoveSpeed *= _boostSpeedUpRatio;
        }
    }

    /// <summary>
    /// Applies the option settings to the HUD. It mirrors the panels when the skill-button side
    /// changes, sets the joystick's side and whether it floats, applies the control type, and
    /// scales the joystick by the pad-size option. The scaling starts from the defaults captured in
    /// Awake, so Awake must have run first.
    /// </summary>
    public void UpdateMoveButtonUI()
    {
        B1Enums.SkillButtonPos skillButtonPos = MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight() ? B1Enums.SkillButtonPos.SBP_Right : B1Enums.SkillButtonPos.SBP_Left;
        dfTouchJoystick joystick = switchPanelJoystick.GetComponent<dfTouchJoystick>();
        // Panels move only when the side actually changes. A switch to left puts each panel at x =
        // -parentWidth/2. A switch from left back to right restores the x captured in Awake. y and
        // z are kept either way.
        if( _curSkillButtonPos != skillButtonPos )
        {
            if( switchPanelSkill != null )
            {
                float width = switchPanelSkill.Parent.Width;
                Vector3 pos = switchPanelSkill.Position;
                Vector3 parentPos = switchPanelSkill.Parent.Position;
                // TempVector3 is a shared static scratch vector, so every component is set again
                // before each assignment.
                B1GlobalStaticValue.TempVector3.x = -width / 2f;
                B1GlobalStaticValue.TempVector3.y = pos.y;
                B1GlobalStaticValue.TempVector3.z = pos.z;
                if( _curSkillButtonPos == B1Enums.SkillButtonPos.SBP_Left &&
                    skillButtonPos == B1Enums.SkillButtonPos.SBP_Right )
                {
                    B1GlobalStaticValue.TempVector3.x = _skillButtonX;
                }
                switchPanelSkill.Position = B1GlobalStaticValue.TempVector3;
            }

            if( switchPanelAutoBattle != null )
            {
                float width = switchPanelAutoBattle.Parent.Width;
                Vector3 pos = switchPanelAutoBattle.Position;
                Vector3 parentPos = switchPanelAutoBattle.Parent.Position;
                B1GlobalStaticValue.TempVector3.x = -width / 2f;
                B1GlobalStaticValue.TempVector3.y = pos.y;
                B1GlobalStaticValue.TempVector3.z = pos.z;
                if( _curSkillButtonPos == B1Enums.SkillButtonPos.SBP_Left &&
                    skillButtonPos == B1Enums.SkillButtonPos.SBP_Right )
                {
                    B1GlobalStaticValue.TempVector3.x = _autoPosX;
                }
                switchPanelAutoBattle.Position = B1GlobalStaticValue.TempVector3;
            }

            if( switchPanelAutoReplay != null ) {
                float width = switchPanelAutoReplay.Parent.Width;
                Vector3 pos = switchPanelAutoReplay.Position;
                Vector3 parentPos = switchPanelAutoReplay.Parent.Position;
                B1GlobalStaticValue.TempVector3.x = -width / 2f;
                B1GlobalStaticValue.TempVector3.y = pos.y;
                B1GlobalStaticValue.TempVector3.z = pos.z;
                if( _curSkillButtonPos == B1Enums.SkillButtonPos.SBP_Left &&
                    skillButtonPos == B1Enums.SkillButtonPos.SBP_Right ) {
                    B1GlobalStaticValue.TempVector3.x = _autoPosX;
                }
                switchPanelAutoReplay.Position = B1GlobalStaticValue.TempVector3;
            }

            // Recorded only after all three panels have moved, so the comparisons above still see
            // the previous side.
            _curSkillButtonPos = skillButtonPos;
        }

        // The joystick area sits on the left when the skill buttons are on the right.
        joystick.JoystickAreaLeftCenter = (skillButtonPos == B1Enums.SkillButtonPos.SBP_Right);
	    _curJoystickPosFix = MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();
        // A fixed joystick position turns off the floating thumb.
        joystick.DynamicThumb = !MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();
        SetControlType((ControlType)MonoSingleton<B1OptionManager>.Instance.GetControlType());

        B1GlobalStaticValue.TempVector3.x = MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSize();
        B1GlobalStaticValue.TempVector3.y = MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSize();
        B1GlobalStaticValue.TempVector3.z = 1f;

        joystick.ThumbControl.Size = _joystickThumbDefaultSize * MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSize();
        joystick.AreaControl.Size = _joystickAreaDefaultSize * MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSize();
        // The radius is floored to an integer. A captured radius of 30 at pad size 1.25 gives 37.
        joystick.Radius = Mathf.FloorToInt(_joystickDefaultRadius * B1GlobalStaticValue.TempVector3.x);
        joystick.FlowFingerMaxRadius = _joystickDefaultFingerMaxRadius * B1GlobalStaticValue.TempVector3.x;

        // Recentring is skipped until the joystick reports that it has started.
        if (joystick.IsStarted)
        {
            joystick.recenter();
        }
    }

    /// <summary>
    /// Drag mode uses MoveSpeedTouchPosOrigin as its base, so speed is re-derived together with
    /// panel visibility.
    /// </summary>
    public void SetControlType(ControlType controlType)
    {
        _controlType = controlType;

        UpdateMoveSpeedIncOption();
        UpdateJoystickUIState();
    }

    public ControlType GetControlType()
    {
        return _controlType;
    }

    /// <summary>
    /// Auto skills need both auto battle on and the scene's auto-skill flag set.
    /// </summary>
    public bool GetAutoSkillEnabled()
    {
        bool autoSkillEnabled = false;
        autoSkillEnabled = GetAutoBattle() && B1SceneDataBridge.Instance.autoSkillCheckStarted;
        return autoSkillEnabled;
    }

    public void SetAutoReplayBtnVisible(bool visible) {
        _autoReplayBtn.IsVisible = visible;
    }

    public void SetAutoReplayEnabled(bool autoReplayEnabled) {
        _autoReplayActivating.IsVisible = autoReplayEnabled;
    }

    /// <summary>
    /// Reads as on only while the replay button itself is visible as well as its activating marker.
    /// </summary>
    public bool GetAutoReplayEnabled() {
        return _autoReplayBtn.IsVisible && _autoReplayActivating.IsVisible;
    }

    public void OnClickAutoReplay() {
        SetAutoReplayEnabled(!GetAutoReplayEnabled());
    }

    public void OnClickAutoBattle()
    {
        SetAutoBattle( !GetAutoBattle() );
    }

    /// <summary>
    /// Stores the auto-battle state as the focus marker's visibility and switches auto movement at
    /// once. Update may hand control back to the player while input is held.
    /// </summary>
    public void SetAutoBattle(bool autoBattle)
    {
        _autoBattleBtnFocus.IsVisible = autoBattle;
        SetAutoMove(autoBattle);
    }

	/// <summary>
	/// Shows the joystick panel in pad mode and the drag panel otherwise. A floating pad shows its
	/// thumb and area only while touched. Callers run it after each change of control type or auto
	/// mode.
	/// </summary>
	public void UpdateJoystickUIState()
	{
		if(GetControlType() == ControlType .CT_VirtualPad)
		{
			switchPanelJoystick.IsVisible = true;
			switchPanelDrag.IsVisible = false;

            if (_curJoystickPosFix)
            {
                _joystick.HideThumb = false;
                _joystick.ThumbControl.IsVisible = true;
                _joystick.AreaControl.IsVisible = true;
            }
            else
            {
                _joystick.HideThumb = true;
                _joystick.ThumbControl.IsVisible = _joystick.touchDown;
                _joystick.AreaControl.IsVisible = _joystick.touchDown;
            }
        }
		else
		{
			switchPanelJoystick.IsVisible = false;
			switchPanelDrag.IsVisible = true;
		}
	}

    public bool GetAutoBattle()
    {
        return _autoBattleBtnFocus.IsVisible;
    }

    /// <summary>
    /// Changes only the button's visibility. The auto-battle state lives in _autoBattleBtnFocus.
    /// </summary>
    public void SetAutoVisible(bool visible)
    {
        _autoBattleBtn.IsVisible = visible;
    }

    /// <summary>
    /// Returns early when nothing changes, so the block below runs only when switching from auto to
    /// manual. On that switch, speed is re-derived and the group position is moved to an anchor
    /// point. Every member's position is then shifted by the negative of the group's displacement.
    /// </summary>
    private void SetAutoMove(bool auto)
    {
        if (_autoMove == auto)
        {
            return;
        }

        _autoMove = auto;
        UpdateMoveSpeedIncOption();

        if (_autoMove)
        {
            // 수동중일때 자동으로 돌린다.
        }
        else
        {
            // 자동을 수동으로 변경될 때만 풀지 못했던 링크를 실행시킨다.
            var tempList = B1GlobalStaticValue.TempVector3List;
            tempList.Clear();
            Vector3 control_link_vec = Vector3.zero;

            Vector3 playerPos = GetCachedTransform().position;
                        
        // While a touch or the joystick is held, the anchor comes from input. The first touch is
        // checked first, then a mouse press; Input.GetMouseButtonDown is true only on the frame
        // the button goes down.
        if (_anyTouchDown || _joystick.touchDown){

                if (Input.touchCount > 0 && Input.touches != null && Input.touches.Length > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    Vector3 screenPos = Camera.main.ScreenToWorldPoint(touch.position);
                    playerPos.x = screenPos.x;
                    playerPos.y = screenPos.y;
                    // The anchor is placed 3 units above the pointer's world position.
                    playerPos.y += 3f;

                }
                else if (Input.GetMouseButtonDown(0))
                {
                    Vector3 vec = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    playerPos.x = vec.x;
                    playerPos.y = vec.y;
                    playerPos.y += 3f;
                }
                else
                {
                    // With no pointer available, the anchor falls back to (4,4).
                    playerPos.x = 4;
                    playerPos.y = 4;
                }
            }
            else
            {
                playerPos.x = 4;
                playerPos.y = 4;
            }

            Vector3 posDif = playerPos - GetCachedTransform().position;
            GetCachedTransform().position = playerPos;
            for (int i = 0; i < _playerList.Count; ++i)
            {
                var player = _playerList[i];
                player.GetCachedTransform().position = player.GetCachedTransform().position - posDif;
            }
        }

	    UpdateJoystickUIState();
    }

    /// <summary>
    /// Steers each member separately. Candidates inside the LimitBackward to LimitForward window
    /// are gathered once per frame. Each member then takes its bound drag target, or else the
    /// candidate with the greatest order, nearest in 2D on ties. It eases toward that point, keeps
    /// x within the 0 to 8 box bounds and y within the limits, sets its walk animation speed, and
    /// may use its active skill. Chosen targets are pruned from the shared list, so later members
    /// can pick other ones.
    /// </summary>
    public void CalcAutoMove()
    {
        // The candidate list is the shared static scratch list, cleared here. Anything else using
        // TempObjectList in the same frame sees these contents.
        _autoTargetCandidataObjList = B1GlobalStaticValue.TempObjectList;
        _autoTargetCandidataObjList.Clear();
        // Counts NPC candidates. The count drops by one each time the same-order pruning below
        // removes a chosen target.
        int npcNonTargetCount = 0;
        // Counts NPCs at ATO_Priority3 or higher. It is compared with each member's skill
        // target-count condition and is not decremented.
        int tankerCount = 0;

        B1ObjectManager.Instance.getObjectsAutoTargetOnly(LimitBackward, LimitForward, _autoTargetCandidataObjList);

        for( int i = 0; i < _autoTargetCandidataObjList.Count; ++i )
        {
            var obj = _autoTargetCandidataObjList[i];
            if (obj.IsNPC())
            {
                ++npcNonTargetCount;
            }

            if (obj.IsNPC() && obj.GetTargetOrder() >= B1Object.AutoTargetOrder.ATO_Priority3)
            {
                ++tankerCount;
            }
        }

        for( int playerIndex = 0; playerIndex < _playerList.Count; ++playerIndex )
        {
            var player = _playerList[playerIndex];
            // Destroyed members are neither moved nor animated, and they skip the skill check.
            if (player.IsDestroy)
            {
              continue;
            }

		    B1Object minObject = null;
		    float offset = 0f;
            Vector3 fingerDragTargetPos = Vector3.zero;
            bool isFingerDragMove = false;

            // A bound drag slot overrides targeting. If several slots name this player, the last
            // one wins because the loop does not break.
            for (int i = 0 ; i < _playerfingerTargetPosList.Count ; ++i)
		    {
			    if( _playerfingerTargetPosList[i].curPlayer != null && player == _playerfingerTargetPosList[i].curPlayer )
			    {
				    fingerDragTargetPos = _playerfingerTargetPosList[i].targetMovePos;
				    isFingerDragMove = true;
			    }
		    }

            Vector3 target = fingerDragTargetPos;

		    // 손가락이 타겟이라면 타겟 선택은 스킵.
		    if( !isFingerDragMove )
		    {
                // The greatest GetTargetOrder wins; ties go to the smaller 2D squared distance
                // from this member. A farther object with a greater order therefore beats a nearer
                // one with a smaller order.
                for (int objIndex = 0; objIndex < _autoTargetCandidataObjList.Count ; ++objIndex )
                {
                    var obj = _autoTargetCandidataObjList[objIndex];
                    if (minObject != null)
                    {
                        if (minObject.GetTargetOrder() < obj.GetTargetOrder())
                        {
                            minObject = obj;
                        }
                        else if (minObject.GetTargetOrder() == obj.GetTargetOrder())
                        {
                            // The Vector2 casts drop z, so depth never affects which object counts
                            // as nearest.
                            if (((Vector2)(minObject.GetCachedTransform().position - player.GetCachedTransform().position)).sqrMagnitude > ((Vector2)(obj.GetCachedTransform().position - player.GetCachedTransform().position)).sqrMagnitude)
                                minObject = obj;
                        }
                    }
                    else
                        minObject = obj;
                }

                // 우선순위가 가장 높은 타겟 중에서 타겟으로 잡힐 수 없는 타겟이 잡히면 잡히더라도 리스트에서 타겟을 없앤다.
                // 최대 타겟으로 잡힐 수 있는 몬스터의 숫자는 2마리

                if (minObject == null)
                {
                  // With no candidate, this member skips movement, animation and the skill check
                  // for this frame.
                  continue;
                }

                // Targets with the OnlyOne order, and items, are removed from the list once
                // picked, so later members in this frame cannot pick them.
                if (minObject.GetTargetOrder() == B1Object.AutoTargetOrder.ATO_Priority4_OnlyOne || minObject.IsTypeOf(B1Enums.ObjectTypeDef.OTD_ITEM))
	            {
                    _autoTargetCandidataObjList.Remove(minObject);
	            }
                else
                {
                    // Other picks are removed only while at least two NPC candidates remain and
                    // another candidate shares the same order. That leaves the other candidate for
                    // the next members.
                    for( int i = 0 ; i < _autoTargetCandidataObjList.Count ; ++i )
		            {
			            if(npcNonTargetCount >= 2 && minObject != _autoTargetCandidataObjList[i] &&
					            minObject.GetTargetOrder() == _autoTargetCandidataObjList[i].GetTargetOrder())
			            {
                            _autoTargetCandidataObjList.Remove(minObject);
				            --npcNonTargetCount;
				            break;
			            }
		            }
                }

                // An item is approached directly. Any other target is approached to a point
                // GetAttackRangeY below it.
                if (minObject.IsTypeOf(B1Enums.ObjectTypeDef.OTD_ITEM))
                {
                    offset = 0f;
                }
                else
                {
                    offset = player.GetAttackRangeY();
                }

                target = minObject.GetCachedTransform().position;
            }

            target.z = 0f;
            Vector3 myPos = player.GetCachedTransform().position;
            myPos.z = 0f;

            // Aims below the target but never below LimitBackward. Example: target y 8, attack
            // range 3, LimitBackward 1 gives an aim y of 5.
            target.y -= offset;
            target.y = Math.Max(target.y, LimitBackward);

            _moveVec.x = 0f;
            _moveVec.y = 0f;
            // The Vector3 to Vector2 conversion drops z. The result is zero when the member
            // already stands on the aim point, and then nothing moves.
            Vector2 dir = (target - myPos).normalized;

            if (dir != Vector2.zero)
            {
	            Vector3 pos = myPos;

	            float DefaultMinMove = 0.05f;
	            float DefaultMaxMove = 1f;
	            float movementRate = 2.5f;
	            float movementDistance = target.x - myPos.x;
	            // The step eases off near the target: a distance d gives d*min(|d|,1)^2*2.5*dt.
	            // The step is then raised to at least min(0.05,|d|) and limited to at most
	            // min(1,|d|), so it never overshoots. At 60 fps, d=2 gives ≈0.083, and d=0.3 gives
	            // ≈0.0011, which is raised to 0.05.
	            float scale = Mathf.Pow( Mathf.Min( Mathf.Abs( movementDistance ), 1f), 2);
	            float step = (movementDistance * scale * movementRate) * Time.deltaTime;

	            if( Mathf.Abs(step) < Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) ) )
	            {
		            if(step >= 0f)
			            step = Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) );
		            else
			            step = -Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) );
	            }

	            if( Mathf.Abs(step) > Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) ) )
	            {
		            if(step >= 0f)
			            step = Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) );
		            else
			            step = -Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) );
	            }

                B1BoundingBox bbox = player.getCurrentBoundingBox();
                // The eased step is further limited to MoveSpeed*dt and scaled by dir.x. A
                // diagonal approach therefore moves less in x, and the sign comes from dir.
                _moveVec.x = Mathf.Min(System.Math.Abs(step), MoveSpeed * Time.deltaTime) * dir.x;
                _moveVec.y = 0f;

                Vector2 min = bbox.getMin();
                Vector2 max = bbox.getMax();
                moveBox.setBox(min + _moveVec, max + _moveVec);

                // Positions change only while B1ObjectHelper.Player is non-null.
                if (B1ObjectHelper.Player != null)
                {
                    bool isBump = false;

                    if (!isBump)
                    {
                        // If the member's box already extends past 0 (or 8) and it keeps moving
                        // outward, a correction pulling the edge back to the boundary is added.
                        // Example: min.x -0.2 with step -0.05 gives pos.x += -0.05 + 0.2 = +0.15.
                        if (0f > min.x && _moveVec.x < 0f)
                        {
                            pos.x += _moveVec.x + (0f - min.x);
                        }
                        else if (8f < max.x && _moveVec.x > 0f)
                        {
                            pos.x += _moveVec.x + (8f - max.x);
                        }
                        else
                        {
                            pos.x += _moveVec.x;
                        }
                    }

                    _moveVec.y = MoveSpeed * dir.y * Time.deltaTime;

                    isBump = false;

					movementDistance = target.y - myPos.y;
					scale = Mathf.Pow( Mathf.Min( Mathf.Abs( movementDistance ), 1f), 2);
					step = (movementDistance * scale * movementRate) * Time.deltaTime;

					if( Mathf.Abs(step) < Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) ) )
					{
						if(step >= 0f)
							step = Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) );
						else
							step = -Mathf.Min( DefaultMinMove, Mathf.Abs(movementDistance) );
					}

					if( Mathf.Abs(step) > Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) ) )
					{
						if(step >= 0f)
							step = Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) );
						else
							step = -Mathf.Min( DefaultMaxMove, Mathf.Abs(movementDistance) );
					}

					_moveVec.y = Mathf.Min(System.Math.Abs(step), MoveSpeed * Time.deltaTime) * dir.y;

                    if (!isBump)
                    {
                        pos.y += _moveVec.y;
                        // y gets the same easing, is limited by MoveSpeed and dir.y, and is then
                        // clamped to the limits.
                        if (pos.y > LimitForward)
                        {
                            pos.y = LimitForward;
                        }
                        else if (pos.y < LimitBackward)
                        {
                            pos.y = LimitBackward;
                        }
                    }

                    player.GetCachedTransform().position = pos;
                }
            }

		    // A drag target counts as reached within 0.01 units, or when the member sits at a y
		    // limit. Clearing curPlayer frees the slot for reuse, but only once the finger has
		    // stopped.
		    if (isFingerDragMove)
		    {
			    Vector3 temPos = target-myPos;
			    temPos.z = 0;
			    bool isFingerDragMoveEnd = false;

			    isFingerDragMoveEnd = temPos.magnitude < 0.01f;

			    if( !isFingerDragMoveEnd )
			    {
				    Vector3 teamTempPos = player.GetCachedTransform().position;
				    isFingerDragMoveEnd = (teamTempPos.y >= LimitForward || teamTempPos.y <= LimitBackward );
			    }

                if( isFingerDragMoveEnd == true )
                {
                    for (int i = 0; i < _playerfingerTargetPosList.Count; ++i)
                    {
                        var playerFingerTargetPos = _playerfingerTargetPosList[i];
                        if (player == playerFingerTargetPos.curPlayer && playerFingerTargetPos.curPlayerFingerMoving == false)
                        {
                            playerFingerTargetPos.curPlayer = null;
                            break;
                        }
                    }
                }
            }

            if (Time.deltaTime > 0f)
            {
     #region team action speed
                // Animation speed is 0.6 times the frame's displacement per second, with the
                // game-speed ratio as a floor. Example: moving 0.1 in 1/60 s gives 0.06*60 = 3.6.
                // The deltaTime check avoids dividing by zero while paused.
                float gameSpeed = B1ObjectHelper.gFloor.GetGameSpeed();
                float moveMagnitudeRatio = 0.6f;
                float moveDistance = _moveVec.magnitude * moveMagnitudeRatio;
                float animSpeed = moveDistance / Time.deltaTime;
                float moveSpeedValue = Math.Max(animSpeed, gameSpeed / B1ObjectHelper.gFloor.normalSpeed);

                player.SetWalkAnimSpeed(moveSpeedValue);
     #endregion
            }

            // Drag targets have no object, so the skill check is skipped.
            if (minObject == null )
            {
                continue;
            }

            // check active skill
            bool CanUseSkill = GetAutoSkillEnabled();
            // The active skill fires only when all of these hold: auto skills are on, the recharge
            // has finished, the target is an NPC that is a boss or has at least half its HP, there
            // are enough tanker-order NPCs unless it is a boss, and the target lies within the
            // skill rectangle.
            if (!CanUseSkill)
            {
              continue;
            }
            if (player.ActiveSkill.rechargeRemainTime > 0f)
            {
              continue;
            }
            if (!minObject.IsNPC())
            {
              continue;
            }
            float rangeSkillMinHP = 0.5f;
            B1NPC npc = minObject as B1NPC;
            if (!npc.IsBoss() && npc.HPRate < rangeSkillMinHP)
            {
              continue;
            }
            if (tankerCount < player.GetSkillActiveConditionTargetCountInLevel() && !npc.IsBoss())
            {
              continue;
            }
		    
            Vector3 targetPos = minObject.GetCachedTransform().position;
            // The rectangle is centred on (myPos.x, myPos.y + RangeY), and myPos is the position
            // before this frame's move. Example: width 4, height 6, RangeY 3, member at (2,1)
            // gives x in [0,4] and y in [1,7].
            if (targetPos.x >= myPos.x - (player.GetSkillActiveConditionRangeWidth() * (1f/2f)) &&
                targetPos.x <= myPos.x + (player.GetSkillActiveConditionRangeWidth() * (1f / 2f)) &&
                targetPos.y >= myPos.y + player.GetSkillActiveConditionRangeY() - (player.GetSkillActiveConditionRangeHeight() * (1f / 2f)) &&
                targetPos.y <= myPos.y + player.GetSkillActiveConditionRangeY() + (player.GetSkillActiveConditionRangeHeight() * (1f / 2f)))
            {
              player.UseActiveSkill();
            }
        }
    }
	
	/// <summary>
	/// Returns the slot already bound to this player. Otherwise it returns the first free slot, or
	/// else a new slot with its own deactivated marker. A null player matches the first free slot
	/// in the first loop. The caller must set curPlayer, because the slot stays free until then.
	/// </summary>
	private PlayerFingerTargetPos GetPlayerFingerTargetPosEmptyOrAready(B1Player player)
	{
		for( int i = 0 ; i < _playerfingerTargetPosList.Count ; ++i )
		{
			if( _playerfingerTargetPosList[i].curPlayer == player )
			{
				return _playerfingerTargetPosList[i];
			}
		}

		PlayerFingerTargetPos newObj = null;
		for( int i = 0 ; i < _playerfingerTargetPosList.Count ; ++i )
		{
			if( _playerfingerTargetPosList[i].curPlayer == null )
			{
				newObj = _playerfingerTargetPosList[i];
				break;
			}
		}

		if( newObj == null )
		{
		    newObj = new PlayerFingerTargetPos();
		    newObj.fingerDragMoveGameObj = (GameObject)Instantiate(FingerDragMovePrefab);
		    newObj.fingerDragMoveGameObj.SetActive(false);
		    newObj.fingerDragMoveObj = newObj.fingerDragMoveGameObj.GetComponent<B1FingerDragMoveObject>();
		    _playerfingerTargetPosList.Add(newObj);
		}
		return newObj;
	}
	
	/// <summary>
	/// Linear search. Passing -1 matches the first slot without a touch.
	/// </summary>
	private PlayerFingerTargetPos GetPlayerFingerTargetPosByTouchId(int touchId)
    {
	    for( int i = 0 ; i < _playerfingerTargetPosList.Count ; ++ i )
	    {
	        if (_playerfingerTargetPosList[i].curTouchId == touchId)
	        {
	            return _playerfingerTargetPosList[i];
	        }
	    }
	    
	    return null;
    }

    /// <summary>
    /// Returns the first member whose position lies within radius of touchPos. Because the touchId
    /// check does not depend on the member, the result is null whenever touchId is already bound to
    /// a slot.
    /// </summary>
    private B1Player GetFingerPlayerByCollision( Vector2 touchPos, int touchId, float radius=1f )
    {
        B1Player playerObj = null;
        for (int i = 0; i < _playerList.Count; ++i)
        {
            Vector2 curPlayerPos = _playerList[i].Box.getCenter();
            curPlayerPos.x = _playerList[i].GetCachedTransform().position.x;
            curPlayerPos.y = _playerList[i].GetCachedTransform().position.y;
            if (B1CollisionHelper.PointToCircle(curPlayerPos, radius, touchPos))
            {
                if(GetPlayerFingerTargetPosByTouchId(touchId) != null)
                {
                    continue;
                }
                playerObj = _playerList[i];
                break;
            }
        }

        return playerObj;
    }
	
	/// <summary>
	/// The same circle test for a single player, around its transform's x and y with a default
	/// radius of 1.
	/// </summary>
	public bool IsInPlayerTouch(Vector2 touchPos, B1Player player, float radius=1f)
	{
        Vector2 curPlayerPos = player.Box.getCenter();
        curPlayerPos.x = player.GetCachedTransform().position.x;
        curPlayerPos.y = player.GetCachedTransform().position.y;
        if (B1CollisionHelper.PointToCircle(curPlayerPos, radius, touchPos))
        {
            return true;
        }

		return false;
	}

    private bool _firstApplyBoost = true;
	bool _prevTouched;

	/// <summary>
	/// Press handler for the drag panel. Update's drag logic and its auto-mode switching both key
	/// off the flag set here.
	/// </summary>
	public void OnMouseDown(dfControl control, dfMouseEventArgs args)
    {
        _anyTouchDown = true;
    }

    public void OnMouseMove(dfControl control, dfMouseEventArgs args)
    {

    }

    /// <summary>
    /// Clears the press flag on release.
    /// </summary>
    public void OnMouseUp(dfControl control, dfMouseEventArgs args)
    {
        if (_anyTouchDown)
        {
            _anyTouchDown = false;
        }
    }


    bool _lastJoystickTouchDown;

    float _accumTime;
    bool _curFingerMoveStatechanged;
    bool _mouseTouchDown;
    /// <summary>
    /// Set on a panel press. It is cleared on release, while input is blocked by boss death or
    /// popups, and whenever the game is not in manual drag mode.
    /// </summary>
    bool _anyTouchDown;
    /// <summary>
    /// True from drag start until release or cancel. CalcMove clears _teamFingerPosMoveEnabled on
    /// the first frame this is false.
    /// </summary>
    bool _teamFingerMoving;
    /// <summary>
    /// Gates CalcMove's drag branch in place of the joystick branch. It is set together with
    /// _teamFingerMoving at drag start.
    /// </summary>
    bool _teamFingerPosMoveEnabled;
    float _runtimeMoveSpeed;
    float _mag;

    /// <summary>
    /// Order matters here. Speed is settled first, so the switching and movement that follow use
    /// this frame's value. Held input takes control back from auto, drag input is then sampled,
    /// movement runs, and the boost timer ticks last.
    /// </summary>
    void Update()
    {
        CalcMoveSpeed();
        // With auto battle on, holding the joystick (pad mode) or pressing the panel or mouse
        // (drag mode) hands control back to the player. Releasing returns control to auto.
        if (GetControlType() == ControlType.CT_VirtualPad && GetAutoBattle() )
        {
            bool autoTemp = !_joystick.touchDown;
            SetAutoMove(autoTemp);
        }
        else if (GetControlType() == ControlType.CT_TouchPos_Relative && GetAutoBattle() )
        {
            bool autoTemp = !_anyTouchDown && !Input.GetMouseButtonDown(0);
            SetAutoMove(autoTemp);
        }
        _lastJoystickTouchDown = _joystick.touchDown;

        // Input is ignored, and all drag state is reset, while all bosses are dead or a pause or
        // continue popup is showing.
        if( B1ObjectHelper.gGameController.AllBossDeath == false && B1ObjectHelper.gGameController.IsVisiblePausePopup() == false && B1ObjectHelper.gPlayerController.IsVisibleContinuePlayPopup() == false )
        {
            if (_autoMove == false && GetControlType() == ControlType.CT_TouchPos_Relative)
            {
                // Only the first touch is read. Without touches, the mouse is used instead.
                if (Input.touchCount > 0 && Input.touches != null && Input.touches.Length > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    int fingerId = touch.fingerId;
                    Vector3 screenPos = Camera.main.ScreenToWorldPoint(touch.position);
                    TouchPhase touchState = touch.phase;

                    // At drag start the destination begins at the group's position and
                    // _prevTouchPos at the finger, so the first CalcMove adds no offset.
                    if (_anyTouchDown && touchState == TouchPhase.Began)
                    {
                        Vector2 playerPos = GetCachedTransform().position;
                        _teamFingerMoving = true;
                        _teamFingerPosMoveEnabled = true;
                        _teamFingerDragMoveTargetPos = screenPos;
                        _prevTouchPos = screenPos;
                        _posDest.x = playerPos.x;
                        _posDest.y = playerPos.y;
                    }
                    else if (_anyTouchDown && _teamFingerMoving && (touchState == TouchPhase.Moved || touchState == TouchPhase.Stationary))
                    {
                        screenPos.z = 0;
                        _teamFingerDragMoveTargetPos = screenPos;
                    }
                    else if (touchState == TouchPhase.Canceled)
                    {
                        _teamFingerMoving = false;
                    }
                    else if (touchState == TouchPhase.Ended)
                    {
                        _teamFingerMoving = false;
                    }
                }
                else
                {
                    Vector3 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    const int left_or_right_or_middle = 0;
                    // A mouse drag starts only when the panel press and the button-down happen in
                    // the same frame. _mouseTouchDown stops it from starting again while the
                    // button stays held.
                    if (_anyTouchDown && _mouseTouchDown == false && Input.GetMouseButtonDown(left_or_right_or_middle))
                    {
                        _mouseTouchDown = true;
                        Vector2 playerPos = GetCachedTransform().position;
                        _teamFingerMoving = true;
                        _teamFingerPosMoveEnabled = true;
                        _teamFingerDragMoveTargetPos = screenPos;
                        _prevTouchPos = screenPos;
                        _posDest.x = playerPos.x;
                        _posDest.y = playerPos.y;
                    }
                    else if (_mouseTouchDown == true && Input.GetMouseButtonUp(left_or_right_or_middle))
                    {
                        _mouseTouchDown = false;
                        _teamFingerMoving = false;
                    }
                    else if (_anyTouchDown && _mouseTouchDown == true && _teamFingerMoving == true)
                    {
                        screenPos.z = 0;
                        _teamFingerDragMoveTargetPos = screenPos;
                    }
                }
            }
            else
            {
                // In auto or pad mode every drag flag is reset.
                _teamFingerMoving = false;
                _teamFingerPosMoveEnabled = false;
                _anyTouchDown = false;
                _mouseTouchDown = false;
            }
        }
        else
        {
            _anyTouchDown = false;
            _mouseTouchDown = false;
            _teamFingerMoving = false;
            _teamFingerPosMoveEnabled = false;
        }

        if (_autoMove)
		{
			// Auto mode never uses the tighter walking formation. Manual mode uses it only while
			// input is active.
			EnableWalkingMove(false);
			CalcAutoMove();
		}
        else
		{
			if(_joystick.touchDown || _teamFingerPosMoveEnabled)
			{
				EnableWalkingMove(true);
			}
			else
			{
				EnableWalkingMove(false);
			}
			// CalcMove runs before CalcClustering, so members chase this frame's group position.
			CalcMove();
			CalcClustering();
		}

        // The boost timer ticks in both modes.
        UpdateBoost();
    }

    /// <summary>
    /// Adds every modifier's Variation to 1 and multiplies RestoreMoveSpeed by the total. Example:
    /// base 6 with -0.3 and +0.1 gives 6*0.8 = 4.8. Finite modifiers lose deltaTime each frame and
    /// are dropped once KeepTime reaches 0, but they still count in the frame they expire. With no
    /// modifiers, MoveSpeed snaps back to RestoreMoveSpeed.
    /// </summary>
    private void CalcMoveSpeed()
    {
        if( abnormallist.Count > 0 )
        {
            float variation = 1f;

            abnormalRemoveCandidates.Clear();
            foreach( var pair in abnormallist )
            {
                var list = pair.Value;
                // Iterates backward so that RemoveAt does not shift the entries still to be
                // visited.
                for( var i = list.Count - 1; i >= 0; --i )
                {
                    var self = list[i];
                    variation += self.Variation;
                    if( self.Infinite == false )
                    {
                        self.KeepTime -= Time.deltaTime;
                        if( self.KeepTime <= 0f )
                            list.RemoveAt( i );
                    }
                }

                if( list.Count == 0 )
                    abnormalRemoveCandidates.Add( pair.Key );
            }

            // 반복하는 도중에 삭제할 순 없으므로, 반복이 끝난 후 리스트에서 제거한다.
            for( var i = 0; i < abnormalRemoveCandidates.Count; ++i )
                abnormallist.Remove( abnormalRemoveCandidates[i] );

            MoveSpeed = RestoreMoveSpeed * variation;
        }
        else
            MoveSpeed = RestoreMoveSpeed;
    }

    public float _minMove = 3.7f;
    /// <summary>
    /// Moves the shared group position, not the individual members. Drag mode walks toward _posDest
    /// at MoveSpeed without overshooting on either axis; pad mode moves by the joystick vector
    /// times MoveSpeed. In both modes y is clamped to the limits. An x step is dropped when the
    /// group box already extends past 0 or 8 in that direction.
    /// </summary>
    void CalcMove()
    {
        Vector2 move = Vector2.zero;
        Vector3 touchTargetDif = Vector3.zero;

        if (_teamFingerPosMoveEnabled)
        {
            Vector3 intPlayerPos = (B1PlayerHelper.getPosition());

            // The drag has ended: no move this frame, and clearing the flag sends the next frame
            // to the joystick branch.
            if (!_teamFingerMoving)
            {
                move = Vector2.zero;
                _teamFingerPosMoveEnabled = false;
            }
            else
            {
                if (GetControlType() == ControlType.CT_TouchPos_Relative)
                {
                    // Example: the finger moves from (3,5) to (3.5,6), so _posDest shifts by
                    // (0.5,1) and the group chases that point.
                    if (_prevTouchPos.x != _teamFingerDragMoveTargetPos.x || _prevTouchPos.y != _teamFingerDragMoveTargetPos.y)
                    {
                        _posDest.x += _teamFingerDragMoveTargetPos.x - _prevTouchPos.x;
                        _posDest.y += _teamFingerDragMoveTargetPos.y - _prevTouchPos.y;
                        _posDest.z = 0f;
                    }
                    _prevTouchPos = _teamFingerDragMoveTargetPos;
                    touchTargetDif = _posDest - intPlayerPos;
                    touchTargetDif.z = 0f;                    
                }
                else
                {
                    _posDest.x = _teamFingerDragMoveTargetPos.x;
                    _posDest.y = _teamFingerDragMoveTargetPos.y;
                    _posDest.z = _teamFingerDragMoveTargetPos.z;
                    touchTargetDif = _posDest - intPlayerPos;
                    touchTargetDif.z = 0f;
                }
                // Normalised, so the walking speed does not depend on how far away the destination
                // is.
                move = touchTargetDif.normalized;
            }

            if (move != Vector2.zero)
			{
				B1BoundingBox bbox = B1PlayerHelper.getCurrentBoundingBox();

				_moveVec.x = MoveSpeed * move.x * Time.deltaTime;
				_moveVec.y = 0f;

				Vector2 min = bbox.getMin();
				Vector2 max = bbox.getMax();
				moveBox.setBox(min + _moveVec, max + _moveVec);

				if (B1ObjectHelper.Player != null)
				{
					bool isBump = false;

					if (!isBump)
					{
						if (0f > min.x && _moveVec.x < 0f)
						{
						}
						else if (8f < max.x && _moveVec.x > 0f)
						{
						}
						else
						{
                            // Snaps to _posDest rather than overshooting it. Example: x 2,
                            // destination 2.05, step 0.1 gives x = 2.05. The mirrored branch does
                            // the same when moving left.
                            if (_posDest.x >= intPlayerPos.x)
                            {
                                if (_moveVec.x + intPlayerPos.x > _posDest.x)
                                {
                                    intPlayerPos.x = _posDest.x;
                                }
                                else
                                {
                                    intPlayerPos.x += _moveVec.x;
                                }
                            }
                            else
                            {
                                if (_moveVec.x + intPlayerPos.x > _posDest.x)
                                {
                                    intPlayerPos.x += _moveVec.x;
                                }
                                else
                                {
                                    intPlayerPos.x = _posDest.x;
                                }
                            }
						}
					}
					
                    _moveVec.x = 0f;
                    _moveVec.y = MoveSpeed * move.y * Time.deltaTime;
                    moveBox.setBox(min + _moveVec, max + _moveVec);
					
					bool isBump2 = false;
                
					if (!isBump2)
					{
                        // The same overshoot guard for y in both directions, followed by the clamp
                        // to LimitBackward and LimitForward.
                        if (_posDest.y <= intPlayerPos.y)
                        {
                            if (_moveVec.y + intPlayerPos.y > _posDest.y)
                            {
                                intPlayerPos.y += _moveVec.y;
                            }
                            else
                            {
                                intPlayerPos.y = _posDest.y;
                            }
                        }
                        else
                        {
                            if (_moveVec.y + intPlayerPos.y > _posDest.y)
                            {
                                intPlayerPos.y = _posDest.y;
                            }
                            else
                            {
                                intPlayerPos.y += _moveVec.y;
                            }
                        }

                        if (intPlayerPos.y > LimitForward)
                        {
                            intPlayerPos.y = LimitForward;
                        }
                        else if (intPlayerPos.y < LimitBackward)
                        {
                            intPlayerPos.y = LimitBackward;
                        }
					}

					GetCachedTransform().position = intPlayerPos;
				}
			}
        }
        else
		{
		    
			// The joystick vector is used without normalising and is multiplied by MoveSpeed, so
			// stick deflection sets the step.
			move = dfTouchJoystick.GetJoystickPosition(joystickID);
			B1BoundingBox bbox = B1PlayerHelper.getCurrentBoundingBox();

			_moveVec.x = MoveSpeed * move.x * Time.deltaTime;
			_moveVec.y = 0f;
			
			Vector2 min = bbox.getMin();
			Vector2 max = bbox.getMax();
			moveBox.setBox(min + _moveVec, max + _moveVec);
	
			if (B1ObjectHelper.Player != null)
			{
				Vector3 pos = B1PlayerHelper.getPosition();

                bool isBump = false;

				if (!isBump)
				{
					// Dropping the x step when the box is already past an edge in the moving
					// direction keeps the group inside 0 to 8.
					if (0f > min.x && _moveVec.x < 0f)
					{
					}
					else if (8f < max.x && _moveVec.x > 0f)
					{
					}
					else
					{
						pos.x += _moveVec.x;
					}
				}
				
				_moveVec.x = 0f;
				_moveVec.y = MoveSpeed * move.y * Time.deltaTime;
				moveBox.setBox(min + _moveVec, max + _moveVec);
				
				bool isBump2 = false;

				if (!isBump2)
				{
					pos.y += _moveVec.y;
					if (pos.y > LimitForward)
					{
						pos.y = LimitForward;
					}
					else if (pos.y < LimitBackward)
					{
						pos.y = LimitBackward;
					}
				}
				B1PlayerHelper.setPosition(pos);
			}
        }

        const float movementRateWalkAnim = 0.6f;

        for (int i = 0; i < _playerList.Count; ++i)
        {
            var player = _playerList[i];

            // While dragging, animation speed grows with the remaining distance:
            // |dif|*MoveSpeed*5, with the game-speed ratio as a floor and a cap of 4. Example: dif
            // 0.1 at speed 6 gives 3. Otherwise the rate is |move|*MoveSpeed*0.6; a stick length
            // of 1 at speed 6 gives 3.6.
            if (_teamFingerMoving)
            {
                float gameSpeed = B1ObjectHelper.gFloor.GetGameSpeed();
                float fingerMoveMagnitudeRatio = 5f;
                float fingerMoveDistance = touchTargetDif.magnitude * MoveSpeed * fingerMoveMagnitudeRatio;
                float fingerMoveSpeed = Math.Max(fingerMoveDistance, gameSpeed / B1ObjectHelper.gFloor.normalSpeed);
                float fingerMoveSpeedValue = Mathf.Min(fingerMoveSpeed, 4f);
                player.SetWalkAnimSpeed(fingerMoveSpeedValue);
            }
            else
            {
                float gameSpeed = B1ObjectHelper.gFloor.GetGameSpeed();
                float movementRateWalkAnim2 = movementRateWalkAnim;
                float moveDistance = move.magnitude * MoveSpeed * movementRateWalkAnim2;
                float animSpeed = Math.Max(moveDistance, gameSpeed / B1ObjectHelper.gFloor.normalSpeed);
                float animSpeedValue = Mathf.Min(animSpeed, 4f);
                player.SetWalkAnimSpeed(animSpeedValue);
            }
        }
    }
	
	/// <summary>
	/// Returns zero for an unknown deploy index, so such a member clusters onto the group position
	/// itself.
	/// </summary>
	public Vector3 GetOffset(int DeployIndex)
	{
		if(!Offsets.ContainsKey(DeployIndex))
		{
			return Vector3.zero;
		}

		return Offsets[DeployIndex].Value;
	}

    /// <summary>
    /// Counts valid party IDs (nonzero and not UInt32.MaxValue) and loads the layout for that party
    /// size. It then spawns leader, secondary and third in order at the group position plus each
    /// layout child's position in this transform's local frame. Each spawned member gets group 1,
    /// the next deploy index, an Offsets entry and the shared player parent.
    /// </summary>
    public void createDeployMode()
	{
		Offsets.Clear();
		
        int groupMemberCount = 0;
        if (B1SceneDataBridge.Instance.leader.ID > 0U && B1SceneDataBridge.Instance.leader.ID != UInt32.MaxValue)
            groupMemberCount++;

        if (B1SceneDataBridge.Instance.secondary.ID > 0U && B1SceneDataBridge.Instance.secondary.ID != UInt32.MaxValue)
            groupMemberCount++;
        
        if (B1SceneDataBridge.Instance.third.ID > 0U && B1SceneDataBridge.Instance.third.ID != UInt32.MaxValue)
            groupMemberCount++;

        // Offsets has already been cleared when this returns.
        if( PCDeployCache.Length < groupMemberCount )
        {
			return;
        }

        // The index is party size minus one, so three members use PCDeployCache[2].
        GameObject playerGroupPoints = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_PLAYER, PCDeployCache[groupMemberCount-1], typeof(GameObject)) as GameObject;


		int deployGroupIndex = 0;
		// leader
		Vector3 offset = GetCachedTransform().worldToLocalMatrix.MultiplyVector(playerGroupPoints.transform.GetChild(deployGroupIndex).position);
        // GroupID and DeployIndex are assigned before Initialize runs.
        GameObject go = B1ObjectManager.Instance.ObjectWithoutInitial(B1DataNodeHelper.GetCharacterName(B1SceneDataBridge.Instance.leader.ID), B1PlayerHelper.getPosition() + offset, B1PlayerHelper.getRotation());
        if (go != null)
        {
            B1Player playerComp = B1ObjectHelper.GetSafeComponent<B1Player>(go);
            playerComp.GroupID = 1;
            playerComp.DeployIndex = 0;
			playerComp.Initialize();
			Offsets.Add(0, new KeyValuePair<UInt64, Vector3>(playerComp.GameID, offset));
			
			playerComp.GetCachedTransform().parent = B1ObjectHelper.PlayerCachedTransform;
			
			++deployGroupIndex;
        }
		
		// secondary
		if (B1SceneDataBridge.Instance.secondary.ID > 0U && B1SceneDataBridge.Instance.secondary.ID != UInt32.MaxValue)
		{
			// Uses deployGroupIndex, which advances only on a successful spawn. If the leader
			// failed to spawn, the secondary takes layout child 0 and deploy index 0.
			offset = GetCachedTransform().worldToLocalMatrix.MultiplyVector(playerGroupPoints.transform.GetChild(deployGroupIndex).position);
			go = B1ObjectManager.Instance.ObjectWithoutInitial(B1DataNodeHelper.GetCharacterName(B1SceneDataBridge.Instance.secondary.ID), B1PlayerHelper.getPosition() + offset, B1PlayerHelper.getRotation());
			if (go != null)
			{
				B1Player playerComp = B1ObjectHelper.GetSafeComponent<B1Player>(go);
				playerComp.GroupID = 1;
				playerComp.DeployIndex = deployGroupIndex;
				playerComp.Initialize();
				Offsets.Add(deployGroupIndex, new KeyValuePair<UInt64, Vector3>(playerComp.GameID, offset));
				playerComp.GetCachedTransform().parent = B1ObjectHelper.PlayerCachedTransform;
				++deployGroupIndex;
			}
		}

        // third
        if (B1SceneDataBridge.Instance.third.ID > 0U && B1SceneDataBridge.Instance.third.ID != UInt32.MaxValue)
        {
            offset = GetCachedTransform().worldToLocalMatrix.MultiplyVector(playerGroupPoints.transform.GetChild(deployGroupIndex).position);
            go = B1ObjectManager.Instance.ObjectWithoutInitial(B1DataNodeHelper.GetCharacterName(B1SceneDataBridge.Instance.third.ID), B1PlayerHelper.getPosition() + offset, B1PlayerHelper.getRotation());
            if (go != null)
            {
                B1Player playerComp = B1ObjectHelper.GetSafeComponent<B1Player>(go);
                playerComp.GroupID = 1;
                playerComp.DeployIndex = deployGroupIndex;
                playerComp.Initialize();
                Offsets.Add(deployGroupIndex, new KeyValuePair<UInt64, Vector3>(playerComp.GameID, offset));
                playerComp.GetCachedTransform().parent = B1ObjectHelper.PlayerCachedTransform;
            }
        }

		if(OnCompleteDep!=null)
		OnCompleteDep();
    }

    private bool isRearrangeTag = false;
    /// <summary>
    /// Finds the first deploy index i whose recorded GameID now sits at a different list position
    /// j. It keeps both old offsets, rewrites every entry's GameID from players[i], and starts
    /// RearrangeTag. It returns false while a swap is already running or when every ID still
    /// matches its position. Offsets must hold keys 0 to count-1, because the indexer throws on a
    /// missing key.
    /// </summary>
    public bool rearrangeDeployMode_Tag()
    {
        if( isRearrangeTag == true )
        {
            return false;
        }

        // 모든 플레이어 정보를 끌어모읍니다.
        List<B1Player> players = B1ObjectManager.Instance.getPlayers();
        int playerCount = players.Count;

        int dif1 = -1;
        int dif2 = -1;

        for (int i = 0; i < playerCount; ++i)
        {
            UInt64 gameId = Offsets[i].Key;

            for (int j = 0; j < playerCount; ++j)
            {
                if (gameId == players[j].GameID && i != j)
                {
                    dif1 = i;
                    dif2 = j;
                    break;
                }
            }

            if (dif1 > -1)
            {
                break;
            }
        }

        if (dif1 == -1)
        {
            return false;
        }

        // Example: Offsets[0] records ID A and players[1] is A, so dif1 is 0 and dif2 is 1.
        tagOffset1 = new KeyValuePair<int, Vector3>(dif1, Offsets[dif1].Value);
        tagOffset2 = new KeyValuePair<int, Vector3>(dif2, Offsets[dif2].Value);
        for (int i = 0; i < playerCount; ++i)
        {
            Offsets[i] = new KeyValuePair<UInt64, Vector3>(players[i].GameID, Offsets[i].Value);
        }

        // Started by name, so the coroutine receives the same list instance that was used to
        // rewrite Offsets.
        StartCoroutine("RearrangeTag", players);
        return true;
    }

    private KeyValuePair<int, Vector3> tagOffset1;
    private KeyValuePair<int, Vector3> tagOffset2;

    /// <summary>
    /// Over DirectionTime seconds, moves the player at tagOffset1.Key from offset 2 to offset 1,
    /// and the one at tagOffset2.Key from offset 1 to offset 2. Both positions are relative to the
    /// shared player transform, and both are snapped at the end. isRearrangeTag blocks a second
    /// swap while this runs.
    /// </summary>
    private IEnumerator RearrangeTag(List<B1Player> players)
    {
        isRearrangeTag = true;

        float tagElapsedTime = 0.0f;
        float TimeRate = 0.0f;

        while(TimeRate < 1.0f)
        {
            tagElapsedTime += Time.deltaTime;
            // Clamped so the last iteration lands exactly at 1. DirectionTime 0.2 at 60 fps takes
            // about 12 frames.
            TimeRate = Mathf.Clamp(tagElapsedTime / DirectionTime, 0f, 1f);

            Vector3 dir1 = tagOffset1.Value - tagOffset2.Value;
            players[tagOffset1.Key].GetCachedTransform().position = B1ObjectHelper.PlayerCachedTransform.position + tagOffset2.Value + dir1 * TimeRate;

            Vector3 dir2 = tagOffset2.Value - tagOffset1.Value;
            players[tagOffset2.Key].GetCachedTransform().position = B1ObjectHelper.PlayerCachedTransform.position + tagOffset1.Value + dir2 * TimeRate;

            yield return B1GlobalStaticValue.frameWait;
        }

        // Snaps both players to their exact final positions after the interpolation ends.
        players[tagOffset1.Key].GetCachedTransform().position = B1ObjectHelper.PlayerCachedTransform.position + tagOffset1.Value;
        players[tagOffset2.Key].GetCachedTransform().position = B1ObjectHelper.PlayerCachedTransform.position + tagOffset2.Value;

        isRearrangeTag = false;
    }

    /// <summary>
    /// Resurrects every destroyed member, moves the group to (4,4), and places each revived member
    /// at its layout offset with a fresh Offsets entry, invincibility and effects. Offsets ends up
    /// holding only the revived members. With fixDeployIndex, each member's existing DeployIndex
    /// picks its layout child.
    /// </summary>
    public void rearrangeDeployMode_Rivival(bool fixDeployIndex = false)
    {
	    Offsets.Clear();

        int groupMemberCount = 0;
	    bool isOnlyOnePlayerFixDeploy = false;
        B1ObjectManager.Instance.getPlayersDestroyed(B1GlobalStaticValue.TempPlayerList);
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            B1GlobalStaticValue.TempPlayerList[i].Resurrection();
        }
		// The layout is chosen by the number of destroyed members, not by the full party size.
		groupMemberCount = B1GlobalStaticValue.TempPlayerList.Count;
        // Members are already resurrected and Offsets cleared when this returns.
        if( PCDeployCache.Length < groupMemberCount )
        {
            return;
        }

        GameObject playerPoints = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_PLAYER, PCDeployCache[groupMemberCount-1], typeof(GameObject)) as GameObject;

        B1GlobalStaticValue.TempVector3.x = 4.0f;
        B1GlobalStaticValue.TempVector3.y = 4.0f;
        B1GlobalStaticValue.TempVector3.z = B1PlayerHelper.getPosition().z;
        B1PlayerHelper.setPosition(B1GlobalStaticValue.TempVector3);
        for (int i = 0; i < groupMemberCount; ++i)
        {
            var player = B1GlobalStaticValue.TempPlayerList[i];
		
            if( player != null )
            {
                player.GroupID = 1;
                if (fixDeployIndex == false)
                {
                    player.DeployIndex = i;
                }

                // GetChild needs the deploy index to be below the layout's child count, which
                // matters when fixDeployIndex keeps old indices.
                Vector3 offset = GetCachedTransform().worldToLocalMatrix.MultiplyVector(playerPoints.transform.GetChild(player.DeployIndex).position);
                Offsets.Add(player.DeployIndex, new KeyValuePair<UInt64, Vector3>(player.GameID, offset));
                player.GetCachedTransform().position = B1PlayerHelper.getPosition() + offset;

                player.GetCachedTransform().parent = B1ObjectHelper.Player.transform;

                if (!String.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Invincible))
                {
                    var gameObject_ = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Invincible, player.GetCachedTransform().position, Quaternion.identity);
                    if (gameObject_ != null)
                        gameObject_.transform.parent = player.GetCachedTransform();
                }

                if (!String.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Resurrection))
                {
                    GameObject effObj = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Resurrection, player.GetCachedTransform().position, Quaternion.identity);
                    if (effObj != null)
                        effObj.transform.parent = player.GetCachedTransform();
                }

                // Called once per revived member with the same arguments.
                B1ObjectHelper.gPlayerController.Invincible(3.0f, true);
            }
        }
    }

    /// <summary>
    /// Eases each live member toward the group position plus its deploy offset. The offset is
    /// scaled to 70% while walking; for example, (1,-1) becomes (0.7,-0.7). The easing matches auto
    /// movement except that the minimum step is 0.02 and there is no MoveSpeed limit. Members above
    /// y 14 are left where they are.
    /// </summary>
    public void CalcClustering()
    {
        for (int i = 0; i < _playerList.Count; ++i)
        {
            var player = _playerList[i];
            if (player.IsDestroy)
            {
                continue;
            }

            Vector3 playerPos = player.GetCachedTransform().position;
            // 보스전 체크
            if (playerPos.y > 14.0f)
            {
                continue;
            }
	        float ratioX = 0.7f;
	        float ratioY = 0.7f;
	        const float DefMinMove = 0.02f;
	        const float DefMaxMove = 1f;
	        const float movementRate = 2.5f;

	        Vector3 dif = GetOffset(player.DeployIndex);
	        if( _walkingMoveEnable )
	        {
		        dif.x *= ratioX;
		        dif.y *= ratioY;
	        }
	        Vector3 teamPos = GetCachedTransform().position + dif;

	        // x 값 체크
	        float movementDistanceTeamX = teamPos.x - playerPos.x;
	        // An infinite distance on an axis leaves that axis unchanged.
	        if( float.IsInfinity( movementDistanceTeamX ) == false )
	        {
	            float scaleTeamX = Mathf.Pow(Mathf.Min(Mathf.Abs(movementDistanceTeamX), 1f), 2);
	            float stepX = (movementDistanceTeamX * scaleTeamX * movementRate) * Time.deltaTime;
			    
	            // Skipping a zero step keeps members still when deltaTime is 0. Without it, the
	            // minimum-step rule below would push them 0.02 in the positive direction whatever
	            // side the target is on.
	            if( stepX != 0.0f )
	            {
		            if( Mathf.Abs(stepX) < Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamX) ) )
		            {
			            if(stepX >= 0f)
				            stepX = Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamX) );
			            else
				            stepX = -Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamX) );
		            }

		            if( Mathf.Abs(stepX) > Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamX) ) )
		            {
			            if(stepX >= 0f)
				            stepX = Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamX) );
			            else
				            stepX = -Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamX) );
		            }

		            playerPos.x += stepX;
	            }
	        }
	        // y 값 체크
	        float movementDistanceTeamY = teamPos.y - playerPos.y;
            if( float.IsInfinity( movementDistanceTeamY ) == false )
	        {
	            float scaleTeamY = Mathf.Pow(Mathf.Min(Mathf.Abs(movementDistanceTeamY), 1f), 2);
	            float stepY = (movementDistanceTeamY * scaleTeamY * movementRate) * Time.deltaTime;

	            if( stepY != 0.0f )
	            {
		            if( Mathf.Abs(stepY) < Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamY) ) )
		            {
			            if(stepY >= 0f)
				            stepY = Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamY) );
			            else
				            stepY = -Mathf.Min( DefMinMove, Mathf.Abs(movementDistanceTeamY) );
		            }

		            if( Mathf.Abs(stepY) > Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamY) ) )
		            {
			            if(stepY >= 0f)
				            stepY = Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamY) );
			            else
				            stepY = -Mathf.Min( DefMaxMove, Mathf.Abs(movementDistanceTeamY) );
		            }

		            playerPos.y += stepY;
	            }
	        }
			
	        player.GetCachedTransform().position = playerPos;
        }
    }

    public void Grouping()
    {
    }

    /// <summary>
    /// Stackable modifiers add another entry on every call. A non-stackable one keeps a single
    /// entry per ID, replaced on each call so that its timer restarts. A non-stackable call is
    /// ignored if the ID already holds several entries.
    /// </summary>
    public void AddAbnormal( uint abnormalID, B1AbnormalMoveSpeed abnormal )
    {
        if( abnormallist.ContainsKey( abnormalID ) == false )
            abnormallist.Add( abnormalID, new List<B1AbnormalMoveSpeed>() );

        // 개별갱신스킬이 아니거나, 리스트에 스킬정보가 없으면 추가
        if( abnormal.Stackable == true || abnormallist[abnormalID].Count == 0 )
            abnormallist[abnormalID].Add( new B1AbnormalMoveSpeed( abnormal ) );

        // 그 이외에는 해당 스킬에 대한 효과시간 갱신
        else if( abnormallist[abnormalID].Count == 1 )
            abnormallist[abnormalID][0] = new B1AbnormalMoveSpeed( abnormal );
    }

    public bool IsEnableWalkingMove()
    {
		return _walkingMoveEnable;
    }

	/// <summary>
	/// Only stores the flag; CalcClustering reads it on its next pass.
	/// </summary>
	public void EnableWalkingMove(bool enable)
	{
		_walkingMoveEnable = enable;
	}

    private float _boostSpeedUpRatio = 0f;
    private float _firstDurationTimeSec = 0f;
    private GameObject[] _boostEffects;
    private bool _boostEffectEnable = false;
    private bool _boostEffectEnableChanged = false;
    private float _boostdurationTimeSec = 0f;
    /// <summary>
    /// The latest call sets the multiplier, and the duration is added to any remaining time; for
    /// example, 2 s left plus a 3 s call gives 5 s. On the first call, one run-dust effect is
    /// created per member if the effect name is set. The immediate UpdateBoost applies the speed
    /// and also subtracts one frame's deltaTime.
    /// </summary>
    public void StartApplyBoost(float moveSpeedUpRatio, float durationTimeSec) {
        _boostSpeedUpRatio = moveSpeedUpRatio;

        if (!String.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_RunDust) && _boostEffects == null) {
            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
            // Sized to the party at creation time, so members added later get no effect.
            _boostEffects = new GameObject[B1GlobalStaticValue.TempPlayerList.Count];

            for (int i = 0; i < _boostEffects.Length; ++i) {
                _boostEffects[i] = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_RunDust, B1GlobalStaticValue.TempPlayerList[i].GetCachedTransform().position, Quaternion.identity);
                if (_boostEffects[i] != null) {
                    _boostEffects[i].transform.parent = B1GlobalStaticValue.TempPlayerList[i].GetCachedTransform();
                }
            }
        }

        _boostEffectEnable = true;
        _boostdurationTimeSec += durationTimeSec;
        _boostEffectEnableChanged = true;
        UpdateBoost();
    }

    /// <summary>
    /// Counts the remaining time down each frame. When a boost starts or expires, it toggles the
    /// effects and reparents them onto members by index, resets the ratio to 0 on expiry, and
    /// re-derives speed. Example: 10.35 under ratio 1.5 returns to 6.9 when the boost ends.
    /// </summary>
    public void UpdateBoost() {
        if (_boostdurationTimeSec > 0f) {
            _boostdurationTimeSec -= Time.deltaTime;
            if (_boostdurationTimeSec <= 0f) {
                _boostdurationTimeSec = 0f;
                _boostEffectEnableChanged = true;
                _boostEffectEnable = false;
            }
        }

        if( _boostEffectEnableChanged)
        {
            _boostEffectEnableChanged = false;

            if (_boostEffects != null) {
                for (int i = 0; i < _boostEffects.Length; ++i) {
                    if (_boostEffects[i] != null) {
                        _boostEffects[i].SetActive(_boostEffectEnable);

                        if (_boostEffectEnable) {
                            // Refetches the players for every effect and pairs effect i with
                            // member i, so there must be at least as many players as effects.
                            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
                            _boostEffects[i].transform.parent = B1GlobalStaticValue.TempPlayerList[i].GetCachedTransform();
                            _boostEffects[i].transform.position = B1GlobalStaticValue.TempPlayerList[i].GetCachedTransform().position;
                        }
                    }
                }
            }

            if (!_boostEffectEnable) {
                // A ratio of 0 tells UpdateMoveSpeedIncOption that no boost is active.
                _boostSpeedUpRatio = 0f;
            }

            UpdateMoveSpeedIncOption();
        }
    }
}
