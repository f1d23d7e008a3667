/*
 * Pickup item that adds timeSec seconds to the game controller's time and shows a floating label
 * made of a system message, " +" with the seconds, and a seconds suffix. Both the time bonus and
 * the label run only while a player controller exists. The label is placed above the item the same
 * way as in the skill recharge item, then converted to GUI coordinates and animated.
 */
using UnityEngine;

// 시간 플러스
public class B1DropItemTimePlus : B1ItemBase
{
    /// <summary>
    /// Seconds added to GameTimeSec and printed in the label.
    /// </summary>
    public int timeSec = 3;

    public B1DropItemTimePlus()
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
        if (B1ObjectHelper.gPlayerController != null)
        {
            // The guard tests the player controller, while the time is added on the game
            // controller.
            B1ObjectHelper.gGameController.GameTimeSec += timeSec;

            /// GUI에 텍스트 표시 ([시간 플러스] +초)
            B1GlobalValue.FloatingText Text = B1ObjectHelper.gValue.TimePlusLabelEffect;
            if (Text != null)
            {
                Text.Label.Opacity = 1;
                B1GlobalHelper.SetVisible(Text.Label, true);
                string strTxt = B1DataNodeHelper.GetSystemMessage(1200);
                string strSec = B1DataNodeHelper.GetSystemMessage(1199);
                string strTimerPlus = B1StringHelper.StrBuilder.Append(strTxt).Append(" +").Append(timeSec).Append(strSec).ToString();
                B1GlobalHelper.SetText(Text.Label, strTimerPlus, true);

                // 데미지 텍스트 위치 표시 처리
                float textWorldPointY = 0;
                B1BoundingBox bbox = getCurrentBoundingBox();
                if (bbox == null)
                {
                    textWorldPointY = GetCachedTransform().position.y;
                }
                else
                {
                    textWorldPointY = bbox.getMax().y;
                }


                // Same placement math: a label 160 wide moves the text 1 unit left, and x values
                // past 0.85 of 8 are pulled back by up to 1.2.
                float crossStandard = (8 * Text.Label.Size.x * 0.5f) / 640.0f;
                textWorldPointY += 1.0f;
                float textWorldPointX = GetCachedTransform().position.x - (crossStandard);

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

                // TempVector3 is shared scratch, so all three of its fields are set just before
                // the conversion.
                Vector3 dPos = (Vector3)Man.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
                Text.Label.RelativePosition = dPos;
                Text.dmgController.Play();
            }
        }
    }
}
