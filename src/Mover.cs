/*
 * Base for grid actors that move one tile at a time. MoveTo sends each move to a plain step,
 * Attack or TrampleAttack, depending on what holds the target tile and on the flags
 * SetAttackModifier sets. Tile occupancy, position, facing and damage change at once. The visuals
 * are queued through AnimationManager and play later. GetNextTileCost gives pathfinding step costs
 * built from the overridable StepCost, TurnCost and CreatureCost. Subclasses supply
 * CheckBeforeMove and WillMoveOn.
 */
using UnityEngine;

public abstract class Mover: Actor
{
    /// <summary>
    /// Used by GetNextTileCost: with the defaults, a straight step onto a free tile adds 2, and a
    /// change of direction adds 1 more.
    /// </summary>
    protected virtual int StepCost { get { return 2; } }
    protected virtual int TurnCost { get { return 1; } }
    protected virtual int CreatureCost { get { return 2; } }
    protected virtual int DamageAmount { get { return 1; } }
    public virtual bool IsFlying { get { return false; } }

    /// <summary>
    /// Changed at once by FaceTowards, while the animator follows through the queue.
    /// GetNextTileCost uses it as the incoming direction on the actor's own tile.
    /// </summary>
    public Utils.Direction facing;
    protected Animator animator;

    /// <summary>
    /// Needs an Animator on the same GameObject, and sets it to the starting facing.
    /// </summary>
    public override void Init() {
        base.Init();
        animator = GetComponent<Animator>();
        animator.SetInteger(DIRECTION_TRANSITION, (int)facing);
    }

    public void Face_Anim(Utils.Direction facing){
        animator.SetInteger(DIRECTION_TRANSITION, (int)facing);
    }

    /// <summary>
    /// Damages c and may push it one tile further along the attack line, then lets this mover step
    /// into c's old tile. It returns false only when c is a Prop that can't be moved or has no free
    /// landing tile. A blocked creature is still hit.
    /// </summary>
    public virtual bool TrampleAttack(int x, int y, Actor c, bool pushing, bool following, bool knockback) {
        if(knockback && !pushing){
            Debug.Log("Ci siamo dimenticati di settare un push?");
        }
        int xx = x;
        int yy = y;
        bool clear = false;
        Tile landing = null;
        Walkable Where = (Walkable) c.Tile;
        if(pushing){
            // The switch adds one unit in the attack direction. If getDirection gives RIGHT for a
            // target at (2,1) attacked from (1,1), the landing tile is (3,1).
            Utils.Direction to = Utils.getDirection(new Vector2(this.X, this.Y), new Vector2(x, y));
            switch(to) {
                case Utils.Direction.UP:
                    yy += 1;
                    break;
                case Utils.Direction.RIGHT:
                    xx += 1;
                    break;
                case Utils.Direction.DOWN:
                    yy -= 1;
                    break;
                case Utils.Direction.LEFT:
                    xx -= 1;
                    break;
            }
            landing = GameManager.Instance.Map.GetTileAt(xx, yy);
            // Worked out for every target. For a creature, a blocked landing doesn't stop the
            // attack; it only decides whether the push, a knockback or nothing happens.
            clear = c.CanActuallyMoveHere(landing);
            if(c is Prop){
                if(!((Prop)c).IsMovable() || !clear){
                    return false;
                }
            }
        }
        // The lunge point is halfway between attacker and target. For an attacker at (1,1) and a
        // target at (2,1) it is (1.5,1).
        Vector3 lunge = new Vector3((x - this.X) * 0.5f + this.X, (y - this.Y) * 0.5f + this.Y);
        c.Damage(DamageAmount, this);
        AnimMove anim = new AnimMove(this, lunge, ANIM_ATK_SPD);
        AnimationManager.EnqueueAnimation(this, anim);
        c.Damage_Anim(DamageAmount, this);
        // Death is checked after the first hit, and a dead creature is never pushed.
        bool isdead = (c is Creature && ((Creature)c).isDead());
        if(pushing && !isdead){
            if(clear){
                AnimationManager.EnqueueAnimation(c, new AnimMove(c, new Vector3(xx, yy, 0), ANIM_MOV_SPD, prec_anim: anim));
                // Occupancy is moved from the old tile to landing before SetPosition, while c.Tile
                // still points at the old tile.
                if(c is Creature){
                    ((Walkable)c.Tile).Creature = null;
                    ((Walkable)landing).Creature = (Creature)c;
                } else if(c is Prop){
                    ((Walkable)c.Tile).Prop = null;
                    ((Walkable)landing).Prop = ((Prop)c);
                }
                c.SetPosition(xx, yy);
            } else if (knockback) {
                Vector3 knockbackLunge = new Vector3((xx - c.X) * 0.5f + c.X, (yy - c.Y) * 0.5f + c.Y);
                c.Damage(DamageAmount, this);
                AnimMove anim2 = new AnimMove(c, knockbackLunge, ANIM_ATK_SPD, prec_anim: anim);
                AnimationManager.EnqueueAnimation(this, anim2);
                c.Damage_Anim(DamageAmount, c);
                AnimationManager.EnqueueAnimation(c, new AnimMove(c, new Vector3(c.X, c.Y, 0), ANIM_ATK_SPD, prec_anim: anim2));
                // Checked again so that a kill by the second hit still lets the attacker follow.
                isdead = (c is Creature && ((Creature)c).isDead());
            }
        }
        // Following needs the target dead or truly pushed away. Where is the target's first tile,
        // taken before the push.
        if(following && (isdead || pushing && clear)){
            ((Walkable)this.Tile).Creature = null;
            SetPosition(x, y);
            Where.Creature = this;
            AnimationManager.EnqueueAnimation(this, new AnimMove(this, new Vector3(x, y, 0), ANIM_MOV_SPD, prec_anim: anim));
        } else {
            // Otherwise the attacker goes back to its own tile after the lunge.
            AnimationManager.EnqueueAnimation(this, new AnimMove(this, new Vector3(X, Y, 0), ANIM_MOV_SPD, prec_anim: anim));
        }

        return true;
    }
    
    /// <summary>
    /// Damages c, lunges halfway and returns. Always returns true. For the Player, camera following
    /// is switched off first so the camera stays still during the lunge.
    /// </summary>
    public virtual bool Attack(int x, int y, Actor c) {

        Vector3 to = new Vector3((x - this.X) * 0.5f + this.X, (y - this.Y) * 0.5f + this.Y);
        c.Damage(DamageAmount, this);
        AnimFunction stopFollow = null;
        if(this is Player) {
            stopFollow = new AnimFunction(this, delegate {Camera.main.GetComponent<CameraController>().follow = false;});
        }
        AnimMove m = new AnimMove(this, to, ANIM_ATK_SPD, stopFollow);
        AnimationManager.EnqueueAnimation(this, stopFollow);
        AnimationManager.EnqueueAnimation(this, m);
        c.Damage_Anim(DamageAmount, this);
        AnimationManager.EnqueueAnimation(this, new AnimMove(this, new Vector3(X, Y, 0), ANIM_ATK_SPD, prec_anim: m));

        return true;
    }
    
    /// <summary>
    /// Turns a target tile into a direction through Utils.getDirection.
    /// </summary>
    public virtual void FaceTowards(int x, int y){
        FaceTowards(Utils.getDirection(new Vector2(X, Y), new Vector2(x, y)));
    }

    /// <summary>
    /// dir is passed into the delegate, so the animator shows this direction even if facing changes
    /// again before the queue plays it.
    /// </summary>
    public virtual void FaceTowards(Utils.Direction dir){
        facing = dir;
        AnimationManager.EnqueueAnimation(this, new AnimFunction(this, delegate {Face_Anim(dir);}));
    }

    /// <summary>
    /// Default leaves all flags false, so MoveTo uses plain Attack. Minotaur overrides it to push.
    /// </summary>
    public virtual void SetAttackModifier(Actor a, ref bool push, ref bool follow, ref bool knockback) {

    }

    /// <summary>
    /// Returns true after an attack or a step. Returns false when CheckBeforeMove says no, the tile
    /// isn't Walkable, or it is blocked with no attackable prop.
    /// </summary>
    public virtual bool MoveTo(int x, int y) {
        Tile t = GameManager.Instance.Map.GetTileAt(x, y);
        if(!CheckBeforeMove(t)){
            return false;
        }
        bool push = false;
        bool follow = false;
        bool knockback = false;
        if(t is Walkable) {
            Walkable loc = (Walkable)t;
            FaceTowards(x, y);
            if(loc.Creature != null) {
                SetAttackModifier(loc.Creature, ref push, ref follow, ref knockback);
                if(push || follow) {
                    return TrampleAttack(x, y, loc.Creature, push, follow, knockback);
                } else {
                    return Attack(x, y, loc.Creature);
                }
            } else if(loc.IsBlocked(true)) {
                if(loc.Prop != null && loc.Prop.IsAttackable()) {
                    SetAttackModifier(loc.Prop, ref push, ref follow, ref knockback);
                    if(push || follow) {
                        return TrampleAttack(x, y, loc.Prop, push, follow, knockback);
                    } else {
                        return Attack(x, y, loc.Prop);
                    }
                }
            } else {
                ((Walkable)GameManager.Instance.Map.GetTileAt(X, Y)).Creature = null;
                SetPosition(x, y);
                // Switches camera following back on (Attack turned it off for the Player), queued
                // ahead of the walk.
                AnimFunction resumeFollow = new AnimFunction(this, delegate {Camera.main.GetComponent<CameraController>().follow = true;});
                AnimationManager.EnqueueAnimation(this, resumeFollow);
                AnimationManager.EnqueueAnimation(this, new AnimMove(this, new Vector3(x, y, 0), ANIM_MOV_SPD, resumeFollow));
                
                loc.Creature = this;
                return true;
            }
        }
        return false;
    }

    public abstract bool CheckBeforeMove(Tile t);

    /// <summary>
    /// Builds the cost of reaching next through from on top of from.Cost. From.Cost 4, with a
    /// non-target creature on next and a turn, gives 4+2+2+1 = 9 with the base values. Adding 1000
    /// makes a tile very costly to path through but never forbidden.
    /// </summary>
    public virtual int GetNextTileCost(Tile next, Tile from, Tile target) {
        int cost = from.Cost + StepCost;
        if(((Walkable)next).Creature != null && next != target) {
            cost += CreatureCost;
        }
        Utils.Direction to_origin = facing;
        // Past the start tile, the incoming direction comes from from.CameFrom.
        if(from != this.Tile){
            to_origin = Utils.GetDirection(from.CameFrom, from);
        }
        Utils.Direction from_origin = Utils.GetDirection(from, next);
        if(from_origin != to_origin) {
            cost += TurnCost;
        }
        if(((Walkable)next).Prop != null) {
            if(((Walkable)next).Prop.IsBlocking() || !IsFlying && ((Walkable)next).Prop is FireTrap && ((FireTrap)((Walkable)next).Prop).armed){
                cost += 1000;
            }
        }
        if(!IsFlying && next is Pit){
            cost += 1000;
        }

        return cost;
    }

    public abstract bool WillMoveOn(Tile tile);

    /// <summary>
    /// Animator integer parameter that holds the facing direction.
    /// </summary>
    private static string DIRECTION_TRANSITION = "Direction";

    private static float ANIM_MOV_SPD = 7; //Velocità di spostamento dei creature sulla mappa
    private static float ANIM_ATK_SPD  = 9; //Velocità di movimento di attacco
}
