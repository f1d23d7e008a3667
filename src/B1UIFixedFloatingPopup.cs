/*
 * Shows a tooltip panel when its trigger control is clicked and hides it again on the next press.
 * Start hides the panel. The click handler shows it and starts a coroutine that checks input once
 * per wait step.
 */
using UnityEngine;
using System.Collections;

public class B1UIFixedFloatingPopup : MonoBehaviour
{
    public dfControl _tooltipPanel;

    public B1UIFixedFloatingPopup() { }

    public void Start()
    {
        if (_tooltipPanel != null)
        {
            _tooltipPanel.Hide();
        }
    }

    public void OnClickTootipDestControl(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        if (_tooltipPanel == null)
        {
            return;
        }

        _tooltipPanel.Show();

        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        
        // The coroutine is started by name, so it can be stopped with the same string through
        // StopCoroutine.
        StartCoroutine("AnyTouchUpdate");
    }

    private IEnumerator AnyTouchUpdate()
    {
        // If the panel is missing or already hidden, the loop never starts.
        if (_tooltipPanel == null || !_tooltipPanel.IsVisible)
            yield break;

        while (true)
        {
            dfControl targetControl = dfInputManager.ControlUnderMouse;

            // A left mouse press, or the first touch entering its Began phase, closes the panel
            // wherever it lands and ends the loop.
            bool isTouchDown = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
            if (isTouchDown)
            {
                _tooltipPanel.Hide();
                break;
            }

            yield return B1GlobalStaticValue.frameWait;
        }
    }
}
