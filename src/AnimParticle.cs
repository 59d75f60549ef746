/*
 * Spawns a particle prefab at a fixed position and rotation on its first update, then drives it
 * each frame. It is done only once onAnimationEnded is called.
 */
using UnityEngine;

public class AnimParticle : Anim
{
	public bool animate {get; private set;}
	public GameObject particle {get; private set;}
	Vector3 position;
	Particle prt;
	Quaternion rotation;
	public AnimParticle(Actor actor, GameObject particle, Vector3 pos, Quaternion? rotation = null, Anim prev = null) : base(actor, prev)
	{
		this.animate = false;
		this.particle = particle;
		position = pos;
		// A null rotation falls back to the identity.
		this.rotation = rotation == null ? Quaternion.identity : (Quaternion)rotation;
	}
	public override void Update (float deltaTime)
	{
		if(!animate)
		{
			// Only runs on the first update, so each AnimParticle creates exactly one instance.
			prt = ((GameObject)GameObject.Instantiate(particle, position, rotation)).GetComponent<Particle>();
			prt.Init(this);
			animate = true;
		}
		prt.ParticleUpdate(deltaTime);
		
	}

	public void onAnimationEnded()
	{
		this.isDone = true;
	}
}
