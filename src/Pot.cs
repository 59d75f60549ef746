/*
 * Breakable pot that blocks movement and is destroyed by any hit; its art comes from a style read
 * from XML.
 */
using UnityEngine;
using System.Xml;

public class Pot : Prop
{
    public enum Style{one=0, two, three};
    public Style style;

    #region METHODS
    public override void Damage(int amount, Actor source)
    {
        Die();
    }
    #endregion
    #region PROPERTIES
    public override bool IsAttackable()
    {
        return true;
    }
    public override bool IsBlocking()
    {
        return true;
    }
    #endregion
    
    #region MISC
    public override void SetupSprite(){
        base.SetupSprite();
        // The sprite name uses the style's integer, so style two loads prop_pot_1.
        this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/prop_pot_"+(int)style);
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        this.style = (Style)int.Parse(reader.GetAttribute("style"));
    }

    #endregion
}
