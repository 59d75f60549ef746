using UnityEngine;

public class Potion : Prop
{
    private GameObject healAnim;
    public override void Init()
    {
        base.Init();
        healAnim = Resources.Load("prefab/FX/heal") as GameObject;
    }

    /// <summary>
    /// Only the player is healed, and always to full. The potion leaves its tile at once, and is
    /// unregistered and destroyed as the heal particle starts.
    /// </summary>
    public override void OnEnter(Mover m)
    {
        if(m == GameManager.Instance.Player)
        {
            Player p = GameManager.Instance.Player;
            Die();
            p.Heal(p.health.Max);
            Heal_Anim(p);
            p.Heal_Anim(p.health.Max,this);
        }
    }

    #region PROPERTIES

    public override bool IsAttackable()
    {
        return false;
    }
    public override bool IsBlocking()
    {
        return false;
    }

    #endregion

    #region ANIMATIONS
    private void Heal_Anim(Actor a){
        Anim prev = AnimationManager.GetLastAnim(a);
        AnimationManager.EnqueueAnimation(a,new AnimParticle(a,healAnim,new Vector3(a.X,a.Y,0)
                            ,null,prev));
        // Uses the same prev as the particle, so removal is not held back until the particle
        // finishes.
        Death_Animation(prev);
    }

    #endregion
}
