using UnityEngine;

public class HealthBarDisplayer : MonoBehaviour {

	private RectTransform rt;

	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// Width is linear in health: 406 at 100, 203 at 50, and clamped at 0.
		float val = GameController.instance.getNemereHealth() * 406 / 100;
		if (val<0)val=0;
		rt.sizeDelta = new Vector2(val, 145);
	}
}
