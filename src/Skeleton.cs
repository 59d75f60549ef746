/*
 * Enemy with 1 health that moves toward the player one tile at a time along Map.GetNextStep. It
 * must already face the step's direction to move, so a turn facing elsewhere is spent only
 * turning. Its TurnOrder comes from the same path query.
 */
using UnityEngine;

public class Skeleton : Enemy
{
    private Tile step;

    protected override int TurnCost => 3;
    protected override int CreatureCost => 4;

    public override void Init()
    {
        base.Init();
        health = new Stat(1);
    }

    protected override void calculate_turn()
    {
        GameManager.Instance.Map.GetNextStep(Tile, GameManager.Instance.Player.Tile, this, out step, out int order);
        TurnOrder = order;
    }

    public override void ExecuteTurn()
    {
        if (step != null)
        {
            var newDir = Utils.getDirection(new Vector2(X, Y), new Vector2(step.X, step.Y));
            if (facing == newDir)
            {
                // If the planned step fails, it plans again from the current tile; when a step is
                // found it moves if already facing that way and otherwise turns.
                if (!MoveTo(step.X, step.Y) && GameManager.Instance.Map.GetNextStep(Tile, GameManager.Instance.Player.Tile, this, out step, out int dist))
                {
                    newDir = Utils.getDirection(new Vector2(X, Y), new Vector2(step.X, step.Y));
                    if (facing == newDir)
                    {
                        MoveTo(step.X, step.Y);
                    }
                    else
                    {
                        FaceTowards(step.X, step.Y);
                    }
                }
            }
            else
            {
                FaceTowards(step.X, step.Y);
            }
        }
    }
}
