using UnityEngine;
using System;
using System.Xml;

public class Wall : Tile {

	public enum Style {
		one,
		two,
		three,
		four,
		five,
		six,
	}

	public Style style;

	/**
	 * 
	 * 	Setta lo sprite dei muri
	 * 
	 * */
	public override void SetupSprite ()
	{
		SpriteRenderer sRenderer = GetComponent<SpriteRenderer> ();
		bool top = false;

		Tile t;
		// Setto a TOP
		t = Utils.GetTileAt (X, Y - 1);
		// A wall with another wall below it takes the "1" sprite; otherwise the "0" sprite.
		if (t != null && t is Wall) {
			top = true;
		}

		//Modifico lo sprite in base a quello che ho calcolato sopra
		if (top) {
			// The style's number picks the sprite variant, from 0 for one to 5 for six.
			sRenderer.sprite = Resources.Load<Sprite> ("Sprites/world/wall/tile_wall_1_v" + (int) style);
		} else {
			sRenderer.sprite = Resources.Load<Sprite> ("Sprites/world/wall/tile_wall_0_v" + (int) style);
		}
	}

	/**
	 * 
	 * 	Carica il muro da un xml
	 * 
	 * */
	public override void LoadFromXml (ref XmlReader reader)
	{
		base.LoadFromXml(ref reader);
		// Style is read as its integer value and is required; a missing attribute throws.
		style = (Style) Int32.Parse (reader.GetAttribute ("style"));
	}
}
