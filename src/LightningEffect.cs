/*
 * While taserPressed is set, plays a looping sound and the taser animation, and adds currency and
 * score every currencyAddTime seconds. Clearing the flag stops both and zeroes the timer. Start
 * registers this component with the Taser.
 */
using UnityEngine;

public class LightningEffect : Effect
{
    public Taser activeTaserScript;
    public AudioClip soundEffect;
    public bool taserPressed;

    public float currencyAddTime = 1f;

    private bool taserActivated;
    private float currencyTimer;

    private LuxGameScript gs;

    private void Start()
    {
        gs = LuxGameScript.Instance;
        activeTaserScript.SetGameScript(this);
    }

    private void Update()
    {
        PlayEffect();
        Timer();
    }

    private void PlayEffect()
    {
        if (taserPressed)
        {
            // taserActivated latches the start, so the sound and animation begin only once per
            // press rather than on every frame.
            if (!taserActivated)
            {
                taserActivated = true;
                // The postfix makes the audio script create a separate looping object keyed by
                // this object's name, so StopLoopSound can remove just this loop.
                LuxAudioScript.Instance.PlayLoopSound(soundEffect, 0, "_" + gameObject.name);
                activeTaserScript.PlayAnimation();
            }
        }
        else if (!taserPressed && taserActivated)
        {
            taserActivated = false;
            LuxAudioScript.Instance.StopLoopSound("_" + gameObject.name);
            activeTaserScript.StopAnimation();
            currencyTimer = 0f;
        }
    }

    private void Timer()
    {
        if (taserActivated)
        {
            currencyTimer += Time.deltaTime;
            if (currencyTimer >= currencyAddTime)
            {
                currencyTimer = 0f;
                ShopController.Instance.AddCurrency(currencyAddValue);
                
                gs.UpdateCurrentScore(currencyAddValue);
            }
        }
    }
}
