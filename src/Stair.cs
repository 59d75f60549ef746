/*
 * Staircase prop that can be walked over. A downward stair moves the player to the next level, and
 * the sprite reflects the stair's direction.
 */
using UnityEngine;
using System.Xml;

public class Stair : Prop
{
    public bool GoingDown;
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

    #region METHODS

    public override void OnEnter(Mover m)
    {
        base.OnEnter(m);
        if (GoingDown && m is Player)
        {
            // Queued after the player's last animation, so the level loads only once the step onto
            // the stair has played. Other movers and upward stairs do nothing.
            AnimationManager.EnqueueAnimation(m,new AnimFunction(m,()=>{
                GameManager.Instance.LoadNextLevel();
            },AnimationManager.GetLastAnim(m)));
        }
    }

    #endregion
    
    #region MISC
    public override void SetupSprite(){
        base.SetupSprite();
        if(GoingDown)
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_stairs_down");
        else
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_stairs_up");
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        GoingDown = bool.Parse(reader.GetAttribute("GoingDown"));
    }

    #endregion
}
