/*
 * Fades an actor's sprite in by raising its alpha eight per second. From the transparent colour
 * Init sets, this takes about an eighth of a second.
 */
using UnityEngine;

public class AnimActivate : Anim
{
	private SpriteRenderer spriteRenderer
	{
		get{return this.Actor.spriteRenderer;}
	}

	Color c;

	public AnimActivate(Actor actor, Anim prev = null) : base(actor, prev)
	{
		this.c = this.spriteRenderer.color;
	}

	public override void Update (float deltaTime)
	{
		this.c.a += deltaTime * 8;
		this.spriteRenderer.color = c;
		if (c.a >= 1)
		{
			this.isDone = true;
		}
	}
}
