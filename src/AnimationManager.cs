using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The AnimationManager is repsonsible for the updating of animations
/// </summary>
public static class AnimationManager
{
	private class Tuple
	{
		public Actor Actor;
		public Anim Anim;
		public Tuple(Actor actor, Anim anim)
		{
			this.Actor = actor;
			this.Anim = anim;
		}
	}
	/// <summary>
	/// One list per actor. Lists of different actors advance in the same frame.
	/// </summary>
	private static Dictionary<Actor, List<Anim>> AnimationsMap = new Dictionary<Actor, List<Anim>>();

	/// <summary>
	/// Enqueues an animationto the specified actor
	/// </summary>
	/// <param name="actor">Actor.</param>
	/// <param name="a">The animation.</param>
	public static void EnqueueAnimation(Actor actor, Anim a)
	{
		if(!AnimationsMap.ContainsKey(actor))
		{
			AnimationsMap.Add(actor, new List<Anim>());
		}
		// No Prev is set here; ordering comes only from the Prev given by the caller.
		AnimationsMap[actor].Add(a);
	}

	/// <summary>
	/// Gets the last animation that has been added to this Actor
	/// </summary>
	/// <returns>The last animation.</returns>
	/// <param name="actor">Actor.</param>
	public static Anim GetLastAnim(Actor actor)
	{
		if(!AnimationsMap.ContainsKey(actor))
		{
			return null;
		}
		if(AnimationsMap[actor].Count == 0)
		{
			return null;
		}
		return AnimationsMap[actor][AnimationsMap[actor].Count - 1];
	}

	/// <summary>
	/// Update and removes done animations
	/// </summary>
	/// <param name="deltatime">Deltatime.</param>
	public static void Update(float deltatime)
	{
		// Removals are collected first, and the loops run over copies, because an animation may
		// enqueue another one while the dictionary and its lists are being enumerated.
		List<Tuple> toRemove = new List<Tuple>();
		List<Actor> lstToRemove = new List<Actor>();
		foreach(Actor key in new List<Actor>(AnimationsMap.Keys))
		{
			// An emptied list is dropped on the following Update, so HasPendingAnimation stays
			// true for one more frame.
			if(AnimationsMap[key].Count == 0)
			{
				lstToRemove.Add(key);
				continue;
			}
			foreach(Anim a in new List<Anim>(AnimationsMap[key]))
			{
				// Finished entries are skipped and removed, so the entries after them still run in
				// this frame.
				if(a == null || a.isDone)
				{
					toRemove.Add(new Tuple(key, a));
					continue;
				}
				// Prev may belong to another actor. An entry with no Prev runs alongside the ones
				// before it.
				if(a.Prev != null)
				{
					if(a.Prev.isDone)
					{
						a.Update(deltatime);
					}
					else
					{
						//Stop here until the previous animation is done, in order to animate in sequence
						break;
					}
				}
				else
				{
					a.Update(deltatime);
				}
			}
		}
		foreach(var tuple in toRemove)
		{
			AnimationsMap[tuple.Actor].Remove(tuple.Anim);
		}
		foreach(var actor in lstToRemove)
		{
			// Kept when an animation enqueued something for it during this update.
			if(AnimationsMap[actor].Count == 0)
				AnimationsMap.Remove(actor);
		}
	}

	/// <summary>
	/// Determines whether there is any pending animation.
	/// </summary>
	/// <returns><c>true</c> if there is any pending animation; otherwise, <c>false</c>.</returns>
	public static bool HasPendingAnimation()
	{
		return AnimationsMap.Count != 0;
	}

	/// <summary>
	/// This method clears ALL animations
	/// </summary>
	public static void Clear()
	{
		// Replaces the whole map, so running animations stop where they are and never set isDone.
		AnimationsMap = new Dictionary<Actor, List<Anim>>();
	}

	/// <summary>
	/// This method is used for debug purposes, it returns a String containing all the pending animations
	/// </summary>
	/// <returns>The string.</returns>
	public static string Stringify()
	{
		string s = string.Empty;
		foreach(KeyValuePair<Actor, List<Anim>> pair in AnimationsMap)
		{
			s += "Anims of " + pair.Key.name + ":\n";
			foreach(var anim in pair.Value)
			{
				s += "    " + anim + "\n";
			}
		}
		return s;
	}
}
