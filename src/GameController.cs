/*
 * Runs one level's session. Awake collects the tagged panels and applies the menu's music setting.
 * Start counts coins, enemies with their future spawns, and the power-ups left active, which fixes
 * the level's maximum score. Update advances the clock and power-up timers while the state is
 * InProgress. PlayerMovement writes score, coins, key and power-up timers into the public fields
 * and moves gameState through LevelWon or Failed to Wait, where Update turns score and elapsed
 * time into a star rating. The button handlers swap the visible panel, and the handlers that leave
 * the level add the session's coins to the stored total before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;



public class GameController : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioClip button;	
	public AudioClip jump;
	public AudioClip pickUp_coin;
	public AudioClip pickUp_key;
	public AudioClip pickUp_powerUp;
	public AudioClip roll;
	public AudioClip yeahoo;
	public AudioClip hitEnemy;
	public AudioClip kid_stumble;	
	public AudioClip level_Failed;
	public AudioClip level_won;
	public AudioClip bonus_star;
	public AudioClip pop_ahh;
	
	public enum GameState
	{	
		StartScene,	
		InProgress,	
		Failed,	
		LevelWon,	
		Paused,
		/// <summary>
		/// Entered once the won or failed panel is shown, or on falling out of the world; Update
		/// rates stars only in this state and TextManager animates the results from it.
		/// </summary>
		Wait
	}

	public GameState gameState;
	/// <summary>
	/// Filled in Awake; each panel handler shows the entry with a matching name and hides the rest,
	/// so a name with no match hides them all.
	/// </summary>
	private GameObject[] Panels;
	public int level;
	public int coins;
	public int score;
	/// <summary>
	/// Seconds of play, advanced only in InProgress, so paused time and the end animations are not
	/// counted.
	/// </summary>
	public float time;
	public int stars;
	public bool hasKey;

	/// <summary>
	/// Seconds of run and flight power left and power jumps left; PlayerMovement sets them on
	/// pickup and reads them each physics step, and Update counts the two timers down.
	/// </summary>
	public float timePowerRun;
	public float timePowerFly;
	public int powerJumpCount;

	public Slider appleSlider;
	public Slider duckSlider;

	public Text juiceText;
	public GameObject appleI;
	public GameObject juiceI;
	public GameObject duckI;

	GameObject[] PowerUp;
	/// <summary>
	/// Score reachable in this scene, fixed in Start; the star thresholds in Update are fractions
	/// of it.
	/// </summary>
	private int maxScoreCount;
	private int SceneCoinsCount;
	private int SceneEnemyCount;
	private int ScenePowerUpCount;
	/// <summary>
	/// Sum of countSpawns times timeToNextSpawn over the enemies, added to LevelTime as allowance
	/// for waiting on spawns.
	/// </summary>
	private float WaitingForEnemyTime;
	public float LevelTime;


	void Awake()
	{
		
		// FindGameObjectsWithTag returns active objects only, so the panels are gathered here
		// before Start hides them; a panel already inactive at load is not found.
		Panels = GameObject.FindGameObjectsWithTag ("PanelGame");
		
		audioSource = GetComponent<AudioSource> ();
		// With music off the source is only muted; OnButtonMusicOnOff unmutes and plays it.
		if (MenuManager.playMusic) {
			audioSource.mute = false;
			audioSource.Play ();
		} else {
			audioSource.mute = true;
		}
	}
	void Start () {
	
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelInProgress"){
				panel.SetActive (true);
			}
		}


		gameState = GameState.InProgress;

		PlayerMovement player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement>();
		
		SceneCoinsCount = GameObject.FindGameObjectsWithTag ("Coins").Length;
		SceneEnemyCount = GameObject.FindGameObjectsWithTag ("Enemy").Length;

		// Each enemy adds its countSpawns to the count and countSpawns * timeToNextSpawn to the
		// wait: two enemies with countSpawns 3 and timeToNextSpawn 5 give 2 + 6 = 8 enemies and 30
		// s.
		GameObject[] enemys = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach(GameObject enemy in enemys){
			EnemyController ec = enemy.GetComponent<EnemyController>();
			SceneEnemyCount = SceneEnemyCount + ec.countSpawns;
			WaitingForEnemyTime = WaitingForEnemyTime + ec.countSpawns*ec.timeToNextSpawn;
		}

		PowerUp = GameObject.FindGameObjectsWithTag ("PowerUp");
		ScenePowerUpCount = PowerUp.Length;
		foreach(GameObject power in PowerUp){
			// PlayerPrefs.GetInt returns 0 for a missing key, so an item stays hidden unless its
			// flag holds a nonzero value; hidden items are taken out of the power-up count and so
			// out of the maximum score.
			if ((PlayerPrefs.GetInt ("apple") == 0)&&(power.name == "item_Apple")){
				power.SetActive(false);
				ScenePowerUpCount--;
			}
			if ((PlayerPrefs.GetInt ("juice") == 0)&&(power.name == "item_Juice")){
				power.SetActive(false);
				ScenePowerUpCount--;
			}
			if ((PlayerPrefs.GetInt ("duck") == 0)&&(power.name == "item_Duck")){
				power.SetActive(false);
				ScenePowerUpCount--;
			}
		}
		// Every coin, placed and spawned enemy and active power-up, plus the key and level-up
		// bonus: 20 coins at 10, 8 enemies at 50, 2 power-ups at 100, key 100 and level-up 500
		// give 1400.
		maxScoreCount = SceneCoinsCount*player.coinScore + SceneEnemyCount*player.killEnemyScore + ScenePowerUpCount*player.powerUpScore + player.KeyScore + player.levelUpScore;
		// Scene build index; Save keys stars by it and PlayerMovement checks it for level-specific
		// friction.
		level = Application.loadedLevel;
		coins = 0;
		score = 0;
		time = 0;


		hasKey = false;

		timePowerRun = 0;
		timePowerFly = 0;
		powerJumpCount = 0;

		// Gravity is global and PlayerMovement sets it to zero during flight, so a level starts by
		// restoring it.
		Physics.gravity = new Vector3 (0, -9.81f, 0);
	}
	
	void Update () {

		if (gameState == GameState.InProgress) {
			time += Time.deltaTime;

			// The timers are decremented only here, so pausing freezes them; the sliders show
			// seconds left and each icon hides once its timer reaches zero.
			if (timePowerRun > 0) {
				appleI.SetActive (true);
				timePowerRun -= Time.deltaTime;
				appleSlider.value = timePowerRun;
			} else {
				appleI.SetActive (false);
			}
			if (timePowerFly > 0) {
				duckI.SetActive (true);
				timePowerFly -= Time.deltaTime;
				duckSlider.value = timePowerFly;
			} else {
				duckI.SetActive (false);
			}
			if (powerJumpCount > 0){
				juiceI.SetActive (true);
				juiceText.text = powerJumpCount.ToString();
			} else {
				juiceI.SetActive (false);
			}
		}

		if (gameState == GameState.Wait) {
			// Thresholds: 3 stars need the full max score within LevelTime plus spawn time; 2
			// stars need two thirds of the score within a third of LevelTime more; 1 star needs half
			// the score within half of LevelTime more. Integer division rounds the score cut-offs.
			if ((score >= maxScoreCount)&&(time <= LevelTime + WaitingForEnemyTime)) {
				// With maxScoreCount 300, LevelTime 60 and WaitingForEnemyTime 10, 3 stars need
				// 300 by 70 s, 2 stars 200 by 90 s, 1 star 150 by 100 s; time stays fixed in Wait,
				// so the same rating is recomputed each frame.
				stars = 3;
			} else if ((score >= (maxScoreCount- (maxScoreCount / 3)))&&(time <= (LevelTime + WaitingForEnemyTime) + (LevelTime / 3))) {
				stars = 2;
			} else if ((score >= (maxScoreCount - (maxScoreCount / 2)))&&(time <= (LevelTime + WaitingForEnemyTime) + (LevelTime / 2))) {
				stars = 1;
			} else {
				stars = 0;
			}
		}
		// Checked in every state, so Cancel quits even while paused or on the end panels.
		if (Input.GetButtonUp("Cancel")){
			Application.Quit();
		}

	}
	
	/// <summary>
	/// Called by PlayerMovement once the success animation has finished.
	/// </summary>
	public void PanelLevelWon()
	{
		audioSource.mute = true;
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLevelWon"){
				panel.SetActive (true);
			}
		
		}

	}
	public void PanelLevelFailed()
	{
		audioSource.mute = true;
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLevelFailed"){
				panel.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Returns from the sound options to the pause panel; gameState stays Paused.
	/// </summary>
	public void OnButtonSoundsBack()
	{		
		PlaySound(button, transform.position);
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLevelPaused"){
				panel.SetActive (true);
			}			
		}
	}
	public void OnPauseButton()
	{
		gameState = GameState.Paused;
		PlaySound(button, transform.position);
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLevelPaused"){
				panel.SetActive (true);
			}			
		}
	}	
	public void OnButtonOptions()
	{
		gameState = GameState.Paused;
		PlaySound(button, transform.position);
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelSounds"){
				panel.SetActive (true);
			}			
		}
	}
	/// <summary>
	/// Leaving mid-level keeps the collected coins in the stored total but records no stars or
	/// completion.
	/// </summary>
	public void OnButtonExit()
	{
		int allCoins = PlayerPrefs.GetInt ("allcoins", 0) + coins;
		PlayerPrefs.SetInt ("allcoins", allCoins);
		PlaySound(button, transform.position);
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLoading"){
				panel.SetActive (true);
			}
		}
		
		Application.LoadLevel (0);
	}		
	/// <summary>
	/// Save runs before the load so stars, coins and completion are stored.
	/// </summary>
	public void OnButtonHome_LevelWon()
	{

		PlaySound(button, transform.position);
		Save ();
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLoading"){
				panel.SetActive (true);
			}
		}	
		
		Application.LoadLevel (0);
		
	}	

	public void OnRestartGameButton_LevelWon()
	{
		PlaySound(button, transform.position);
		Save ();
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLoading"){
				panel.SetActive (true);
			}
		}
		
		Application.LoadLevel (Application.loadedLevel);
	}		
	
	public void OnPlayButton_LevelWon()
	{

		PlaySound (button, transform.position);
		Save ();
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);
			if (panel.name == "PanelLoading") {
				panel.SetActive (true);
			}
		}	
		
		// Loads the next scene by build index.
		Application.LoadLevel (Application.loadedLevel + 1);
		
	}		
	
	/// <summary>
	/// Restarting adds the coins to the total without Save, so no stars are recorded.
	/// </summary>
	public void OnRestartGameButton(){
		int allCoins = PlayerPrefs.GetInt ("allcoins", 0) + coins;
		PlayerPrefs.SetInt ("allcoins", allCoins);
		PlaySound(button, transform.position);
		Application.LoadLevel (Application.loadedLevel);		
		
	}

	/// <summary>
	/// Undoes what PlayerMovement.FixedUpdate does while Paused: the rigidbody turns dynamic again
	/// and the player and enemy animations resume before the state returns to InProgress.
	/// </summary>
	public void OnResumeGameButton(){

		PlaySound(button, transform.position);
		PlayerMovement player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement>();
		player.rb.isKinematic = false;

		player.anim.Play ();
		// Every Enemy-tagged object resumes its animation.
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag ("Enemy")) {
			EnemyController ec = enemy.GetComponent<EnemyController> ();
			ec.anim.Play ();
		}
		
		foreach (GameObject panel in Panels) {
			panel.SetActive (false);		
			if (panel.name == "PanelInProgress"){
				panel.SetActive (true);
			}
		}
		
		gameState = GameState.InProgress;
	}

	/// <summary>
	/// Mirrors the mute into MenuManager.playMusic, which Awake reads when the next level loads.
	/// </summary>
	public void OnButtonMusicOnOff(){
		PlaySound (button, transform.position);
		if (audioSource.mute == false) {
			audioSource.mute = true;
			MenuManager.playMusic = false;
		} else {
			audioSource.mute = false;
			MenuManager.playMusic = true;
			audioSource.Play ();
		}
	}

	public void OnButtonSoundsOff(){
		MenuManager.playSound = false;
	}
	public void OnButtonSoundsOn(){
		// Plays the click directly because PlaySound would still see playSound as false at this
		// point.
		AudioSource.PlayClipAtPoint (button, transform.position);
		MenuManager.playSound = true;
	}
	private void Save ()
	{
		
		// Stars are stored per level under "stars" plus the level index, and Save only raises
		// them: 2 stored and 1 earned leaves 2.
		int starsFromPrefs = PlayerPrefs.GetInt("stars" + level,0);
		
		if(stars > starsFromPrefs){
			PlayerPrefs.SetInt ("stars" + level, stars);
		}
		int allCoins = PlayerPrefs.GetInt ("allcoins", 0) + coins;
		PlayerPrefs.SetInt ("allcoins", allCoins);
		
		// The level index as a key is set to 1; all callers of Save are the level-won buttons.
		PlayerPrefs.SetInt (level.ToString(), 1);		
	}

	public void PlaySound(AudioClip clip, Vector3 position)
	{
		// PlayClipAtPoint plays the clip on a temporary source at the position; with sounds off
		// nothing plays.
		if (MenuManager.playSound) {
			AudioSource.PlayClipAtPoint (clip, position);
		}
	}
}
