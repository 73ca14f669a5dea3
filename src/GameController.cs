/*
 * Runs a round of play. startGame resets health, score, timers and AI speed. While the round is
 * active and not paused, Update raises the AI speed, counts game time, spawns entities and
 * refreshes the score text. It ends the round once Nemere's health reaches zero. Each entity calls
 * AIObjTouchNemereTest every frame, and a contact there changes Nemere's health.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public Text ScoreTx;

	public static GameController instance;

	public GameObject[] spawnReferences;
	public GameObject[] AIEntityPrefabls;
	public GameObject AIDestObj;

	private float points;
	private float healthNemere = 100;

	private bool inGame;
	public bool paused;

	

	private float gameTime;


	/// <summary>
	/// Countdown to the next spawn. startGame does not reset it.
	/// </summary>
	private float spawnTimer = 1.0f;
	/// <summary>
	/// The upper bound of the random spawn delay. It shrinks by 0.1 per second down to 0.5, so
	/// going from 8 to the floor takes 75 seconds.
	/// </summary>
	private float spawnFreq = 8f;
	
	public float getNemereHealth(){
		return healthNemere;
	}

	public void startGame(){
		SmoothMove.focusOnNemere = false;
		inGame = true;
		healthNemere = 100f;
		points = 0;
		gameTime = 0f;
		spawnFreq = 8f;
		AIEntityObject.speed = 2f;
		MenuHandler.instance.GoInGameGui();
		GyroController.instance.resetYRot();
		NemereFallDown.instance.bringBack();

		// The integer Random.Range(0, 2) returns 0 or 1, so each laugh is equally likely.
		if (Random.Range(0, 2) == 0){
		audio.PlayOneShot(SoundHandler.instance.nemereLaugh);
		}else{
			audio.PlayOneShot(SoundHandler.instance.nemereLaugh2);
		}
	}

	public void endGame(){
		// Clearing inGame first stops Update from spawning while entities destroy themselves under
		// KillAllAI.
		inGame = false;
		SmoothMove.focusOnNemere = true;
			AIEntityObject.KillAllAI();
		MenuHandler.instance.GoScoreResult((int)points);

		audio.PlayOneShot(SoundHandler.instance.deathNemere);
		NemereFallDown.instance.fallDown();
	}

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {

		if (inGame && ! paused){

			// Rises by 0.2 per second from the 2 set in startGame and reaches the cap of 10 after
			// 40 seconds.
			AIEntityObject.speed += Time.deltaTime * 0.2f;
			if (AIEntityObject.speed > 10f){
				AIEntityObject.speed = 10f;
			}

			gameTime += Time.deltaTime;

		SpawnHandlerIteration();
		GUIIteration();

		// Needed because pickups with a negative damageToNemere raise health.
		if (healthNemere > 100){
			healthNemere = 100;
		}

		// endGame clears inGame, so it runs only once per round.
		if (healthNemere <= 0){
			endGame();
		}
		}
	}


	void SpawnHandlerIteration(){
		spawnTimer -= Time.deltaTime;
		spawnFreq -= Time.deltaTime * 0.1f;
		if (spawnFreq < 0.5f){
			spawnFreq = 0.5f;
		}

		if (spawnTimer <= 0){

			// The float Random.Range, so with spawnFreq at 8 the next delay falls between 0.2 and
			// 8 seconds.
			spawnTimer = Random.Range(0.2f, spawnFreq);
			Spawn ();
			// After 40 seconds of game time, each timer expiry spawns two entities.
			if (gameTime > 40){
				Spawn ();
			}

		}


		// Keeps at least one entity coming. The live count only rises when a new entity's Start
		// runs.
		if (AIEntityObject.getAIEntityNumber() <= 0) {
						Spawn ();
				}
	}

	void Spawn(){
		GameObject go = spawnReferences [Random.Range(0, spawnReferences.Length)];
		GameObject AIEntity = AIEntityPrefabls [Random.Range(0, AIEntityPrefabls.Length)];

		GameObject spawnedAIEntity = (GameObject)Instantiate(AIEntity, go.transform.position, Quaternion.identity);
		spawnedAIEntity.SetActive (true);
	}

	public void AIObjTouchNemereTest(AIEntityObject aiObj){
		float distance = Vector3.Distance(aiObj.transform.position, AIDestObj.transform.position);
		// An entity counts as touching Nemere within 0.3 units of AIDestObj.
		if (distance < 0.3f){

			healthNemere -= aiObj.damageToNemere;

			if (aiObj.isEnemy()){
				audio.PlayOneShot(SoundHandler.instance.losingLife);
				aiObj.Kill(true);
			}else{
				audio.PlayOneShot(SoundHandler.instance.getLife);
				// The pickup dies silently and without its death effect; the life-gain effect
				// plays instead, at the same position.
				aiObj.Kill(true, false);
				GameObject go = AICommonEffects.instance.getARandomGetLifeEffect();
				go.transform.position = aiObj.transform.position;
			}


        }
	}

	public void GUIIteration(){
		// The score is truncated to an integer for display.
		ScoreTx.text = ((int)points).ToString();
	}

	public void addDamageToNemere(int val = 4){
		healthNemere -= val;
		audio.PlayOneShot(SoundHandler.instance.losingLife);
	}

	public void addPoint(float point){
		points += point;
	}

	
}
