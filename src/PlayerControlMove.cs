/*
 * Moves the player forward at a set speed while the static gameplay flag is true, counts and saves
 * coins on trigger contact, and swaps animator controllers inside Fire zones. The clickDown and
 * clickUp handlers set the animator's Left flag, and eventCompleteCall stops play and calls
 * GameplayHandlerScript.CompleteDia one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControlMove : MonoBehaviour {

	public float speed = 5f;

	public Text cashText;

	bool clickforward, clickright;

	public AudioClip coin;

	public ParticleSystem particlsComplete;
	public ParticleSystem particls;
	/// <summary>
	/// Shared with GameplayHandlerScript, which only updates progress and score while this is true;
	/// OnEnable sets it true again.
	/// </summary>
	public static bool gameplay = true;
	public static bool complete;
	int cash;
	void OnEnable()
	{
		
		complete = false;
		gameplay = true;
			cash = PlayerPrefs.GetInt ("UserCash",0);
			cashText.text = cash.ToString ();
	
	}

	void OnTriggerEnter(Collider other)
	{
		
		if (other.gameObject.tag == "Coin") {
			if(PlayerPrefs.GetInt("Sound",2)==2)
			{
			other.GetComponent<AudioSource> ().PlayOneShot (coin, 0.5f);
		}
			other.GetComponent<MeshRenderer>().enabled = false;
			cash++;
			cashText.text = cash.ToString ();
			// Saved on every coin, so collected cash persists even if the level fails.
			PlayerPrefs.SetInt ("UserCash",cash);
		}

		if (other.gameObject.tag == "Fire") {

			// Inside a Fire zone the turn controller replaces road; OnTriggerExit restores road.
			GetComponent<Animator> ().runtimeAnimatorController = turn;

		}
	}

	void OnTriggerExit(Collider other){
		
		if (other.gameObject.tag == "Fire") {

			GetComponent<Animator> ().runtimeAnimatorController = road;

		}
	}
	public RuntimeAnimatorController road, turn;
	void FixedUpdate () {
		if(gameplay)
		transform.Translate (Vector3.forward * Time.deltaTime * speed);
	}

	public void clickDown()
	{
		
		if (gameplay) {
			
			particls.Play ();
			if(PlayerPrefs.GetInt("Sound",2)==2)
			{
				transform.GetChild (0).GetComponent<AudioSource> ().Play ();
			}
			GetComponent<Animator> ().enabled = true;
			GetComponent<Animator> ().SetBool ("Left", true);

		}

	}

	public void clickUp()
	{
		if (gameplay) {
			
			particls.Play ();
			if(PlayerPrefs.GetInt("Sound",2)==2)
			{
				transform.GetChild (0).GetComponent<AudioSource> ().Play ();
			}
			GetComponent<Animator> ().enabled = true;
			GetComponent<Animator> ().SetBool ("Left", false);
		}
	}

	public void eventCall()
	{
		
		StartCoroutine ("particl");
	}

	public void eventCompleteCall()
	{
		StartCoroutine ("particl");
		StartCoroutine ("completeF");
		// Stops movement in FixedUpdate and the score updates in GameplayHandlerScript.Update.
		gameplay = false;
		particlsComplete.Play ();
	}

	IEnumerator completeF()
	{
		yield return new WaitForSeconds (1f);
		FindObjectOfType<GameplayHandlerScript> ().CompleteDia ();
	}
	IEnumerator particl()
	{
		
		yield return new WaitForSeconds (0.5f);
		particls.Stop ();
	}
}
