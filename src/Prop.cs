/*
 * Base for map objects on walkable tiles. LoadFromXml places the prop on its tile, PostLoad runs
 * after loading, and Activate registers the prop with GameManager. Destruction takes two steps:
 * Die clears the tile and marks the prop destroyed, then Damage_Anim queues Death_Animation, which
 * unregisters the prop and destroys its GameObject after the source's animations.
 */
using UnityEngine;
using System.Xml;

public abstract class Prop : Actor
{
    protected bool destroyed = false;

    #region MISC
    public override void Activate()
    {
        GameManager.Instance.AddProp(this);
        base.Activate();
    }

    #endregion

    #region PROPERTIES

    public abstract bool IsAttackable();
    public abstract bool IsBlocking();

    #endregion

    #region METHODS
    public virtual void OnEnter(Mover m)
    {
        //stub
    }
    public virtual void OnExit(Mover m)
    {
        //stub
    }
    /// <summary>
    /// Trigger remotely this prop
    /// </summary>
    /// <param name="m"></param>
    public virtual void Trigger(Mover m)
    {
        //stub
    }
    /// <summary>
    /// esegue azioni all'inizio di ogni turno
    /// </summary>
    public virtual void StartTurn()
    {
        //stub
    }
    #endregion

    #region PROPERTIES
    public virtual bool IsMovable(){
        return false;
    }
    #endregion

    #region DIE

    /// <summary>
    /// The tile is freed at once, so movement logic sees it empty while the death animation is
    /// still queued.
    /// </summary>
    public virtual void Die(){
        ((Walkable)Tile).Prop = null;
        destroyed = true;
    }

    public override void Damage_Anim(int amount, Actor source)
    {
        if(destroyed)
            Death_Animation(AnimationManager.GetLastAnim(source));
    }

    public virtual void Death_Animation(Anim prev){
        AnimationManager.EnqueueAnimation(this,new AnimFunction(this,()=>{
                GameManager.Instance.RemoveProp(this);
                Destroy(gameObject);
            },prev));
    }

    /// <summary>
    /// Marks the prop destroyed without freeing its tile.
    /// </summary>
    public void setDestroy()
    {
        this.destroyed = true;
    }
    #endregion

    public override void Damage(int amount, Actor source)
    {
        base.Damage(amount, source);
        
    }

    public override bool CanActuallyMoveHere(Tile t)
    {
        // On top of the base rule, a prop may only move onto a tile with neither a prop nor a
        // creature.
        if (base.CanActuallyMoveHere(t)  && ((Walkable)t).Prop == null && ((Walkable)t).Creature == null)
            return true;
        return false;
    }
    
    public override void LoadFromXml(ref XmlReader reader)
    {
        // The base read must come first, because it supplies the X and Y used to place this prop
        // on its tile.
        base.LoadFromXml(ref reader);
        ((Walkable)Utils.GetTileAt(this.X,this.Y)).Prop = this;
    }

    public virtual void PostLoad(){
        // nothing
    }
}
