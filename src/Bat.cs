/*
 * A flying enemy that steps toward the player each turn. The path cost found at turn start becomes
 * its TurnOrder.
 */
using UnityEngine;

public class Bat : Enemy
{
	Tile step;
	protected override int TurnCost
	{
		get{return 0;}
	}

	public override bool IsFlying
	{
		get {return true;}
	}

	public override void Init ()
	{
		base.Init ();
		this.health = new Stat(1);
	}

	protected override void calculate_turn()
	{
		int cost = 0;
		GameManager.Instance.Map.GetNextStep(this.Tile, GameManager.Instance.Player.Tile, this, out this.step, out cost);
		this.TurnOrder = cost;
	}

	public override void ExecuteTurn ()
	{
		if(this.step != null)
		{
			// If the planned step is refused, the path is recomputed once. If that step is refused
			// too, the bat only turns toward it.
			if(!MoveTo(step.X, step.Y))
			{
				int cost;
				if(GameManager.Instance.Map.GetNextStep(this.Tile, GameManager.Instance.Player.Tile, this, out this.step, out cost))
				{
					if(!MoveTo(step.X, step.Y))
					{
						this.FaceTowards(step.X, step.Y);
					}
				}
			}
		}
	}

}
