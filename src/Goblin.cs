/*
 * A ground enemy with creature cost 6. It plans its step with its own PathfinderA. When that step
 * is refused, it replans with the map's pathfinder and otherwise faces the step.
 */
using UnityEngine;

public class Goblin : Enemy
{
	private Pathfinder pathFinder;
	Tile step;
	public Goblin() {}
	
	protected override int CreatureCost
	{
		get{return 6;}
	}
	
	public override void Init ()
	{
		base.Init ();
		this.health = new Stat(1);
		pathFinder = new PathfinderA();
	}

	/// <summary>
	/// Calculates the order value of this enemy
	/// </summary>
	protected override void calculate_turn()
	{
		int cost = 0;
		pathFinder.GetNextStep(this.Tile, GameManager.Instance.Player.Tile, this, out this.step, out cost);
		// The path cost becomes the order value for this turn.
		this.TurnOrder = cost;
	}

	public override void ExecuteTurn ()
	{
		if(this.step != null)
		{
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
