using UnityEngine;
using System.Xml;
using System;
using System.Collections;

/**Classe base per le tile della mappa**/
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
public abstract class Tile : MonoBehaviour {
	/* SpriteRenderer della tile */
	private SpriteRenderer spriteRenderer;

	/**
	 * 
	 * 
	 * Coordinate
	 * 
	 * 
	 * */
	public int X {
		// Positions are truncated toward zero, so X and Y are exact only after Snap or XML
		// loading.
		get{ return (int) this.transform.position.x; }
	}
	public int Y {
		get{ return (int) this.transform.position.y; }
	}

	/**
	 * 
	 * ALGORITMO A*
	 * 
	 * */
	/* Tile da dove deriva questa Tile*/
	[HideInInspector]
	public Tile CameFrom = null;
	/* Costo g(x) */
	[HideInInspector]
	public int Cost;
	/* Score f(x) */
	[HideInInspector]
	public int Score;
	
	/*
	* Reset di valori dopo l'utilizzo in A*
	*/
	public void Reset(){
		this.Cost = int.MaxValue;
		this.Score = int.MaxValue;
		this.CameFrom = null;
	}

	/*
	* 	Metodo Init chiamato da Awake
	*/
	private void Awake () {
		Init ();
	}
	
	public virtual void Init () {

		this.spriteRenderer = GetComponent<SpriteRenderer> ();
		setAlpha (0f);
		Reset ();
	}
	
	
	public override string ToString ()
	{
		return "Tile X=" + X + ", Y=" + Y;
	}
	/**
	 * 
	 * Ritorna la room a cui appartiene questa Tile
	 * 
	 * */
	public Room getRoom(){
		return this.gameObject.GetComponentInParent<Room> ();
	}

	/**
	 * Set dell'alpha della tile
	 * @alpha alpha da settare
	 */
	protected virtual void setAlpha(float alpha){
		spriteRenderer.color = new Color (1, 1, 1, alpha);
	}

	/**
	 * 
	 * 	Attiva la Tile
	 * 
	 */
	public virtual void Activate(){
		// Activation is queued on the player's animation queue, so the tile appears in order with
		// the player's other animations.
		AnimationManager.EnqueueAnimation (GameManager.Instance.Player, new AnimActivateTile (this, null));
	}

	/**
	 * 
	 * 	Coroutine che fa il fade in della tile
	 * 
	 * */
	IEnumerator FadeIn(){
		Color col = spriteRenderer.color;
		while(col.a < 1){
			// Alpha rises by 8 per second, so a fade from 0 takes about an eighth of a second.
			col.a += Time.deltaTime*8;
			spriteRenderer.color = col;
			yield return null;
		}
	}

	/**
	 * 
	 * 	Metodo che ritorna se il tile è bloccato
	 * 
	 * */
	public virtual bool IsBlocked(bool checkProp = false) {
		// Base tiles block always; walkable subclasses override this.
		return true;
	}

	/**
	 * 
	 * 	Metodo che snap la posizione della tile
	 * 
	 * */
	public void Snap(){
		//Snap di posizione
		transform.position = new Vector2 (
			Mathf.RoundToInt(transform.position.x),
			Mathf.RoundToInt(transform.position.y)
		);
	}

	/**
	 * 
	 * 	Metodo che setta lo sprite della tile
	 * 
	 * */
	public virtual void SetupSprite(){
	}

	/**
	 * 
	 * 
	 * 	Caricamento da xml
	 * 
	 * */
	public virtual void LoadFromXml(ref XmlReader reader) {
		// X and Y attributes are required; a missing or non-integer value throws.
		int xPos = Int32.Parse (reader.GetAttribute ("X"));
		int yPos = Int32.Parse (reader.GetAttribute ("Y"));
		transform.position = new Vector2 (xPos, yPos);
	}

	/**
	 * Metodo chiamato dall'editor di unity quando si modificano le variabili della tile
	 */
	public virtual void OnValidate(){
		// The editor calls this on any inspector change, so sprites update without entering play
		// mode.
		SetupSprite ();
	}
}
