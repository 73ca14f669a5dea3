/*
 * Each instance is one flying entity. It heads for the main camera until it is 8 units from its
 * spawn point, then for GameController's destination object, with a random drift added on top. A
 * static counter tracks how many entities are alive. Die lowers it exactly once, guarded by died.
 * A positive damageToNemere marks an enemy; any other value marks a pickup whose contact lowers
 * Nemere's health by that amount. KillAllAI only raises a shared flag, which each entity's Update
 * acts on.
 */
using UnityEngine;

public class AIEntityObject : MonoBehaviour {

	/// <summary>
	/// Shared by all entities; it is cleared by whichever entity's update sees the live count at
	/// zero.
	/// </summary>
	private static bool killAll = false;
	/// <summary>
	/// Goes up in Init, which runs from Start, and down in Die; GameController spawns another
	/// entity when it reads zero or less.
	/// </summary>
	private static int AIInstanceNum;
	private Vector3 spawnPoint;
	/// <summary>
	/// With the default damage of 4, one hit kills: 1 - 4 = -3.
	/// </summary>
	private int health = 1;
	private bool justCreated = true;
	private Vector3 randomMovementComponent = new Vector3(0,0,0);
	public float damageToNemere = 10f;
	private bool died = false;

	/// <summary>
	/// Shared by every entity; GameController sets it to 2 at round start and raises it from there.
	/// </summary>
	public static float speed = 5;


	public bool isEnemy(){
		if (damageToNemere > 0){
			return true;
		}else{
			return false;
		}
	}


	private void Init(){
		AIInstanceNum++;
		spawnPoint = this.transform.position;

		GameObject go = AICommonEffects.instance.getARandomSpawnEffect();
		go.transform.position = this.transform.position;
	}

	public static int getAIEntityNumber(){
		return AIInstanceNum;
	}



	/// <summary>
	/// Points are only awarded for enemies, and the died check keeps a second lethal hit from
	/// scoring again.
	/// </summary>
	public void addDamage(int val = 4){
		health -= val;
		if (health <= 0 && !died) {

			if (isEnemy()){
				GameController.instance.addPoint(50);
			}

            Die();
		}
	}

    void Die(bool silent = false, bool dieEffect = true)
    {
		if (died){
			return;
		}
		// Setting health to -1 makes killAllHandlerIteration skip entities that are already dying.
		died = true;
		health = -1;
		AIInstanceNum--;
		// Destroy takes effect at the end of the frame, so the transform is still readable for
		// placing the effect below.
		Destroy (this.gameObject);
		if (dieEffect){
			GameObject go;

			if (isEnemy()){
				go = AICommonEffects.instance.getARandomDieEffect();
				
			}else{
				go = AICommonEffects.instance.getACopy(AICommonEffects.instance.nemereHeadDieEffect);
			}
			
			go.transform.position = this.transform.position;
		}
		if (!silent)
		GameController.instance.audio.PlayOneShot (SoundHandler.instance.deathEnemy);

    }

    // Use this for initialization
    void Start()
    {
		Init ();
    }

    public void Kill(bool silent = false, bool dieEffect = true)
    {
        Die(silent, dieEffect);
    }

    public static void KillAllAI()
    {
		killAll = true;
    }

	void killAllHandlerIteration(){
		if (killAll) {
			// A silent kill: no death sound, but the death effect still plays.
			if (health >= 0){
				Die(true);
			}

			if (AIInstanceNum == 0){
				killAll = false;
			}
		}
	}

	void AIMoveHandlerIteration(){

		float distance = Vector3.Distance(spawnPoint, this.transform.position);

		// Once the entity leaves the 8-unit radius, justCreated stays false, so it never turns
		// back toward the camera.
		if (distance < 8f && justCreated){
			AIMoveToIteration(Camera.main.transform.position);
		}else{
			justCreated = false;
			AIMoveToIteration(GameController.instance.AIDestObj.transform.position);
		}



	}

	void AIMoveToIteration(Vector3 dest){

		float step = speed * Time.deltaTime;

		this.transform.position = Vector3.MoveTowards(this.transform.position, dest , step);



		// The drift builds up over frames. Its z range of -0.1 to 0.7 biases it toward +z, its
		// length is capped at 1, and it is applied at half a step. At speed 5 and a deltaTime of
		// 0.02, the step is 0.1, so the drift moves the entity at most 0.05 per frame.
		randomMovementComponent += 	new Vector3(Random.Range(-1f, 1f), 
		                                           Random.Range(-1f, 1f), 
		                                           Random.Range(-0.1f, 0.7f)) * step;

		if (randomMovementComponent.magnitude > 1f){
			randomMovementComponent.Normalize();
		}

		this.transform.position += randomMovementComponent * (step / 2f);


	}
	
	// Update is called once per frame
	void Update()
    {

		killAllHandlerIteration();



		AIMoveHandlerIteration();


		// Runs after the move, so contact is tested against this frame's position.
		GameController.instance.AIObjTouchNemereTest(this);
		
	}

	
}
