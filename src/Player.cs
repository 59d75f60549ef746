/*
 * Player creature with 3 health, kept as one instance across scene loads. StartTurn opens the
 * window for a move. A successful move closes it and ends the turn through GameManager.Next_Turn,
 * while a failed move leaves the player waiting. Damage updates the health bar through a queued
 * animation step, and healing updates it at once.
 */
using System;
using UnityEngine;

public class Player : Creature
{
    private static Player instance;
    private object inputLock = new object();
    private bool waitingInput = false;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject); // Non crea un nuovo Player se questo esiste
            return;
        }
        instance = this;
        // Mantiene il Player tra le scene
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    private void Start()
    {
        Init();
    }

    public override void StartTurn()
    {
        base.StartTurn();
        waitingInput = true;
    }

    public override void Init()
    {
        base.Init();
        health = new Stat(3);
        UIManager.Instance.HPBar.UpdateHP();
        Activate();
    }

    public override void Damage_Anim(int amount, Actor source)
    {
        base.Damage_Anim(amount, source);
        // The HP bar refresh is queued as an animation under the source, with that source's last
        // queued animation passed along, rather than run at once.
        AnimationManager.EnqueueAnimation(source, new AnimFunction(this, new Action(delegate () { UIManager.Instance.HPBar.UpdateHP(); })
            , AnimationManager.GetLastAnim(source)));
    }

    public override void Heal_Anim(int amount, Actor source)
    {
        UIManager.Instance.HPBar.UpdateHP();
    }

    public void Revive()
    {
        // Adding Max is capped by Stat, so health is full whatever its current value.
        health += health.Max; 
        UIManager.Instance.HPBar.UpdateHP();
    }

    /// <summary>
    /// Returns true for every Walkable tile whether or not it is blocked, and false for any other
    /// tile.
    /// </summary>
    public override bool WillMoveOn(Tile tile)
    {
        if (tile is Walkable)
        {
            if(tile.IsBlocked(false) && ((Walkable)tile).Prop != null && ((Walkable)tile).Prop.IsAttackable()){
                return true;
            }
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// Props are pushed only when they are movable, and follow is set when the target is a Tick or
    /// a Boulder.
    /// </summary>
    public override void SetAttackModifier(Actor a, ref bool push, ref bool follow, ref bool knockback){
        if (a is Prop) push = ((Prop)a).IsMovable();

        if(a is Tick || a is Boulder){
            follow = true;
        }
    }

    public override bool CheckBeforeMove(Tile t)
    {
        return t is Walkable;
    }

    public bool Input(Utils.Direction dir)
    {
        lock (inputLock)
        {
            if (waitingInput){
                // Clearing the flag before moving makes a second call in the same turn return
                // false.
                waitingInput = false;

                bool moved = false;
                switch (dir)
                {
                    case Utils.Direction.DOWN:
                        // DOWN lowers Y, so Y grows upward on the map.
                        moved = MoveTo(X, Y - 1);
                        break;
                    case Utils.Direction.UP:
                        moved = MoveTo(X, Y + 1);
                        break;
                    case Utils.Direction.RIGHT:
                        moved = MoveTo(X + 1, Y);
                        break;
                    case Utils.Direction.LEFT:
                        moved = MoveTo(X - 1, Y);
                        break;
                }
                if (moved){
                    GameManager.Instance.Next_Turn();
                    return true;
                }else{
                    // A failed move reopens input so the player can try another direction in the
                    // same turn.
                    waitingInput = true;
                }
            }

            return false;
        }
    }
}
