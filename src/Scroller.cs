/*
 * Moves an object upward from its start at scrollSpeed, wrapping back every tileSizeZ units.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {

	private Vector3 startPosition;
	public float scrollSpeed;
	public float tileSizeZ = 1;
	
	void Start () {
		startPosition = transform.position;
	}
	
	void Update () {
		float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
		transform.position = startPosition + (Vector3.up * newPosition);
	}
}
