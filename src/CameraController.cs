/*
 * Keeps a single camera controller. While follow is set and a target exists, it eases the camera
 * each frame so the target moves toward the screen centre.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Camera cameraSelf;

	public float dampTime;

	public Transform target;
	private static CameraController instance;
	public bool follow;
	private Vector3 velocity = Vector3.zero;
	private int screen_height;
	private int spriteSize = 16;

	public static CameraController Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		// A second controller destroys its whole GameObject, so Instance keeps the first one.
		if(instance !=null)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
	}
	public void SetTarget(Transform t)
	{
		this.follow = true;
		this.target = t;
	}

	private void SetOrthographicSize()
	{
		screen_height= Screen.height;

		this.cameraSelf.orthographicSize = screen_height / (float)this.spriteSize / 2.0f;

		this.cameraSelf.orthographicSize = this.cameraSelf.orthographicSize / 4f;
		this.cameraSelf.orthographicSize = this.cameraSelf.orthographicSize / 3f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (target && this.follow) 
		{
			
			var point = cameraSelf.WorldToViewportPoint(target.position);
			// Unprojecting the viewport centre at the target's depth makes delta the world offset
			// from screen centre to target. SmoothDamp then closes it over roughly dampTime
			// seconds, carrying velocity between frames.
			var delta = target.position - cameraSelf.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
			var destination = transform.position + delta;
			transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
		}
	}
}
