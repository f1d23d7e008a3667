/*
 * Fits a GUI laid out for a 640-wide, 1060-high reference screen to taller screens. Awake finds
 * the manager and calls Apply. Apply raises the manager's fixed height by the extra height the
 * screen has when scaled to 640 wide. It then rescales two sets of controls: one only vertically,
 * the other also in width so its aspect ratio holds.
 */
using UnityEngine;

public class B1UIFlexible : MonoBehaviour
{
    private dfGUIManager guiManager;

    [SerializeField]
    private dfControl[] ControlsRatio; // 변화된 길이나 넓이에 비례해서 변경한다.
    [SerializeField]
    private dfControl[] ControlsRatioRateMaintenance; // 변화된 비율에 따라서 변경하지만 비율은 유지한다.

    public B1UIFlexible() { }

    public void Awake()
    {
        guiManager = B1ObjectHelper.GetSafeComponent<dfGUIManager>(this);
        Apply();
    }

    public void Apply()
    {
        if(guiManager == null)
        {
            return;
        }

        Vector2 screenSize = guiManager.GetScreenSize();

        // At 640×1136 this gives 1136−1060 = 76. At 1080×1920 it gives 1920×(640/1080)−1060 ≈
        // 77.8, ceiled to 78. Screens no taller than the reference ratio give zero or less and
        // change nothing.
        float addHeight = screenSize.y * (640f / screenSize.x) - 1060f;
        int addHeightInt = Mathf.CeilToInt(addHeight);
        if (addHeightInt > 0)
        {
            // 실제 조절
            guiManager.FixedHeight += addHeightInt;

            if (ControlsRatio != null)
            {
                for (int i = 0; i < ControlsRatio.Length; ++i)
                {
                    dfControl ctrl = ControlsRatio[i];
                    if (ctrl == null)
                    {
                        continue;
                    }

                    Vector2 size = ctrl.Size;
                    // The control keeps its share of 1060 applied to the new fixed height: 530
                    // high with a fixed height of 1138 gives ceil(0.5×1138) = 569.
                    size.y = Mathf.CeilToInt((size.y / 1060f) * guiManager.FixedHeight);
                    ctrl.Size = size;
                }
            }

            if (ControlsRatioRateMaintenance != null)
            {
                for (int i = 0; i < ControlsRatioRateMaintenance.Length; ++i)
                {
                    dfControl ctrl = ControlsRatioRateMaintenance[i];
                    if (ctrl == null)
                    {
                        continue;
                    }

                    Vector2 size = ctrl.Size;
                    float newHeight = Mathf.CeilToInt((size.y / 1060f) * guiManager.FixedHeight);
                    // Width grows by the height change times the old width/height ratio. For
                    // example, 100×200 growing to a height of 220 becomes 110×220.
                    size.x += (newHeight - size.y) * (size.x / size.y);
                    size.y = newHeight;
                    ctrl.Size = size;
                }
            }
        }
    }
}
