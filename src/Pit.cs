using UnityEngine;

/// <summary>
/// A tile that kills any prop placed on it and any non-flying creature that enters it.
/// </summary>
public class Pit : Walkable {

	public override Prop Prop {
		get {
			return base.Prop;
		}

		set {
			// A second prop on an occupied pit throws; clearing with null is always allowed and
			// kills nothing.
			if (value != null && Prop != null)
				throw new System.Exception ("Tile già occupato da un altro prop");
			base.Prop = value;
			// The prop is stored before it dies, so it is still on the tile while its death runs.
			if (value != null)
				onPropEnter (value);
		}
	}

	// Chiamato quando un prop entra nel pit, il prop muore
	protected void onPropEnter(Prop p){
		p.Die ();
		p.Death_Animation (AnimationManager.GetLastAnim (p));
	}

	// Chiamato quando si entra nell pit, se non si è volanti si muore
	protected override void onEnter(Mover m){
		base.onEnter(m);
		// The cast assumes every Mover entering a pit is a Creature; any other Mover throws here.
		Creature c = (Creature) m;
		if (!c.IsFlying) {
			c.Damage (c.health.Max, c);
			c.Damage_Anim (c.health.Max, c);
		}
	}

	/**
	 * 
	 * 	Setta lo sprite dei pit
	 * 
	 * */
	public override void SetupSprite ()
	{
		SpriteRenderer sRenderer = GetComponent<SpriteRenderer> ();
		bool top = false;

		Tile t;
		// Setto a TOP
		t = Utils.GetTileAt (X, Y + 1);
		if (t != null && t is Pit) {
			top = true;
		}

		//Modifico lo sprite in base a quello che ho calcolato sopra
		if (top) {
			sRenderer.sprite = Resources.Load<Sprite> ("Sprites/world/pit/pit_center");
		} else {
			sRenderer.sprite = Resources.Load<Sprite> ("Sprites/world/pit/pit_cobble2_edge");
		}
	}

}
