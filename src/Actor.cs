using UnityEngine;

/// <summary>
/// Base class for anything can be found in the map
/// </summary>
[RequireComponent (typeof (SpriteRenderer))]
public abstract class Actor : MonoBehaviour
{
	/// <summary>
	/// Gets the tile over which the actor is located
	/// </summary>
	/// <value>The tile.</value>
	public Tile Tile
	{
		get 
		{
			// Uses the logical X and Y, not transform.position, so the result does not change
			// while a move animation plays.
			return GameManager.Instance.Map.GetTileAt(this.X, this.Y);
		}
	}
	/// <summary>
	/// Gets the X coordinate of the actor
	/// </summary>
	/// <value>The x.</value>
	public int X { get; private set; }
	/// <summary>
	/// Gets the Y coodinate of the actor
	/// </summary>
	/// <value>The y.</value>
	public int Y { get; private set; }
	/// <summary>
	/// Used to properly update the order layer
	/// </summary>
	public virtual void SetupSprite() {}

	/// <summary>
	/// Gets the sprite renderer.
	/// </summary>
	/// <value>The sprite renderer.</value>
	public SpriteRenderer spriteRenderer
	{
		get;
		protected set;
	}

	/// <summary>
	/// Sets the actor's position on the matrix
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public virtual void SetPosition(int x, int y)
	{
		// Sets only the logical grid cell. The transform is moved separately, by AnimMove, Snap or
		// LoadFromXml.
		this.X = x;
		this.Y = y;
	}

	/// <summary>
	/// Updates the sprite's order layer
	/// </summary>
	public void LateUpdate()
	{
		// Rows with a larger Y draw behind. For example, Y = 1 gives order -1, which draws over Y
		// = 3 with order -3.
		this.spriteRenderer.sortingOrder = this.Y * -1;
	}

	/// <summary>
	/// Lets the Actor do some initial stuff
	/// </summary>
	public virtual void Init()
	{
		// spriteRenderer stays null until this runs, so LateUpdate and the animations need Init
		// first.
		this.spriteRenderer = GetComponent<SpriteRenderer>();
		// Starts fully transparent; Activate fades it in.
		spriteRenderer.color = new Color(1,1,1, 0);
	}

	/// <summary>
	/// Makes the actor visible
	/// </summary>
	public virtual void Activate()
	{
		// Queued without Prev, so the fade starts at once, alongside this actor's other queued
		// animations.
		AnimationManager.EnqueueAnimation(this, new AnimActivate(this));
	}

	/// <summary>
	/// Checks if the actor can actually move to sepcified tile
	/// </summary>
	/// <returns><c>true</c> if this instance can actually move to the specified tile; otherwise, <c>false</c>.</returns>
	/// <param name="t">The tile to test</param>
	public virtual bool CanActuallyMoveHere(Tile t)
	{
		if(t.IsBlocked(true))
			return false;
		return true;
	}

	/// <summary>
	/// Inflicts damage to this Actor
	/// </summary>
	/// <param name="amount">Amount of damage.</param>
	/// <param name="source">The source of the fatal blow</param>
	public virtual void Damage(int amount, Actor source){}
	
	/// <summary>
	/// Inflicts damage to this Actor from an animation
	/// </summary>
	/// <param name="amount">Amount of damage.</param>
	/// <param name="source">The source of the fatal blow</param>
	public virtual void Damage_Anim(int amount, Actor source){}
	
	/// <summary>
	/// Generates an AnimMove
	/// </summary>
	/// <param name="target">Destination.</param>
	/// <param name="speed">Speed.</param>
	public void MoveTo_Anim(Vector3 target, float speed)
	{
		// Queued without Prev, so the move runs at once in parallel with any other animations of
		// this actor.
		AnimationManager.EnqueueAnimation(this, new AnimMove(this, target, speed));
	}

	/// <summary>
	/// Snaps this instance to the grid
	/// </summary>
	public void Snap()
	{
		// Rounds to the nearest whole unit. Converting from Vector2 also sets z to 0.
		transform.position = new Vector2(Mathf.RoundToInt(transform.position.x), 
		                                 Mathf.RoundToInt(transform.position.y));
	}
	
	/// <summary>
	/// Loads the state of this Actor from a xml file
	/// </summary>
	/// <param name="reader">Reader.</param>
	public virtual void LoadFromXml(ref System.Xml.XmlReader reader)
	{
		// X and Y must be integer attributes; int.Parse throws if one is missing or malformed.
		int x = int.Parse(reader.GetAttribute("X"));
		int y = int.Parse(reader.GetAttribute("Y"));
		transform.position = new Vector2(x, y);
		// The values are already whole numbers. SetPosition is virtual, so overrides run here too.
		this.SetPosition(
			Mathf.RoundToInt(transform.position.x),
			Mathf.RoundToInt(transform.position.y));
	}
	
	/// <summary>
	/// Callback to use when script is loaded or validated
	/// </summary>
	public virtual void OnValidate()
	{
		// Unity calls this in the editor when the script loads or a value changes, before Init has
		// run.
		this.SetupSprite();
	}
}
