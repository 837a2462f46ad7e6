/*
 * Carousel for picking a level. SwitchLeft and SwitchRight wrap around the items array, show only
 * the chosen item and store its index under the "level" preference. ShowSelect and CloseSelect
 * swap between the select and game containers.
 */
using UnityEngine;

public class LuxSelectScript : MonoBehaviour
{
    public static LuxSelectScript Instance;

    public GameObject selectContainer;
    public GameObject gameContainer;
    public GameObject[] items;

    private int itemIndex, maxIndex, prevIndex;

    private void Awake()
    {
        Instance = this;
        // Requires at least one item. An empty array leaves maxIndex at -1, and items[0] throws.
        maxIndex = items.Length - 1;
        items[0].SetActive(true);
    }

    private void Start()
    {
        ShowSelect();
    }

    public void SwitchLeft()
    {
        prevIndex = itemIndex;

        // Example with 3 items: index 0 wraps to 2 when moving left, and index 2 wraps to 0 when
        // moving right.
        if (itemIndex == 0)
        {
            itemIndex = maxIndex;
        }
        else
        {
            itemIndex -= 1;
        }

        items[prevIndex].SetActive(false);
        items[itemIndex].SetActive(true);
        // Saved on every switch, so the last viewed item persists even if Load is never pressed.
        PlayerPrefs.SetInt("level", itemIndex);
        PlayerPrefs.Save();
    }

    public void SwitchRight()
    {
        prevIndex = itemIndex;

        if (itemIndex == maxIndex)
        {
            itemIndex = 0;
        }
        else
        {
            itemIndex += 1;
        }

        items[prevIndex].SetActive(false);
        items[itemIndex].SetActive(true);
        PlayerPrefs.SetInt("level", itemIndex);
        PlayerPrefs.Save();
    }

    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
    }

    public void CloseSelect()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }

    public void Load()
    {
        CloseSelect();
    }
}
