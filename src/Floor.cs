/*
 * Floor tile that picks its sprite from its style value, which it reads as an integer from the XML
 * style attribute after the base tile data.
 */
using System.Xml;
using UnityEngine;

public class Floor : Walkable
{
    public enum Style
    {
        one, two, three, four, five, six, seven, eight
    }

    public Style style;

    public override void SetupSprite()
    {
        base.SetupSprite();
        // Style one casts to 0, so the sprite suffixes run from var0 to var7.
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/world/floor/tile_floor_var" + (int)style);
    }

    public override void LoadFromXml(ref XmlReader reader)
    {
        base.LoadFromXml(ref reader);
        style = (Style)int.Parse(reader.GetAttribute("style"));
    }
}
