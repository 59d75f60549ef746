/*
 * Replaces the actor's sprite on its first update and finishes at once, acting as one step in a
 * chain.
 */
using UnityEngine;

public class AnimSwapSprite : Anim 
{
	
	private Sprite sprite;
	public AnimSwapSprite (Actor actor, Sprite s, Anim prev = null) : base(actor, prev)
	{
			sprite = s;
	}

	public override void Update (float deltaTime)
	{
		this.Actor.spriteRenderer.sprite = this.sprite;
		this.isDone= true;
	}
}
