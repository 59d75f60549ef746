/*
 * The base class for actors with health. Damage and healing change the health Stat. A creature is
 * dead when its current health is exactly zero. Its damage blink waits for the attacker's latest
 * queued animation.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public abstract class Creature : Mover
{
	public Stat health;

	public virtual void StartTurn()
	{
		
	}
	public override void Damage(int amount, Actor source)
	{
		health -= amount;
	}
	public virtual void Heal(int amount)
	{
		health += amount;
	}
	
	public virtual void Heal_Anim(int amount, Actor source)
	{}
	
	/*Gets if this Creature is dead*/
	public bool isDead()
	{
		return this.health.Current == 0;
	}
	
	public override void Damage_Anim (int amount, Actor source)
	{
		AnimationManager.EnqueueAnimation(this, new AnimBlink(this, 
		                                                      AnimationManager.GetLastAnim(source)));
	}
	
	
	public override bool CanActuallyMoveHere (Tile t)
	{
		if(!base.CanActuallyMoveHere(t))
			return false;
		// Besides the base blocking check, a tile that already holds a creature is refused.
		if((t as Walkable).Creature != null)
			return false;
		return true;
	}
	public override void LoadFromXml (ref System.Xml.XmlReader reader)
	{
		base.LoadFromXml (ref reader);
		
		(Utils.GetTileAt(this.X, this.Y) as Walkable).Creature = this;
		
		this.facing = (Utils.Direction)int.Parse(reader.GetAttribute("facing"));
	}
}
