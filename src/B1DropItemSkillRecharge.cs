/*
 * Pickup item that, when applied, flashes a floating label over the item and cuts one player's
 * remaining skill cooldown by five seconds. Apply builds the label text from two system messages
 * and places it above the item in world space. It then converts that point to GUI coordinates and
 * plays the label's animation. The label part runs only while a player controller exists, but the
 * cooldown cut runs regardless. The player is chosen by matching CharacterTableId against each
 * player's table ID.
 */
using UnityEngine;

// 스킬 쿨타임 감소
public class B1DropItemSkillRecharge : B1ItemBase
{
    /// <summary>
    /// Cast to uint and compared with GetTableID; only the first matching player is affected.
    /// </summary>
    public int CharacterTableId = 1;

    public B1DropItemSkillRecharge()
:base()
    { }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }
    protected override void Apply()
    {
        float RechargeDecreaseTimeSec = 5;

        if (B1ObjectHelper.gPlayerController != null)
        {
            /// GUI에 텍스트 표시 (스킬 쿨타임 -5초)
            B1GlobalValue.FloatingText Text = B1ObjectHelper.gValue.SkillCoolTimeLabelEffect;
            if (Text != null)
            {
                Text.Label.Opacity = 1;
                B1GlobalHelper.SetVisible(Text.Label, true);
                string strTxt = B1DataNodeHelper.GetSystemMessage(1198);
                string strSec = B1DataNodeHelper.GetSystemMessage(1199);
                string strDecreaseTime = B1StringHelper.StrBuilder.Append(strTxt).Append(" -").Append(RechargeDecreaseTimeSec).Append(strSec).ToString();
                B1GlobalHelper.SetText(Text.Label, strDecreaseTime, true);

                // 데미지 텍스트 위치 표시 처리
                float textWorldPointY = 0;
                // The label's base height is the top of the item's bounding box, or the
                // transform's y when there is no box, and is then raised by 1.
                B1BoundingBox bbox = getCurrentBoundingBox();
                if (bbox == null)
                {
                    textWorldPointY = GetCachedTransform().position.y;
                }
                else
                {
                    textWorldPointY = bbox.getMax().y;
                }



                // Shifts the label left by half its width scaled by 8/640; a label 160 wide gives
                // 8*160*0.5/640 = 1 unit.
                float crossStandard = (8 * Text.Label.Size.x * 0.5f) / 640.0f;
                textWorldPointY += 1.0f;
                float textWorldPointX = GetCachedTransform().position.x - (crossStandard);

                // Near the right side x is pulled back: at x = 7.6, 7.6/8 = 0.95, so x moves left
                // by 8*(0.95-0.85) = 0.8 to 6.8, and the clamp caps the shift at 1.2.
                float thresholdPosX = (Mathf.Clamp(textWorldPointX / 8.0f, 0, 1.0f));
                if (thresholdPosX >= 0.85f)
                {
                    thresholdPosX = thresholdPosX - 0.85f;
                    textWorldPointX = textWorldPointX - (8 * thresholdPosX);
                }

                dfGUIManager Man = Text.Label.GetManager();

                B1GlobalStaticValue.TempVector3.x = textWorldPointX;
                B1GlobalStaticValue.TempVector3.y = textWorldPointY;
                B1GlobalStaticValue.TempVector3.z = 0;

                Vector3 dPos = (Vector3)Man.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
                Text.Label.RelativePosition = dPos;
                Text.dmgController.Play();
            }
        }

        // 해당 캐릭터의 스킬 쿨타임 감소
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
        uint tableId = (uint)CharacterTableId;
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; i++)
        {
            B1Player p = B1GlobalStaticValue.TempPlayerList[i];
            if (tableId == p.GetTableID())
            {
                // Clamped at zero: 3 seconds left becomes 0, and 12 becomes 7.
                p.ActiveSkill.rechargeRemainTime = Mathf.Max(p.ActiveSkill.rechargeRemainTime - RechargeDecreaseTimeSec, 0);
                break;
            }
        }
    }
}
