using UnityEngine;

public class Boulder : Prop {

	/**
	 * 
	 * Ritorna se il prop è movibile
	 * 
	 * */
	public override bool IsMovable(){
		return true;
	}

	/*
	 * 	Ritorna se il prop può essere attaccabile
	 */
	public override bool IsAttackable ()
	{
		return true;
	}

	/*
	 * 	Ritorna se il prop è bloccabile
	 */
	public override bool IsBlocking ()
	{
		return true;
	}

	/**
	 * 
	 * 	Animazione di morte del prop
	 * 
	 * */
	public override void Death_Animation (Anim prev)
	{
		// The blink is queued before the base death animation and passed as its previous one, so
		// the blinking plays first.
		AnimBlink blink = new AnimBlink (this, prev, 3, 0.05f);
		AnimationManager.EnqueueAnimation (this, blink);
		base.Death_Animation (blink);
	}

}
