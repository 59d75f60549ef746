/*
 * Decorative statue that blocks movement and cannot be attacked; its art comes from a style read
 * from XML.
 */
using UnityEngine;
using System.Xml;

public class Statue : Prop
{
    public enum Style { one = 0, two, three };
    public Style style;

    #region METHODS

    #region PROPERTIES
    public override bool IsAttackable()
    {
        return false;
    }
    public override bool IsBlocking()
    {
        return true;
    }
    #endregion
    #endregion

    #region MISC
    public override void SetupSprite()
    {
        base.SetupSprite();
        // The style index picks the sprite, so style three loads statue_2.
        this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/props/statue_" + (int)style);
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        this.style = (Style)int.Parse(reader.GetAttribute("style"));
    }

    #endregion
}
