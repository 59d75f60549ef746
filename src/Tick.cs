/*
 * Enemy with 1 health that moves toward the player along Map.GetNextStep every turn with no need
 * to face first.
 */
using UnityEngine;

public class Tick : Enemy
{
    private Tile step;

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
            MoveTo(step.X, step.Y);
        }
    }

    /// <summary>
    /// Each attack that lands also deals 1 damage to the Tick itself, equal to its starting health.
    /// </summary>
    public override bool Attack(int x, int y, Actor c)
    {
        bool a = base.Attack(x,y,c);
        if (a){
            Damage(1, this);
            Damage_Anim(1, this);
        }
        return a;
    }

}
