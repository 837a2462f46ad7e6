/*
 * While the torch is active, adds currencyAddValue to currency and score once per currencyAddTime
 * seconds. ToggleActive makes an indicator object's visibility match the torch state.
 */
using UnityEngine;

public class LightEffect : Effect
{
    public CameraTorch torchScript;
	public GameObject activationIndicator;

    public float currencyAddTime = 1f;

    private float currencyTimer;

    private LuxGameScript gs;
    
    private void Start()
    {
        gs = LuxGameScript.Instance;
    }

    private void Update()
    {
        Timer();
    }

    private void Timer()
    {
        if (torchScript.Active)
        {
            currencyTimer += Time.deltaTime;
            if (currencyTimer >= currencyAddTime)
            {
                // The timer is not reset when the torch turns off, so partial progress carries
                // over to the next activation.
                currencyTimer = 0f;
                ShopController.Instance.AddCurrency(currencyAddValue);

                gs.UpdateCurrentScore(currencyAddValue);
            }
        }
    }

	public void ToggleActive() {
		if (torchScript.Active && !activationIndicator.activeSelf) {
			activationIndicator.SetActive(true);
		} else if (!torchScript.Active && activationIndicator.activeSelf) {
			activationIndicator.SetActive(false);
		}
	}
}
