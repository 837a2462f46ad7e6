/*
 * Each Shoot call toggles the laser object. Only the switch-on press plays a random laser sound
 * and adds currency and score.
 */
using UnityEngine;

public class LaserEffect : Effect
{
    public bool laserActive;
    
    public GameObject effectObject;

    public AudioClip[] laserSounds;

    private LuxGameScript gs;

    private void Start()
    {
        gs = LuxGameScript.Instance;
    }

    public void Shoot()
    {
        if (!laserActive)
        {
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Length-1 can be picked.
            LuxAudioScript.Instance.PlaySound(laserSounds[Random.Range(0, laserSounds.Length)]);
            effectObject.SetActive(true);
            laserActive = true;
            ShopController.Instance.AddCurrency(currencyAddValue);

            gs.UpdateCurrentScore(currencyAddValue);
        }
        else if(laserActive)
        {            
            effectObject.SetActive(false);
            laserActive = false;
        }
    }
}
