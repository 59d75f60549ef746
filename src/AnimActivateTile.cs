/*
 * Fades a tile's sprite in the same way as an actor fade, but it is queued under the player, so it
 * runs in the player's queue.
 */
using UnityEngine;

public class AnimActivateTile : Anim
{
	SpriteRenderer sr;
	Color c;

	public AnimActivateTile(Tile tile, Anim prev = null) : base(GameManager.Instance.Player, prev)
	{
		sr = tile.GetComponent<SpriteRenderer>();

		this.c = sr.color;
	}

	public override void Update (float deltaTime)
	{
		this.c.a += deltaTime * 8;
		sr.color = c;
		if (c.a >= 1)
		{
			this.isDone = true;
		}
	}
}
