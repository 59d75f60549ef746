using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/**
 * 
 * 	Classe che conteine Tiles, props, creature
 * 
 * 
 * */
public class Room : MonoBehaviour {

	/// <summary>
	/// Filled by LoadFromXml; entries may be null, which ActivateRoom skips.
	/// </summary>
	public List<Tile> roomTiles = new List<Tile>();

	public List<Enemy> roomEnemies = new List<Enemy>();

	private bool isActive = false;

	/**
	 * 
	 * 	Attiva la room e tutti i suoi nemici
	 * 
	 * */
	public void ActivateRoom(){
		// Activation runs once per room; later entries do nothing, so tiles never enqueue a second
		// activation.
		if (isActive) {
			return;
		}
		foreach (Tile t in roomTiles) {
			if (t != null)
				t.Activate();
		}
		isActive = true;
	}

	/**
	 * 
	 * 
	 * 	Ritorna se la room è attiva
	 * 
	 * 
	 * */
	public bool IsActive(){
		return isActive;
	}

	/**
	 * 
	 * 	Snap le tiles della room
	 * 
	 * */
	public void SnapTiles(){
		// Assumes every child has a Tile component; a child without one throws here.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.GetComponent<Tile> ().Snap ();
		}
	}

	/**
	 * 
	 * 	Setup dei sprite delle tiles
	 * 
	 * */
	internal void SetupSprites ()
	{
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.GetComponent<Tile>().SetupSprite();
		}
	}

	/**
	 * 
	 * 	Ritorna le dimenzioni della room
	 * 
	 * */
	internal void GetSize (ref int width, ref int height)
	{
		// Width and height come back as the largest child x and y, not a count; with tiles at x
		// 0..9 width is 9. The caller's starting values act as a lower bound.
		for (int j = 0; j < transform.childCount; j++) {
			//Vediamo che dimenzioni ha la room nello spazio delle game object
			GameObject child = transform.GetChild(j).gameObject;
			Vector2 childPos = child.transform.position;
			if (width < childPos.x) {
				// The cast truncates, so 4.7 gives 4; snap tiles first for exact results.
				width = (int) childPos.x;
			}

			if (height < childPos.y) {
				height = (int) childPos.y;
			}
		}
	}

	/**
	 * 
	 * 	Metodo che carica le room da un xml
	 * 
	 * */
	public void LoadFromXml (ref XmlReader reader)
	{
		if (reader.GetAttribute ("Entrance") != null) {
			// Expects the room two levels below the Map object in the hierarchy.
			transform.parent.parent.GetComponent<Map>().Entrance = this;
		}
		// Two reads step past the room element and into its first child; the depth there marks the
		// tile-group level.
		reader.Read ();
		reader.Read ();
		int level = reader.Depth;

		while (reader.Depth == level) {
			if (reader.NodeType == XmlNodeType.Element) {
				// The group element name picks the prefab, so it must match a prefab under
				// Prefab/World.
				string tileType = reader.Name;
				reader.Read ();
				int depthT = reader.Depth;
				while (reader.Depth == depthT) {
					if (reader.NodeType == XmlNodeType.Element) {

						GameObject go = (GameObject) Instantiate(Resources.Load("Prefab/World/"+tileType), transform);
						go.transform.SetParent(transform);
						Tile t = go.GetComponent<Tile> ();
						roomTiles.Add (t);
						t.LoadFromXml (ref reader);
					}
					// Advances after each tile so the loop ends when depth leaves the tile level.
					reader.Read ();
				}
			} else {
				reader.Read ();
			}
		}
	}
}
