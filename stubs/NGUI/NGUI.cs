// Stand-in for NGUI, the outside UI library, which can't run here: only the members that src/
// calls. Widgets hold what they would draw; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

/// <summary>Moves its widget while enabled; positions are not drawn here, so there is no start
/// to go back to.</summary>
public class TweenPosition : MonoBehaviour
{
    public void ResetToBeginning() { }
}

/// <summary>Plays a widget's frames from Play until ResetToBeginning puts it back at its first.</summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
    public bool isPlaying;

    public void Play() => isPlaying = true;

    public void ResetToBeginning() => isPlaying = false;
}

/// <summary>Time that ignores Time.timeScale.</summary>
public static class RealTime
{
    public static float deltaTime => Time.unscaledDeltaTime;
}
