/*
 * Time boost with a cooldown. StartTimeBoost raises Time.timeScale to boostMultiplier and shows a
 * countdown. When the countdown ends, timeScale returns to 1 and the label is hidden. A cooldown
 * indicator then fills, and both flags clear once it is full.
 */
using UnityEngine;

public class TimeEffect : MonoBehaviour
{
    public bool isStart, onCooldown;

    public UILabel boostTimeLabel;
    public UI2DSprite cooldownIndicator;

    public float boostTime = 10f;
    public float boostCooldown = 20f;
    public float boostMultiplier = 1.5f;

    private float boostTimer, cooldownTimer;

    private void Update()
    {
        UpdateTimers();
    }

    private void UpdateTimers()
    {
        if (isStart)
        {
            if (onCooldown)
            {
                cooldownTimer += Time.deltaTime;
                UpdateIndicator();
                if (cooldownTimer >= boostCooldown)
                {
                    cooldownTimer = 0f;                    
                    onCooldown = false;
                    isStart = false;
                }
            }
            else
            {
                // Time.deltaTime is already scaled by timeScale, so dividing by the multiplier
                // keeps the countdown in real seconds. With 1.5, a frame of 0.01 real seconds
                // reports 0.015 and subtracts 0.01.
                boostTimer -= (Time.deltaTime / boostMultiplier);
                UpdateBoostTimeLabel();
                if (boostTimer <= 0f)
                {
                    boostTimer = boostTime;
                    onCooldown = true;
                    Time.timeScale = 1f;
                    boostTimeLabel.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    private void UpdateBoostTimeLabel()
    {
        // The "00" format rounds to two whole digits, so 9.6 shows as 10.
        boostTimeLabel.text = boostTimer.ToString("00");
    }

    private void UpdateIndicator()
    {
        cooldownIndicator.fillAmount = cooldownTimer / boostCooldown;
    }

    public void StartTimeBoost()
    {
        isStart = true;
        Time.timeScale = boostMultiplier;
        boostTimer = boostTime;
        cooldownTimer = 0f;
        onCooldown = false;
        boostTimeLabel.transform.parent.gameObject.SetActive(true);
    }
}
