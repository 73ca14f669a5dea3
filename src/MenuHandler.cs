/*
 * Moves the game between start, in-game, score and end screens by turning UI panels on and off. It
 * also pauses and resumes play around the description panel, using GameController's flag and
 * Time.timeScale. Start registers this object as the shared instance and shows the start screen
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour {

	public GameObject StarterPanel;
	public GameObject InGameGUI;
	public GameObject ScoreGui;
	public Text ScoreDescriptionTx;
	public Text ScorePtsTx;
	public GameObject EndGui;
	public static MenuHandler instance;
	public Text debugText;
	public GameObject GameDescriptionPanel;

	// Use this for initialization
	void Start () {
		instance = this;
		StarterGUI ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void showGameDescriptionMenu(){
		GameDescriptionPanel.SetActive (true);
        // Pausing sets both the controller flag and timeScale to zero; hideGameDescriptionMenu
        // restores both.
        GameController.instance.paused = true;
        Time.timeScale = 0;

	}

	public void hideGameDescriptionMenu(){
		GameDescriptionPanel.SetActive (false);
        GameController.instance.paused = false;
        Time.timeScale = 1;
	}


	public void StarterGUI(){
		StarterPanel.SetActive (true);
		InGameGUI.SetActive (false);
		ScoreGui.SetActive (false);
		EndGui.SetActive (false);
		GameDescriptionPanel.SetActive (false);
	}

	public void GoInGameGui(){
		StarterPanel.SetActive (false);
		InGameGUI.SetActive (true);
	}

	public void GoScoreResult(int score = 0){
		StarterPanel.SetActive (false);
		InGameGUI.SetActive (false);
		EndGui.SetActive (false);

		string descr = string.Empty;

		// Bands are below 300, 300–499, 500–699, 700–999, and 1000 up; for example, 650 selects
		// the third message.
		if (score < 300) {
			descr = "Ez elég gyenge :(";
		} else if(score >= 300 && score < 500){
			descr = "Ezt komolyan gondoltad?";
		}else if(score >= 500 && score < 700){
			descr = "Próbálkozz még!";
		}else if(score >= 700 && score < 1000){
			descr = "Kezdünk irigykedni :)";
		}else{
			descr = "Őrült jó voltál!";
		}

		ScorePtsTx.text = score.ToString();
		ScoreDescriptionTx.text = descr;

		// Invoke uses scaled time, so with timeScale at zero the score panel waits until play
		// resumes.
		Invoke ("delayedShowResult", 1.5f);
	}

	private void delayedShowResult(){
		ScoreGui.SetActive (true);

	}

	public void GoEndGui(){
		StarterPanel.SetActive (false);
		InGameGUI.SetActive (false);
		ScoreGui.SetActive (false);
		EndGui.SetActive (true);
	}


	public void GoWebPage(){
		// Opens a fixed campaign address.
		Application.OpenURL ("http://www.bookshop.example/book/promo-title?campaign=promo150518");
	}


}
