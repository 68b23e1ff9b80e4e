/*
 * One script placed on several HUD objects, each choosing its role by its GameObject name:
 * TextCoins, TextTime, TextScore, imageKeys, or Star_1 to Star_3. While GameController is
 * InProgress the texts mirror coins, score and elapsed time and the key icon follows the key
 * state. In Wait the time and coins hold their final values and the TextScore instance counts the
 * score up. Once it finishes, the star instances, reading that instance's startStars flag, reveal
 * the earned stars one second apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour {


	private int scoreCounter;
	/// <summary>
	/// Set on the TextScore instance when its count-up finishes; the star instances read it.
	/// </summary>
	private bool startStars;
	private Text textCoins;
	private Text textScore;
	private Text textTime;
	public Image imageKeys;

	private GameController gameController;
	private PlayerMovement playerMovement;
	/// <summary>
	/// Countdown in seconds for the star reveal, starting at 3 and decremented only after
	/// startStars is set.
	/// </summary>
	private float starsCounter = 3;

	void Awake()
	{
		gameController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
		playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
		// Only the reference matching this object's name is filled, and the Update branches test
		// the same names before using one.
		if (gameObject.name == "TextCoins") {
			textCoins = GetComponent<Text>();
		}
		if (gameObject.name == "TextTime") {
			textTime = GetComponent<Text>();
		}
		if (gameObject.name == "TextScore") {
			textScore = GetComponent<Text>();
		}
		if (gameObject.name == "imageKeys") {
			imageKeys = GetComponent<Image>();
		}
	}
	
	// Update is called once per frame
	void Update () {


		if (gameController.gameState == GameController.GameState.Wait) {
			if (gameObject.name == "TextTime") {
				// Minutes and seconds, each floored and zero-padded: 125.7 s shows 02:05.
				textTime.text = Mathf.Floor(gameController.time / 60).ToString("00") + ":" + Mathf.Floor(gameController.time % 60).ToString("00");
			}
			if (gameObject.name == "TextCoins") {
				// Seven-digit padding: 42 coins show 0000042.
				textCoins.text = gameController.coins.ToString("0000000");
			}
			if (gameObject.name == "TextScore") {
				textScore.text = "Score:" + gameController.score;
				// CountScoreLevelWon overwrites this text in the same frame with the running
				// count.
				CountScoreLevelWon();
				
			}			
			if ((gameObject.name == "Star_1")||(gameObject.name == "Star_2")||(gameObject.name == "Star_3")){
				CountStarsLevelWon();
			}			
		}
		if (gameController.gameState == GameController.GameState.InProgress) {
			if (gameObject.name == "TextCoins") {
				textCoins.text = gameController.coins.ToString("0000000");
			}
			if (gameObject.name == "TextScore") {
				textScore.text = "Score:" + gameController.score;
			}			
			if (gameObject.name == "TextTime") {
				textTime.text = Mathf.Floor(gameController.time / 60).ToString("00") + ":" + Mathf.Floor(gameController.time % 60).ToString("00");
			}	
			if (gameObject.name == "imageKeys") {
				// The key icon also shows while the player stands at the entrance without the key.
				if (gameController.hasKey) {
					imageKeys.enabled = true;
				}else if (gameController.hasKey == false) {
					if(playerMovement.hasNoKeyOnTriggerLevelWon){
						imageKeys.enabled = true;
					} else {
						imageKeys.enabled = false;
					}
				}
			}
		}
	}
	/// <summary>
	/// Counts up one per frame until it meets the score; once both the score and the counter reach
	/// 100 it jumps to the score, so 350 counts 1 to 100 over 100 frames, then shows 350 and sets
	/// startStars.
	/// </summary>
	void CountScoreLevelWon()
	{				
		textScore.text = "Score: " + scoreCounter;
					if (scoreCounter <= gameController.score) {
						scoreCounter ++;
						if (scoreCounter >= gameController.score){
							scoreCounter = gameController.score;
							startStars = true;
						}
					}
					if ((gameController.score >= 100) && (scoreCounter >= 100)) {
						scoreCounter = gameController.score;
						startStars = true;
					}
	}

	void CountStarsLevelWon()
	{		
		// Each star instance looks up the TextScore object by name every frame to read its flag.
		TextManager textManager = GameObject.Find ("TextScore").GetComponent<TextManager> ();
		if (textManager.startStars) {
			starsCounter -= Time.deltaTime;
			// Star 1 appears as soon as counting ends, star 2 once starsCounter drops to 2 (one
			// second later), star 3 at 1; each needs the rating to earn it, and its AudioSource is
			// enabled only when sounds are on.
			if ((gameController.stars > 0)&&(gameObject.name == "Star_1")) {
				Image star = GetComponent<Image>();
				star.enabled = true;
				if (MenuManager.playSound){
					AudioSource sound = star.GetComponent<AudioSource>();
					sound.enabled = true;
				}
			}
			if ((gameController.stars > 1)&&(gameObject.name == "Star_2")&&(starsCounter <=2)) {
				Image star = GetComponent<Image>();
				star.enabled = true;
				if (MenuManager.playSound){
					AudioSource sound = star.GetComponent<AudioSource>();
					sound.enabled = true;
				}
			}
			if ((gameController.stars > 2)&&(gameObject.name == "Star_3")&&(starsCounter <=1)) {
				Image star = GetComponent<Image>();
				star.enabled = true;
				if (MenuManager.playSound)
				{
					AudioSource sound = star.GetComponent<AudioSource>();
					sound.enabled = true;
					
				}
			}			
		}
	}
}
