using UnityEngine;

public class Walkable : Tile {

	/* Creatura che occupa questa tile */
	private Mover creature;

	/**
	 * 
	 * 	Creatura che occupa questo tile
	 * 
	 * */
	public virtual Mover Creature {
		get {
			return creature;
		}
		set {
			// Setting a creature on an occupied tile throws; clear it with null first.
			if (value != null && creature != null)
				throw new System.Exception ("Tile già occupato");
			if (value == null) {
				// onExit gets the old creature before the field is cleared, so exit handlers still
				// see who left.
				onExit (creature);
				creature = null;
			} else {
				creature = value;
				// The field is set before onEnter, so enter handlers see the tile already
				// occupied.
				onEnter (value);
			}
		}
	}

	/* GameObject che si trova sopra la tile. (Es. un'oggetto raccoglibile, una trappola, una statua) */
	private Prop prop;

	/**
	 * 
	 * 	Prop che occupa questo tile
	 * 
	 * */
	public virtual Prop Prop {
		get {
			return prop;
		}
		set {
			if (value != null && prop != null)
				throw new System.Exception ("Tile già occupato da un'altro prop");
			prop = value;
		}
	}

	/**
	 * 	Metodo che ritorna se la tile è bloccata, o perchè c'è un prop AND checkProp=true, o perchè il tile non è percorribile	
	 * 
	 * */
	public override bool IsBlocked (bool checkProp = false) {
		// Without checkProp a walkable tile never blocks; only a blocking prop does when asked.
		if (checkProp && prop != null)
			return prop.IsBlocking ();
		return false;
	}

	/**
	 * 
	 * 	Quando una Creature o un prop entrano
	 * 
	 * */
	protected virtual void onEnter(Mover m){
		OnEnter_Anim (m);

		// Passo il Prop a onEnter di prop per spostamento a runtime
		if (prop != null)
			prop.OnEnter (m);
	}

	/**
	 * 
	 * 	Quando una Creature o un prop escono
	 * 
	 * */
	protected virtual void onExit(Mover m){
		OnExit_Anim (m);

		// Passo il Prop a onExit di prop per spostamento a runtime
		if (prop != null)
			prop.OnExit (m);
	}

	/**
	 * 
	 * 	Quando una Creature o un prop entrano
	 * 
	 * */
	public virtual void OnEnter_Anim(Actor m){ }

	/**
	 * 
	 * 	Quando una Creature o un prop escono
	 * 
	 * */
	public virtual void OnExit_Anim(Actor m){ }

	/**
	 * 
	 * 	Attivo il tile
	 * 
	 * */
	public override void Activate(){
		base.Activate ();
		// Only enemies standing on the tile are activated along with it.
		if (this.Creature != null && this.Creature is Enemy)
			((Enemy)this.Creature).Activate ();
		if (this.Prop != null)
			this.Prop.Activate ();
	}
}
