using UnityEngine;

public class SmoothMove : MonoBehaviour {

	/// <summary>
	/// True while the camera looks at Nemere (the menus); startGame clears it and endGame sets it.
	/// </summary>
	public static bool focusOnNemere = true;

	public GameObject focusPoint;
	public float speed = 3f;

	private Vector3 startPosition;

	// Use this for initialization
	void Start () {
		startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 target = focusOnNemere ? focusPoint.transform.position : startPosition;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
	}
}
