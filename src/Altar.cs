/*
 * Reuses lever behaviour with altar artwork: it loads altar sprites into the lever's sprite slots
 * and starts on the LeverOn sprite.
 */
using UnityEngine;

public class Altar : Lever {

	//Setup dello sprite
	public override void SetupSprite ()
	{
		base.SetupSprite ();
		LeverOn = Resources.Load<Sprite> ("Sprites/world/props/prop_altar_empty");
		LeverOff = Resources.Load<Sprite> ("Sprites/world/props/prop_altar_active");
		// The disabled state shows the same sprite as the off state.
		LeverDisabled = Resources.Load<Sprite> ("Sprites/world/props/prop_altar_active");
		GetComponent<SpriteRenderer> ().sprite = LeverOn;
	}
}
