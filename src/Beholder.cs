/*
 * A stationary enemy that alternates between firing a laser along its facing and turning as its
 * sequence string says. With an empty sequence it fires every turn. A laser hits the player if the
 * player stands on any tile in that direction, and it queues a particle on every tile in that
 * direction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Beholder : Enemy
{
	public Beholder() {}
	
	
	[Tooltip("Sequence of moves: 0 moves clockwise, 1 counterclockwise (empty seq -> only shoot)")]
	public string sequence = string.Empty;
	int sequence_index = 0;
	int turns_counter = 0;
	
	GameObject l_beam;
	GameObject l_base;
	public override void Init()
	{
		base.Init();
		this.health = new Stat(1);
		
		this.l_beam = Resources.Load("prefab/FX/laser_beam") as GameObject;
		this.l_base = Resources.Load("prefab/FX/laser_base") as GameObject;
		
		if(!this.IsSequenceValid())
		{
			// Init refuses any sequence containing characters other than '0' and '1'.
			throw new Exception("BEHOLDER: Sequenza non corretta" + this.sequence);
		}
	}
	
	public override void LoadFromXml (ref System.Xml.XmlReader reader)
	{
		base.LoadFromXml (ref reader);
		// Overwrites the inspector value after the base has read the position; no attribute means
		// an empty sequence (only shoot).
		this.sequence = reader.GetAttribute("sequence") ?? string.Empty;
	}
	
	protected override void calculate_turn()
	{
		// The position of the player does not matter here, so the beholder always gets the largest
		// possible order value.
		this.TurnOrder = int.MaxValue;
	}
	private bool IsSequenceValid()
	{
		if(this.sequence == string.Empty) return true;
		string allowed = "01";
		if(sequence.Length == 0)
		{
			return false;
		}
		foreach(char item in sequence)
		{
			if(!allowed.Contains(item.ToString()))
			{
				return false;
			}
		}
		return true;
	}
	
	public override void ExecuteTurn()
	{
		// turns_counter alternates 0,1,0,1, so turns alternate between firing and turning. With
		// sequence "01": fire, turn clockwise, fire, turn counterclockwise, fire, turn clockwise.
		if(this.turns_counter == 0 || this.sequence == string.Empty)
		{
			Laser();
		}
		else
		{
			switch (this.sequence[this.sequence_index]) 
			{
			case '0':
				FaceTowards(Utils.SpinClockwise(facing));
				break;
			case '1':
				FaceTowards(Utils.SpinCounterclockwise(facing));
				break;
			default:
				break;
			}
			
			// The index wraps, so the sequence repeats for as long as the beholder lives.
			this.sequence_index = (this.sequence_index + 1) % this.sequence.Length;
			
		}
		this.turns_counter = (this.turns_counter + 1) % 2;
	}
	
	private void Laser()
	{
		List<Tile> tilesInDirection = GameManager.Instance.Map.GetTilesInDirection(this.Tile, this.facing, true);
		// Returning here on an empty list lets Laser_Anim read tiles[0] without a check.
		if(tilesInDirection.Count == 0) return;
		foreach(Tile tile in tilesInDirection)
		{
			if(tile.gameObject.transform.position == GameManager.Instance.Player.transform.position)
			{
				// Health changes at once, while the blink is only queued and plays later.
				GameManager.Instance.Player.Damage(1, this);
				GameManager.Instance.Player.Damage_Anim(1, this);
			}
		}
		this.Laser_Anim(tilesInDirection);
	}
	
	void Laser_Anim(List<Tile> tiles)
	{
		Anim prev = AnimationManager.GetLastAnim(this);
		// The first tile gets the base effect and the rest get the beam. Every part is chained to
		// the same earlier animation, so all of them play together.
		AnimParticle lastAnim = new AnimParticle(this, l_base, tiles[0].transform.position, Utils.GetAnimationRotation(this.facing), prev);
		AnimationManager.EnqueueAnimation(this, lastAnim);
		
		for (int i = 1; i < tiles.Count; i++) 
		{
			lastAnim = new AnimParticle(this, l_beam, tiles[i].transform.position, Utils.GetAnimationRotation(this.facing), prev);
			AnimationManager.EnqueueAnimation(this, lastAnim);
			
			if(tiles[i].gameObject.transform.position == GameManager.Instance.Player.transform.position)
			{
				GameManager.Instance.Player.Damage_Anim(1, GameManager.Instance.Player);
			}
		}
	}
}
