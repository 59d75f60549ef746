/*
 * The base class for enemies. Enemies start invisible and join the game manager's enemy list when
 * activated. Each turn calculate_turn sets TurnOrder before ExecuteTurn acts. Lethal damage frees
 * the tile at once, while the damage animation queues removal after the blink. The move checks
 * share these rules: walkable tiles only, pits only when flying, no blocking prop, and no stepping
 * from a safe tile onto an armed fire trap.
 */
using UnityEngine;

public abstract class Enemy : Creature
{
	public bool Active {get; private set;}
	public bool JustActivated;
	public int TurnOrder {get; protected set;}

	public override void Init ()
	{
		base.Init ();
		this.TurnOrder = 0;
		spriteRenderer.color = new Color(1,1,1, 0);
	}

	public override void Activate()
	{
		base.Activate();
		this.Active = true;
		GameManager.Instance.AddEnemy(this);
	}

	protected abstract void calculate_turn();
	public override void StartTurn ()
	{
		// An inactive enemy skips planning and keeps its previous TurnOrder.
		if(!this.Active)
			return;
		this.calculate_turn();
	}
	
	public abstract void ExecuteTurn();
	
	/// <summary>
	/// Kills thos Enemy
	/// </summary>
	public virtual void Die()
	{
		this.health -= this.health.Max;
		((Walkable)this.Tile).Creature = null;
	}
	
	public override void Damage_Anim (int amount, Actor source)
	{
		base.Damage_Anim (amount, source);
		if(this.isDead())
		{
			Death_Animation();
		}
	}
	
	public override void Damage (int amount, Actor source)
	{
		base.Damage (amount, source);
		if(this.isDead())
		{
			Die();
		}
	}
	
	public override bool CheckBeforeMove (Tile t)
	{
		if(!(t is Walkable))
			return false;
		if(!this.IsFlying && t is Pit)
			return false;
		if((t as Walkable).Creature != null) 
		{
			// The player's tile counts as enterable, so a path can end on the player.
			if((t as Walkable).Creature == GameManager.Instance.Player)
				return true;
			return false;
		}
		if((t as Walkable).Prop != null) 
		{
			if((t as Walkable).Prop.IsBlocking())
				return false;
			if(!this.IsFlying && (t as Walkable).Prop is FireTrap)
			{
				// A ground enemy standing on an armed fire trap may step onto another armed one.
				// From any other tile, an armed trap is refused.
				if(!((this.Tile as Walkable).Prop is FireTrap) || 
				   !((FireTrap)(this.Tile as Walkable).Prop).armed )
				{
					if(((FireTrap)(t as Walkable).Prop).armed)
						return false;
				}
			}
		}
		return true;
	}

	public override bool WillMoveOn (Tile tile)
	{
		if(!(tile is Walkable)) return false;
		if(tile.IsBlocked()) return false;
		// Pits are decided here before any prop checks.
		if(tile is Pit) return this.IsFlying;
		
		if((tile as Walkable).Prop != null)
		{
			if((tile as Walkable).Prop.IsBlocking()) return false;
			if(!this.IsFlying && (tile as Walkable).Prop is FireTrap)
			{
				if(!((this.Tile as Walkable).Prop is FireTrap) || 
				   !((FireTrap)(this.Tile as Walkable).Prop).armed )
				{
					if(((FireTrap)(tile as Walkable).Prop).armed)
						return false;
				}
			}
		}
		return true;
	}
	public virtual void Death_Animation()
	{
		// Damage_Anim queues the blink first, so this removal runs only after the blink.
		AnimationManager.EnqueueAnimation(this, new AnimFunction(this, () => 
		                                                         {
			GameManager.Instance.RemoveCreature(this);
			Destroy(this.gameObject);
			return;
		}, AnimationManager.GetLastAnim(this)));
	}
}
