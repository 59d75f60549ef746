using System;
using UnityEngine;
using System.Xml;

[System.Serializable]
public class Barrel : Prop {

	[SerializeField]
	Sprite Damaged;

	[SerializeField]
	public bool damaged;

	//Inizializzazione
	public override void Init(){
		base.Init ();
		destroyed = false;
	}

	//Danno al barile
	public override void Damage (int amount, Actor source)
	{
		// The first hit only cracks the barrel; a hit on a cracked barrel makes it die.
		if (damaged) {
			Die();
		}
		damaged = true;
	}

	//Animazione di danno
	public override void Damage_Anim (int amount, Actor source)
	{
		// Expects Die to set destroyed, so the second hit plays the death animation instead of the
		// swap.
		if (destroyed) {
			Death_Animation (AnimationManager.GetLastAnim (source));
		} else {
			AnimationManager.EnqueueAnimation (source, new AnimSwapSprite (this, Damaged, AnimationManager.GetLastAnim (source)));
		}
	}

	//Ritorna se il barile è attaccabile
	public override bool IsAttackable(){
		return true;
	}

	//Ritorna se il barile è bloccante
	public override bool IsBlocking(){
		return true;
	}
	
	//Setup dello sprite
	public override void SetupSprite ()
	{
		base.SetupSprite ();
		// Loaded before the check so that Damage_Anim always has a cracked sprite to swap to.
		Damaged = Resources.Load<Sprite> ("Sprites/world/props/prop_barrel_cracked");
		if (damaged) {
			GetComponent<SpriteRenderer> ().sprite = Damaged;
		} else {
			GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprites/world/props/prop_barrel_normal");
		}
	}
	
	//Carica il barile da un xml
	public override void LoadFromXml (ref XmlReader reader)
	{
		base.LoadFromXml(ref reader);
		// The damaged attribute is required; a missing value throws, so every barrel in XML must
		// state it.
		damaged = Boolean.Parse (reader.GetAttribute ("damaged"));
	}

}
