using UnityEngine;

/// <summary>
/// This animation performs a blink
/// </summary>
public class AnimBlink : Anim
{
	private SpriteRenderer spriteRenderer
	{
		get{return this.Actor.spriteRenderer;}
	}
	private int blinkCount;
	private float blinkInterval;
	private float time;
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimBlink"/> class.
	/// </summary>
	/// <param name="actor">The Actor that perform this animation /</param>
	/// <param name="prev">The animation that preceeds this one</param>
	/// <param name="blinkCount">The sum of ON/OFF instances</param>
	/// <param name="blinkInterval">The duration of the ON/OFF instances</param>
	public AnimBlink(Actor actor, Anim prev = null, int blinkCount = 3, float blinkInterval = 0.05f): base(actor, prev)
	{
		this.blinkCount = blinkCount;
		this.blinkInterval = blinkInterval;
		this.time = 0;
	}
	public override void Update (float deltaTime)
	{
		// time starts at 0, so the first Update toggles at once.
		this.time -= deltaTime;
		if(time <=0)
		{
			this.spriteRenderer.enabled = !this.spriteRenderer.enabled;
			// The count drops only when the sprite turns back on, so it always ends visible. With
			// the defaults 3 and 0.05 there are 6 toggles over about 0.25 s.
			if(this.spriteRenderer.enabled)
			{
				blinkCount--;
				if(blinkCount==0)
				{
					this.isDone = true;
				}
			}
			this.time = this.blinkInterval;
		}
	}
}
