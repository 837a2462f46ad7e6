/*
 * Runs a two-press frost throw on the selected ball. The first FrostHand call shows the ball and
 * starts a wind loop. The second starts its position tween, plays the throw sound, adds currency
 * and score, and disables the button. FrozenScreen then swaps the wind for the ice screen, and 1.5
 * seconds later Restart re-enables the button and resets the ball, tween and animations.
 */
using UnityEngine;
using System.Collections;

public class FrostEffect : Effect
{
    public GameObject[] balls;
    public GameObject iceScreen;
    public BoxCollider buttonCollider;

    [Header("Sounds")]
    public AudioClip frostSound;
    public AudioClip throwSound;
    public AudioClip windSound;

    private int currentIndex;
    private int state;
    private TweenPosition posTween;

    private LuxGameScript gs;

    private void Start()
    {
        gs = LuxGameScript.Instance;

        SelectItem(0);
    }

    /// <summary>
    /// Must run before FrostHand, since posTween is cached here from the chosen ball. Start selects
    /// index 0.
    /// </summary>
    public void SelectItem(int index)
    {
        currentIndex = index;
        posTween = balls[currentIndex].GetComponent<TweenPosition>();
    }

    public void FrostHand()
    {
        state += 1;
        if (state == 1)
        {
            balls[currentIndex].SetActive(true);
            LuxAudioScript.Instance.PlayLoopSound(windSound, 0, string.Empty);
        }
        if (state == 2)
        {
            posTween.enabled = true;
            LuxAudioScript.Instance.PlaySound(throwSound);
            StartCoroutine(FrozenScreen());
            // Presses through this collider stay blocked until Restart runs, about 2 seconds
            // later.
            buttonCollider.enabled = false;
            ShopController.Instance.AddCurrency(currencyAddValue);
            state = 0;

            gs.UpdateCurrentScore(currencyAddValue);
        }
    }

    private IEnumerator FrozenScreen()
    {
        yield return new WaitForSeconds(0.5f);
        LuxAudioScript.Instance.StopLoopSound();
        iceScreen.SetActive(true);
        iceScreen.GetComponent<UI2DSpriteAnimation>().Play();
        LuxAudioScript.Instance.PlaySound(frostSound);
        yield return new WaitForSeconds(1.5f);
        Restart();
    }

    private void Restart()
    {
        buttonCollider.enabled = true;
        iceScreen.SetActive(false);
        iceScreen.GetComponent<UI2DSpriteAnimation>().ResetToBeginning();
        balls[currentIndex].SetActive(false);
        balls[currentIndex].GetComponent<UI2DSpriteAnimation>().ResetToBeginning();
        posTween.ResetToBeginning();
        posTween.enabled = false;
    }
}
