/*
 * Shows and hides a sprite animation and reports its press state to a LightningEffect.
 */
using UnityEngine;

public class Taser : MonoBehaviour {

	public UI2DSprite sprite;
	public SpriteAnimation animScript;
	public bool isPressed;

	private LightningEffect gs;

	/// <summary>
	/// Must run before any press, since OnPress writes through gs, and it hides the sprite until
	/// PlayAnimation.
	/// </summary>
	public void SetGameScript(LightningEffect mainScript) {
		gs = mainScript;
		sprite.enabled = false;
	}

	public void PlayAnimation() { 
		sprite.enabled = true;
		animScript.Play ();
	}

	public void StopAnimation () { 
		animScript.Stop ();
		sprite.enabled = false;
	}

	void OnPress(bool isPress) {
		gs.taserPressed = isPress;
	}
}
