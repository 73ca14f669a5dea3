/*
 * Keeps prefab lists for spawn, death, life-gain and shot effects and hands out fresh, active
 * copies of them. Other scripts reach it through the static instance, which is set in Start. Each
 * random getter picks one element with the integer Random.Range, whose upper bound is exclusive,
 * and clones it through getACopy. The caller then places the copy. Every array needs at least one
 * element.
 */
using UnityEngine;

public class AICommonEffects : MonoBehaviour {
	public static AICommonEffects instance;

	public GameObject[] spawnEffects;
	public GameObject nemereHeadDieEffect;
	public GameObject[] dieEffects;
	public GameObject[] getLifeEffects;
	public GameObject[] shotEffects;

	// Use this for initialization
	void Start() {
		instance = this;
	}
	
	// Update is called once per frame
	void Update() {
	
	}


	/// <summary>
	/// Activates the clone so that a template left inactive in the scene still shows once copied.
	/// </summary>
	public GameObject getACopy(GameObject go){
		go = (GameObject)Instantiate(go);
		go.SetActive(true);
		return go;
	}

	public GameObject getARandomSpawnEffect(){
		GameObject go = spawnEffects[Random.Range(0, spawnEffects.Length)];
		go = getACopy(go);
		return go;
	}

	public GameObject getARandomDieEffect() {
		GameObject go = dieEffects[Random.Range(0, dieEffects.Length)];
		go = getACopy(go);
		return go;
	}

	public GameObject getARandomGetLifeEffect() {
		GameObject go = getLifeEffects[Random.Range(0, getLifeEffects.Length)];
		go = getACopy(go);
		return go;
	}

	public GameObject getARandomShotEffect() {
		GameObject go = shotEffects[Random.Range(0, shotEffects.Length)];
		go = getACopy(go);
		return go;
	}


}
