using UnityEngine;
using System;

/// <summary>
/// Used to pass a function (NOT A COROUTINE) as an animation
/// </summary>
class AnimFunction : Anim
{
	private Action action;
	public AnimFunction(Actor actor, Action function, Anim prev = null) : base(actor, prev)
	{
		this.action = function;
	}

	/// <summary>
	/// Invokes the actions and terminates this animation
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public override void Update (float deltaTime)
	{
		// isDone is set first, so the action runs only once even if it throws or destroys the
		// actor.
		this.isDone = true;
		action.Invoke();
	}
}
