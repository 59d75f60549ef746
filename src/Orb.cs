/*
 * Hatch variant drawn as an orb that glows before a spawn and dims after. It always blocks and can
 * always be attacked, and one hit destroys it through Die. Its spawn direction comes from XML
 * rather than from its position.
 */
using UnityEngine;
using System.Xml;

public class Orb : Hatch
{
    public Orb(){}
    public override bool IsAttackable()
    {
        return true;
    }
    public override bool IsBlocking()
    {
        return true;
    }
    public override void Open(){
        showMobPreview();
        spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/world/props/orb_bright");
    }

    public override void Close()
    {
        hideMobPreview();
        spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/world/props/orb_dim");
    }

    public override void SetupSprite()
    {
        if(armed && current_turn == 1){
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/orb_bright");
        }else{
            this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/orb_dim");
        }
    }
    
    /// <summary>
    /// Hides the spawn preview and queues the removal, so a destroyed orb stops spawning.
    /// </summary>
    public override void Death_Animation(Anim prev){
        hideMobPreview();
        base.Death_Animation(prev);
    }

    public override void Damage(int amount, Actor source)
    {
        // Ignores amount: any hit removes the orb from its tile and marks it destroyed, and
        // Damage_Anim then queues its removal.
        Die();
        
    }

    public override void Damage_Anim(int amount, Actor source)
    {
        if(destroyed)
            Death_Animation(AnimationManager.GetLastAnim(source));
        
    }

    /// <summary>
    /// Left empty so Init keeps the spawn_direction read in LoadFromXml.
    /// </summary>
    protected override void setSpawnDirection()
    {
        //do nothing
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        // The attribute is an integer index into Utils.Direction.
        this.spawnDirection = (Utils.Direction)int.Parse(reader.GetAttribute("spawn_direction"));
    }
}
