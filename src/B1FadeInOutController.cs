/*
 * Drives a full-screen fade by stepping the fValue of every B1UIEventFloatValue under a UI panel
 * on a fixed timer, where 1 is covered and 0 is clear. Initialize caches the panel, its label and
 * the value components, sets every value to 1, shows the level message and starts FadeIn. Fade
 * shows the panel with a message and starts FadeOut, which raises the values to 1, raises
 * NotifyFadeOutComplete, waits FadeOffTime and then chains into FadeIn. FadeIn lowers the values
 * and calls FadeInComplete once, partway down. The coroutines are started by string name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class B1FadeInOutController : MonoBehaviour
{
    public Component UIPanelComponent;
    
    public float FadeOutOffsetTime = 1.0f;
    /// <summary>
    /// FadeOutTime and FadeInTime are seconds for a full 0-to-1 ramp. For example, with UpdateTime
    /// 0.1 and FadeOutTime 3, each tick adds about 0.033, so the ramp takes about 30 ticks.
    /// </summary>
    public float FadeOutTime = 3.0f;
    public float FadeOffTime = 1.0f;
    public float FadeInTime = 3.0f;
    public float FadeInOffsetTime = 1.0f;
    /// <summary>
    /// Despite its name, this is compared with the opacity value, not a time: FadeInComplete fires
    /// once a value drops to 0.25 or below.
    /// </summary>
    public float FadeInCompleteCallbackOffsetTime = 0.25f;
    public float UpdateTime = 0.1f;

    B1UIEventFloatValue[] FadeOpacityEvents;
    dfLabel FadeOutMessage;
    dfPanel FadePanel;


    bool IsFade = false;
    bool GameStartFade = true;

    public bool _IsFade
    {
        get { return IsFade; }
    }
   
	public Action NotifyFadeOutComplete;

    public void Initialize()
    {
        // The panel, value components and label are cached only when UIPanelComponent is set.
        // Otherwise they keep their previous values.
        if (UIPanelComponent)
        {
            FadePanel = B1ObjectHelper.GetSafeComponent<dfPanel>(UIPanelComponent);
            B1GlobalHelper.SetVisible(FadePanel, true);

			// GameObject에서 직접 찾아야함.

			FadeOpacityEvents = UIPanelComponent.GetComponentsInChildren<B1UIEventFloatValue>();
			if (FadeOpacityEvents != null)
			{
				for(int i = 0; i < FadeOpacityEvents.Length; ++i)
				{
					// Starting every value at 1 makes the first FadeIn begin from fully covered.
					FadeOpacityEvents[i].fValue = 1;
				}
			}

            FadeOutMessage = UIPanelComponent.GetComponentInChildren<dfLabel>();
        }

        B1GlobalHelper.SetText(FadeOutMessage, B1ObjectHelper.gLevelManager.CurrLevelMessage());
        B1ObjectHelper.GetSafeComponent<SpriteRenderer>(B1ObjectHelper.Fade).color = Color.black;
        StartCoroutine("FadeIn");
    }

    public void Fade(string message)
    {
        B1GlobalHelper.SetVisible(FadePanel, true);
        B1GlobalHelper.SetEnable(FadePanel, true);
        B1GlobalHelper.SetText(FadeOutMessage, message);
        IsFade = true;
        StartCoroutine("FadeOut");
    }

    void FadeOutComplete()
    {
        IsFade = false;
        if(NotifyFadeOutComplete != null)
        {
            NotifyFadeOutComplete();
        }
    }

    void FadeInComplete()
    {
        B1GlobalHelper.SetVisible(FadePanel, false);
        B1GlobalHelper.SetEnable(FadePanel, false);
        IsFade = false;
        B1ObjectHelper.gGameController.FadeInComplete();
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(FadeOutOffsetTime + UpdateTime);
        
        bool End = false;
        while (!End)
        {
            // The loop ends on the first component to reach 1. The break skips any later
            // components for that tick.
            for (int i = 0; i < FadeOpacityEvents.Length; ++i)
            {
                B1UIEventFloatValue e = FadeOpacityEvents[i];
                float Value = e.fValue;

                Value = Mathf.Min(Value + (UpdateTime / FadeOutTime), 1.0f);
                e.fValue = Value;

                if (Value >= 1.0f)
                {
                    End = true;
                    break;
                }
            }

            yield return new WaitForSeconds(UpdateTime);
        }

        // The notification fires at full cover, before the FadeOffTime pause and before the fade
        // back in.
        FadeOutComplete();

        yield return new WaitForSeconds(FadeOffTime);       
        StartCoroutine("FadeIn");
    }

    IEnumerator FadeIn()
    {
        if (B1ObjectHelper.Fade != null)
        {
            // The fade sprite that Initialize turned black is hidden as soon as fading in begins.
            B1ObjectHelper.Fade.SetActive(false);
        }

        bool IsComplete = false;
        bool End = false;
        while (!End)
        {
            float Opacity = 0;
            if (FadeOpacityEvents != null)
            {
                for (int i = 0; i < FadeOpacityEvents.Length; ++i)
                {
                    B1UIEventFloatValue e = FadeOpacityEvents[i];
                    Opacity = e.fValue;

                    Opacity = Mathf.Max(Opacity - (UpdateTime / FadeInTime), 0);

                    e.fValue = Opacity;

                    if (Opacity <= 0)
                    {
                        End = true;
                        break;
                    }
                    else
                    {
                        if (!IsComplete)
                        {
                            // The IsComplete guard makes FadeInComplete run only once. It hides
                            // the panel while the values keep falling to 0.
                            if (Opacity <= FadeInCompleteCallbackOffsetTime)
                            {
                                IsComplete = true;
                                FadeInComplete();
                            }
                        }
                    }
                }
            }            

            yield return new WaitForSeconds(UpdateTime);

            if (GameStartFade)
            {
                GameStartFade = false;
            }
        }

        yield return new WaitForSeconds(FadeInOffsetTime);
    }
}
