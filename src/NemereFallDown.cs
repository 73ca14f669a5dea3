/*
 * Sinks the object depth units below the spot it held at its first frame, moving speed units a
 * second, and bringBack returns it there at once; Start also publishes it as instance.
 */
using UnityEngine;

public class NemereFallDown : MonoBehaviour {

	public static NemereFallDown instance;

	public float depth = 3f;
	public float speed = 1f;

	private Vector3 standPosition;
	private Vector3 target;

	// Use this for initialization
	void Start () {
		instance = this;
		standPosition = transform.position;
		target = standPosition;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
	}

	public void fallDown(){
		target = standPosition - new Vector3(0, depth, 0);
	}

	public void bringBack(){
		target = standPosition;
		// Setting the position as well as the target makes the return instant instead of gradual.
		transform.position = standPosition;
	}
}
