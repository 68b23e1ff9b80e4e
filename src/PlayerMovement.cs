/*
 * Drives the player's rigidbody every physics step according to GameController.gameState. In
 * progress it applies run and flight power from the controller's timers and raycasts down for
 * grounding. It turns toward the yaw chosen by the direction buttons, moves forward while a move
 * button is active, and carries out the jump or roll request left by the buttons or the J key. On
 * LevelWon or Failed it freezes the body, plays the matching clip and, partway through, shows the
 * controller's panel and sets Wait. Collisions and triggers feed score, coins, the key and
 * power-ups back into GameController, and lava or the winning entrance ends the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour {
	/// <summary>
	/// Pending action set by input and consumed in FixedUpdate: a jump is cleared in the step it is
	/// read, a roll once its clip passes 60%.
	/// </summary>
	enum DirectInput{

		Null,
		Jump,
		Roll
	};
	public GameObject p;
	public GameObject magicPoof;
	public Slider Healthslider;

	public Rigidbody rb;
	public Animation anim;
	private GameController gameController;
	private SphereCollider col;
	private Vector3 eulerAngleVelocity;
	
	public int coinScore;
	public int powerUpScore;
	public int KeyScore;
	public int levelUpScore;
	public int killEnemyScore;
	
	private DirectInput directInput;
	private Vector3 currentPos;
	
	private bool activeInput;
	public bool powerJump;
	/// <summary>
	/// True while the player stands in the winning entrance without the key; TextManager uses it to
	/// show the key icon.
	/// </summary>
	public bool hasNoKeyOnTriggerLevelWon;
	private bool move;

	private bool WalkEnabled;
	private bool RunEnabled;

	/// <summary>
	/// Yaw in degrees the body turns toward, set by the direction buttons: 90 right, -90 left, 0
	/// up, 180 down.
	/// </summary>
	float targetYaw;
	float distanceToGround;
	public RaycastHit hit;
	Vector3 rayOrigin;
	public bool isGrounded;
	/// <summary>
	/// Suffix for every animation clip name, as in "Walk Cat"; Start sets it from the object name
	/// when that is Cat, Dog or Turtle.
	/// </summary>
	public string Animal;
	private bool isRolling;

	/// <summary>
	/// One material reused for the collider: zero friction in the air, 0.75 on the ground in level
	/// 5.
	/// </summary>
	PhysicMaterial matF;

	public float playerHealth = 100;

	public float speed = 1;
	public float rSpeed = 5f;
	public float jump = 7;
	float gravity;
	/// <summary>
	/// Height cap for flight: the y of the ground object under the player when the duck was picked
	/// up, plus 5.
	/// </summary>
	float flyDistance;
	void Awake()
	{
		// The GameController sits on the MainCamera-tagged object.
		gameController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
		rb = GetComponent<Rigidbody> ();
		anim = GetComponent<Animation> ();
		col = GetComponent<SphereCollider> ();
	}
	void Start () {

		if (gameObject.name == "Cat") {
			Animal = "Cat";
		}
		if (gameObject.name == "Dog") {
			Animal = "Dog";
		}
		if (gameObject.name == "Turtle") {
			Animal = "Turtle";
		}
		
		directInput = DirectInput.Null;
		targetYaw = 90f;
		matF = new PhysicMaterial ();
	}
	void FixedUpdate () {

		// Paused freezes the body and stops animation; OnResumeGameButton restores both.
		if (gameController.gameState == GameController.GameState.Paused) {
			rb.isKinematic = true;
			anim.Stop();
		}
		// The success clip runs to its end (normalizedTime 1) before the won panel appears;
		// setting Wait keeps this block from running again.
		if (gameController.gameState == GameController.GameState.LevelWon){
			rb.isKinematic = true;
			anim.Play ("Success "+Animal);
			if (anim ["Success "+Animal].normalizedTime >= 1) {
				gameController.PlaySound (gameController.level_won, Camera.main.transform.position);
				gameController.PanelLevelWon ();
				anim.Stop ();
				gameController.gameState = GameController.GameState.Wait;
			}
		}
		
		// The failed panel appears at 60% of the failure clip rather than its end.
		if (gameController.gameState == GameController.GameState.Failed){
			rb.isKinematic = true;
			anim.Play ("Failure "+Animal);
			if (anim["Failure "+Animal].normalizedTime >= 0.6) {
				gameController.PlaySound (gameController.level_Failed, Camera.main.transform.position);
				gameController.PanelLevelFailed ();
				anim.Stop ();
				gameController.gameState = GameController.GameState.Wait;
				rb.isKinematic = true;		
			}
		}


		if (gameController.gameState == GameController.GameState.InProgress) {
		
			Healthslider.value = playerHealth;
			// Health at or below zero switches to Failed, which the block above handles from the
			// next step.
			if (playerHealth <= 0) {
				gameController.gameState = GameController.GameState.Failed;
			} 
			
			// Run power raises speed from 1.1 to 2 units per second; the walk or run clip choice
			// below compares against 1.1.
			if (gameController.timePowerRun > 0) {
				speed = 2;
			} else {
				speed = 1.1f;
			}      
			
			// Flight zeroes gravity and pushes the body up with force 10 each step until it passes
			// flyDistance, where it is held; gravity is global, so other rigidbodies float too.
			if (gameController.timePowerFly > 0) {
				anim.CrossFade ("Jump Up " + Animal, 0.2f);
				Physics.gravity = new Vector3 (0, 0, 0);
				if (rb.position.y > flyDistance) {
					rb.position = new Vector3 (rb.position.x, flyDistance, rb.position.z);			
					anim.CrossFade ("Fall " + Animal, 0.2f);
				} else {
					rb.AddForce (Vector3.up * 10);
				}
			} else {
				Physics.gravity = new Vector3 (0, -9.81f, 0);
			}
			
			CheckIsGrounded ();
			
			Quaternion targetRotation = Quaternion.Euler (0, targetYaw, 0);
			// Time.deltaTime in FixedUpdate is the fixed step: at 0.02 s and rSpeed 5 the body
			// covers 10% of the remaining angle per step.
			rb.rotation = Quaternion.Slerp (rb.rotation, targetRotation, Time.deltaTime * rSpeed);
			
			if (move == true) {
				if (isGrounded) {		
					if (speed <= 1.1f) {
						anim.CrossFade ("Walk " + Animal, 0.2f);
					}
					if (speed > 1.1f) {
						anim.CrossFade ("Run " + Animal, 0.2f);
					}
				}
				// Movement follows the body's current forward axis, so direction lags behind
				// targetYaw while the rotation above catches up.
				rb.MovePosition (rb.position + rb.transform.forward * Time.deltaTime * speed);
			} else {
				rb.MovePosition (rb.position);
				if (isGrounded) {
					anim.CrossFade ("Idle " + Animal, 0.2f);
				}
			}
			
			// At 60% of the roll clip, an airborne player more than 1 unit above ground with power
			// jumps left is driven straight down at jump speed and uses one; the request is
			// cleared either way.
			if (directInput == DirectInput.Roll) {
				anim.CrossFade ("Rolling " + Animal, 0.2f);
				if (anim ["Rolling " + Animal].normalizedTime >= 0.6f) {
					if (!isGrounded && distanceToGround > 1f && gameController.powerJumpCount > 0) {
						gameController.PlaySound (gameController.roll, transform.position);
						rb.velocity = new Vector3 (0, -jump, 0);
						gameController.powerJumpCount--;
						powerJump = true;	
					}
					directInput = DirectInput.Null;
				}
			}
			if (directInput == DirectInput.Jump) {
				powerJump = false;
				if (isGrounded) {
					// Setting velocity also zeroes horizontal velocity; a jump requested in the
					// air does nothing here.
					rb.velocity = new Vector3 (0, jump, 0);
				}
				directInput = DirectInput.Null;
			}
			
			// In the air the collider gets zero friction combined by Minimum, so no contact adds
			// friction.
			if (!isGrounded) {
				AboveGround ();
				matF.dynamicFriction = 0f;
				matF.staticFriction = 0f;
				matF.frictionCombine = PhysicMaterialCombine.Minimum;
				col.material = matF;
			}
			
			if (isGrounded) {
				// On the ground level 5 uses friction 0.75; other levels remove the material so
				// the default applies.
				if (gameController.level == 5) {
					matF.dynamicFriction = 0.75f;
					matF.staticFriction = 0.75f;
					matF.frictionCombine = PhysicMaterialCombine.Minimum;
					col.material = matF;
				} else {
					col.material = null;
				}			
			}

			// The J key does the same as OnButtonJump: jump on the ground, roll in the air.
			if (Input.GetKeyDown ("j")) {
				if (isGrounded) {
					gameController.PlaySound (gameController.jump, transform.position);
					directInput = DirectInput.Jump;
				} else {
					directInput = DirectInput.Roll;
				}
			}			
		}
	
	}
	void AboveGround(){
	
		// Skipped while rolling or flying: rising plays Jump Up, falling 0.45 or more above ground
		// plays Fall, slow descent between 0.1 and 0.45 plays Land without a crossfade, anything
		// else Fall.
		if ((directInput != DirectInput.Roll)&&(gameController.timePowerFly <= 0)){
			if (rb.velocity.y > 0) {
				anim.CrossFade ("Jump Up " + Animal, 0.2f);
			}else if ((rb.velocity.y < 0)&&(distanceToGround >= 0.45f)) {
				anim.CrossFade ("Fall " + Animal, 0.2f);
			} else if ((rb.velocity.y < 0.1f)&&(distanceToGround < 0.45f)&&(distanceToGround > 0.1f)) {
				anim.Play ("Land " + Animal);
			} else {
				anim.CrossFade ("Fall " + Animal, 0.2f);
			}	
		}
	}
	void CheckIsGrounded()
	{
		// Falling below y = -30 goes straight to Wait with the failed panel, skipping the Failed
		// state and its animation.
		if (transform.position.y < -30) {
			gameController.PlaySound (gameController.level_Failed, Camera.main.transform.position);
			gameController.gameState = GameController.GameState.Wait;
			playerHealth = 0;
			gameController.PanelLevelFailed ();
			anim.Stop ();
			rb.isKinematic = true;
		}
		// The ray starts 0.01 above the pivot and points straight down with no length limit.
		rayOrigin = new Vector3 (transform.position.x, transform.position.y + 0.01f, transform.position.z);
		RaycastHit groundHit;
		if (Physics.Raycast (rayOrigin, -Vector3.up, out groundHit)) {
			hit = groundHit;
			// Only Block and Lava_Block hits decide grounding, at 0.1 or closer; an Enemy hit adds
			// half the enemy's Y scale to the distance but leaves isGrounded as it was, and other
			// tags change neither.
			if ((hit.collider.gameObject.tag == "Block")||(hit.collider.gameObject.tag == "Lava_Block")){
				distanceToGround = hit.distance;

				if (distanceToGround <= 0.1f) {
					isGrounded = true;
				}
				else {
					isGrounded = false;
				}
			}else if (hit.collider.gameObject.tag == "Enemy"){

				distanceToGround = hit.distance+(hit.collider.transform.localScale.y/2);

			}
		} else {
			// Nothing below: the player is airborne, and if falling and not rolling plays Fall.
			isGrounded = false;
			if ((rb.velocity.y<0)&&(directInput != DirectInput.Roll)){
				anim.Play ("Fall "+Animal);			
			}
		}
	}
	
	void OnCollisionStay(Collision c)
	{
		// Touching an enemy while airborne in the Fall or Land clip bounces the player up at jump
		// speed; the enemy is set to Hit only while its damageCount is above zero.
		if ((c.collider.gameObject.tag == "Enemy")&&(isGrounded == false)) {
			if (anim.IsPlaying("Fall "+Animal)||anim.IsPlaying("Land "+Animal)){
				EnemyController enemyController = c.gameObject.GetComponent<EnemyController >();
				rb.velocity = new Vector3 (0, jump, 0);

				if (enemyController.damageCount > 0){
					enemyController.enemyState = EnemyController.EnemyState.Hit;
				}
			}
		}
		// Parenting to the ElevatorBlock carries the player with it; OnCollisionExit releases it.
		if (c.transform.name == "ElevatorBlock"){
			transform.parent = c.transform;
		}
	}
	void OnCollisionEnter(Collision c){
		if ((c.collider.gameObject.tag == "Enemy")&&(isGrounded == false)) {
			if (anim.IsPlaying("Fall "+Animal)||anim.IsPlaying("Land "+Animal)){
				gameController.PlaySound (gameController.hitEnemy, transform.position);
			}
		}
		// Touching lava fails the level at once.
		if (c.collider.gameObject.tag == "Lava_Block") {
			gameController.gameState = GameController.GameState.Failed;
		}
	}
	void OnCollisionExit(Collision c)
	{
		if (c.transform.name == "ElevatorBlock"){
			transform.parent = null;
		}
	}
	void OnTriggerEnter (Collider col)
	{
		if (col.gameObject.name == "item_Key") {
			gameController.PlaySound (gameController.pickUp_key, transform.position);
			Destroy (col.gameObject);
			gameController.score += KeyScore;
			gameController.hasKey = true;
		}
		
		if (col.gameObject.name == "item_Star") {
			gameController.PlaySound (gameController.pickUp_powerUp, transform.position);
			Destroy (col.gameObject);
			// A star adds a fixed 100 rather than powerUpScore.
			gameController.score += 100;
		}
		
		if (col.gameObject.name == "item_Apple") {
			// Writing 0 here, as for juice and duck below, is what makes GameController.Start hide
			// this item when a scene loads while the flag stays 0.
			PlayerPrefs.SetInt ("apple", 0);
			gameController.PlaySound (gameController.pickUp_powerUp, transform.position);
			Destroy (col.gameObject);
			// Run power for 30 s; speed changes at once instead of waiting for the next step.
			gameController.timePowerRun = 30;
			gameController.score += powerUpScore;
			speed = 2;
		}

		if (col.gameObject.name == "item_Juice") {
			PlayerPrefs.SetInt ("juice", 0);
			gameController.PlaySound (gameController.pickUp_powerUp, transform.position);
			Destroy (col.gameObject);
			gameController.score += powerUpScore;
			// Sets the count to 10, replacing any remaining power jumps rather than adding to
			// them.
			gameController.powerJumpCount = 10;
		}
		if (col.gameObject.name == "item_Duck") {
			PlayerPrefs.SetInt ("duck", 0);
			gameController.PlaySound (gameController.pickUp_powerUp, transform.position);
			Destroy (col.gameObject);
			gameController.score += powerUpScore;
			// Uses the last raycast that hit, so over a gap it is the ground the player left; if
			// no raycast has hit yet, hit.collider is null and this throws.
			flyDistance = hit.collider.gameObject.transform.position.y + 5;
			gameController.timePowerFly = 15;
		}
		
		if (col.gameObject.tag == "Coins") {
			gameController.PlaySound (gameController.pickUp_coin, transform.position);
			gameController.coins += 1;
			gameController.score += coinScore;		
			Destroy (col.gameObject);
		}

		// The entrance wins only with the key, adding levelUpScore; without it the player hears a
		// sound and gets the flag that keeps the key icon shown until leaving.
		if (col.gameObject.name == "Watchtower_Entrance_winGame") {
			if (gameController.hasKey) {
				gameController.score += levelUpScore;
				gameController.gameState = GameController.GameState.LevelWon;
				gameController.PlaySound (gameController.yeahoo, transform.position);
			} else {
				gameController.PlaySound (gameController.pop_ahh, transform.position);
				hasNoKeyOnTriggerLevelWon = true;
			}
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.name == "Watchtower_Entrance_winGame") {
			hasNoKeyOnTriggerLevelWon = false;
		}
	}
	
	
	/// <summary>
	/// The jump sound plays only for a grounded jump; in the air the same button requests a roll.
	/// </summary>
	public void OnButtonJump(){
		if (isGrounded) {
			gameController.PlaySound (gameController.jump, transform.position);
			directInput = DirectInput.Jump;
		} else {
			directInput = DirectInput.Roll;
		}
	}
	public void OnButtonRoll(){
		directInput = DirectInput.Roll;
	}
	/// <summary>
	/// Stopping keeps the current facing; only forward movement ends.
	/// </summary>
	public void OnButtonStop(){
		move = false;
	}
	public void OnButtonLeft(){
		targetYaw = -90f;
		move = true;
	}
	public void OnButtonRight(){
		targetYaw = 90f;
		move = true;
	}
	public void OnButtonUp(){
		targetYaw = 0;
		move = true;
	}
	public void OnButtonDown(){
		targetYaw = 180;
		move = true;
	}
}
