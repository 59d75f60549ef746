/*
 * Switch prop that triggers a list of other props when hit. Damage triggers every target,
 * including other levers. Trigger, which other props call remotely, skips lever targets, so a
 * chain of levers stops after one step. LoadFromXml only stores the raw target list, and PostLoad
 * resolves it once every prop sits on its tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[Serializable]
public class Lever : Prop
{
    [SerializeField]
    protected Sprite LeverOn;
    [SerializeField]
    protected Sprite LeverOff, LeverDisabled;
    private string targetsString;
    public bool isSingleUse;
    public List<Prop> targets = new List<Prop>();
    public bool armed = true;
    #region PROPERTIES
    public override bool IsAttackable()
    {
        if(armed)
        return true;
        return false;
    }
    public override bool IsBlocking()
    {
        return true;
    }
    #endregion

    public override void Damage(int amount, Actor source)
    {
        Debug.Log("single:"+isSingleUse);
        // Casts the attacker to Mover. A single-use lever is disarmed after its first hit, which
        // makes it unattackable.
        toggle(true, (Mover)source);
        if (isSingleUse)
        {
            armed = false;
        }
    }

    public override void Damage_Anim(int amount, Actor source)
    {
        if(!armed){
            // Queued after the source's last animation. A spent lever shows the disabled sprite;
            // otherwise the art flips between on and off based on the sprite shown now.
            AnimationManager.EnqueueAnimation(source,new AnimSwapSprite(this,LeverDisabled,AnimationManager.GetLastAnim(source)));
            return;
        }

        if(this.spriteRenderer.sprite == LeverOn){
            AnimationManager.EnqueueAnimation(source,new AnimSwapSprite(this,LeverOff,AnimationManager.GetLastAnim(source)));
        }
        else{
            AnimationManager.EnqueueAnimation(source,new AnimSwapSprite(this,LeverOn,AnimationManager.GetLastAnim(source)));
        }
    }

    public void toggle(bool byPlayer, Mover by)
    {
        foreach (Prop p in targets)
        {
            if (!byPlayer && p is Lever)
                continue;
            p.Trigger(by);
        }
    }

    public override void Trigger(Mover m)
    {
        toggle(false, m);
        Damage_Anim(1,m);
    }

    public override void SetupSprite()
    {
        base.SetupSprite();       
        LeverOn = Resources.Load<Sprite>("Sprites/world/props/lever_left");
        LeverOff = Resources.Load<Sprite>("Sprites/world/props/lever_right");
        LeverDisabled = Resources.Load<Sprite>("Sprites/world/props/lever_disabled");
        this.GetComponent<SpriteRenderer>().sprite = LeverOn;
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        targetsString = reader.GetAttribute("Targets");
        isSingleUse = bool.Parse(reader.GetAttribute("singleUse"));
    }

    public override void PostLoad()
    {
        base.PostLoad();
        if (targets.Count == 0)
        {
            // Targets holds x-y pairs joined by ';', so "3-4;5-6" yields the props on tiles (3,4)
            // and (5,6). An empty part ends parsing, so a trailing ';' is allowed.
            string[] splitted = targetsString.Split(new char[] { ';' });
            foreach (string s in splitted)
            {
                if (s.Length == 0)
                    break;
                string[] coppie = s.Split(new char[] { '-' });
                targets.Add(((Walkable)Utils.GetTileAt(int.Parse(coppie[0]),
                   int.Parse(coppie[1]))).Prop);
            }

        }
    }
}
