/*
 * Shows the side block only when the screen's height-to-width ratio is below 1.5. A 1536×2048
 * screen (1.33) shows it, and a 1080×1920 screen (1.78) hides it.
 */
using UnityEngine;

public class B1UISideBlock : MonoBehaviour
{
    [SerializeField]
    private dfControl SideBlock;

    public B1UISideBlock() { }

    void Awake()
    {
        Vector2 screenSize = SideBlock.GetManager().GetScreenSize();
        if (screenSize.y / screenSize.x < 1.5f)
        {
            SideBlock.gameObject.SetActive(true);
        }
        else
        {
            SideBlock.gameObject.SetActive(false);
        }
    }
}
