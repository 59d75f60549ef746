using UnityEngine;

/// <summary>
/// Animation that translate a Sprite from a position to another one
/// </summary>
public class AnimMove : Anim
{
	public Transform transform
	{
		get{return this.Actor.transform;}
	}
	Vector3 dest;
	float sp;
	public AnimMove(Actor actor, Vector3 destination, float speed, Anim prec_anim = null) : base(actor, prec_anim)
	{
		this.dest = destination;
		this.sp = speed;
	}

	public override void Update (float deltaTime)
	{
		// MoveTowards never overshoots, so exact equality with dest is reached. speed is units per
		// second and must be positive to finish.
		this.transform.position = Vector3.MoveTowards(transform.position, dest, deltaTime * sp);
		if(this.transform.position == this.dest)
		{
			this.isDone = true;
		}
	}

	
}
