using UnityEngine;

/// <summary>
/// Class that represents an animation
/// </summary>
public abstract class Anim
{
	/// <summary>
	/// Gets the actor that this animation is related to
	/// </summary>
	/// <value>The actor.</value>
	public Actor Actor { get; private set;}

	/// <summary>
	/// Gets the anim that preceeds this one
	/// </summary>
	/// <value>The previous anim.</value>
	public Anim Prev { get; private set;}

	/// <summary>
	/// Gets a value indicating whether this instance is done.
	/// </summary>
	/// <value><c>true</c> if this instance is done; otherwise, <c>false</c>.</value>
	public bool isDone { get; protected set;}

	/// <summary>
	/// Initializes a new instance of the <see cref="Anim"/> class.
	/// </summary>
	/// <param name="actor">Actor.</param>
	/// <param name="prev">Prev.</param>
	public Anim(Actor actor, Anim prev = null)
	{
		// Starts unfinished. A subclass must set isDone itself, or AnimationManager keeps it
		// queued forever.
		this.Actor = actor;
		this.Prev = prev;
		this.isDone = false;
	}

	/// <summary>
	/// Chains another animation as the antecedent of this one
	/// </summary>
	/// <param name="prev">Prev.</param>
	public void SetPrev(Anim prev)
	{
		// Prev decides when this starts, because it only updates once Prev is done. Null means it
		// starts at once.
		this.Prev = prev;
	}

	/// <summary>
	/// For each animation frame this method is called with the time elapsed between the current frame and the last one.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public abstract void Update(float deltaTime);
}
