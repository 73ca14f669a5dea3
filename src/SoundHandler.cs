/*
 * Holds the named sound clips and publishes itself as instance once its Start has run.
 */
using UnityEngine;

public class SoundHandler : MonoBehaviour {

	public static SoundHandler instance;

	public AudioClip deathEnemy;
	public AudioClip deathNemere;
	public AudioClip getLife;
	public AudioClip losingLife;
	public AudioClip nemereLaugh;
	public AudioClip nemereLaugh2;

	// Use this for initialization
	void Start () {
		instance = this;
	}
}
