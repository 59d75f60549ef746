/*
 * Enemy that each turn plans one step toward the player with the map's pathfinder and uses that
 * path cost as its turn order. Its attacks push the target instead of following or knocking it
 * back. Its CreatureCost of 6, up from the base 2, makes tiles held by other creatures cost more
 * when stepping.
 */
using UnityEngine;

public class Minotaur : Enemy
{
    private Tile step;
    protected override int CreatureCost { get{ return 6; } }
    
    public override void Init() {
        base.Init();
        health = new Stat(1);
    }

    protected override void calculate_turn() {
        int cost;
        GameManager.Instance.Map.GetNextStep(Tile, GameManager.Instance.Player.Tile, this, out step, out cost);
        TurnOrder = cost;
    }
    
    public override void SetAttackModifier(Actor a, ref bool push, ref bool follow, ref bool knockback){
        knockback = false;
        follow = false;
        push = true;
    }
    
    public override void ExecuteTurn(){
        int cost;
        // If the planned move fails, a new step is computed from the current tile. If that move
        // also fails, the minotaur only turns toward the tile.
        if (step != null){
            if (!MoveTo(step.X, step.Y)){
                if (GameManager.Instance.Map.GetNextStep(Tile, GameManager.Instance.Player.Tile, this, out step, out cost)){
                    if (!MoveTo(step.X, step.Y)){
                        FaceTowards(step.X, step.Y);
                    }
                }
            }
        }
    }
}
