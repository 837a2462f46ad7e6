/*
 * Base component holding the amount each effect adds to currency and score.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public int currencyAddValue = 1;
}
