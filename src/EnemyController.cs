/*
 * Drives an enemy that chases the player over the navigation mesh, takes hits, dies and respawns
 * at a spawner, with a slider on a separate canvas showing its remaining damage count. Update
 * first reacts to the shared game state held by the GameController on the main camera, then runs
 * the branch for the current enemyState. The collision handlers hurt and push a grounded player on
 * contact. damageCount acts as the enemy's health and is restored from its start value on each
 * respawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour 
{
    GameObject Player;
    NavMeshAgent nav;
    GameController gameController;
    PlayerMovement playerMovement;

    public Animation anim;
    public Transform Spawner;
    public Slider slider;
    public Canvas canvas;
	public int countSpawns;
	public float timeToNextSpawn;
    float startTimeToNextSpawn;

    public enum EnemyState
    {
        Action = 0,
        Run = 1,
        Attack = 2,
        Death = 3,
        Hit = 4
    }
    public EnemyState enemyState;
	public int damageCount;
    int startDamageCount;
    bool playerInSight = true;
    NavMeshPath path;
    bool hasFoundPath;
    float dist;

    void Awake()
    {
        gameController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
        Player = GameObject.FindGameObjectWithTag("Player");
        anim = GetComponent<Animation>();
        nav = GetComponent<NavMeshAgent>();
        path = new NavMeshPath();
    }

    void Start()
    {
        startDamageCount = damageCount;
        startTimeToNextSpawn = timeToNextSpawn;
        // After reparenting, the canvas no longer follows the enemy, so Update moves it above the
        // enemy each frame; the slider starts full.
        canvas.transform.SetParent(GameObject.Find("Enemies").transform);
		slider.maxValue = damageCount;
		slider.value = damageCount;
    }

    void Update()
    {
        if(gameController.gameState == GameController.GameState.Paused || gameController.gameState == GameController.GameState.Failed)
        {
            anim.Stop();
            nav.enabled = false;
        }
        // Destroy takes effect at the end of the frame, so the next line still runs; the canvas
        // was moved out of the enemy's hierarchy and has to be hidden separately.
        if(gameController.gameState == GameController.GameState.LevelWon)
        {
            GameObject.Destroy(this.gameObject);
            canvas.gameObject.SetActive(false);
        }
        if (gameController.gameState == GameController.GameState.InProgress)
        {
            nav.enabled = true;
            // Puts the bar twice the enemy's y scale above it: at y 1 with scale 1.5, the bar sits
            // at y 4.
            canvas.transform.position = new Vector3(transform.position.x, transform.position.y + transform.localScale.y * 2, transform.position.z);
            canvas.transform.LookAt(Camera.main.transform.position);
            if(playerInSight)
            {
                if (enemyState == EnemyState.Action)
                {
                    if (enemyState != EnemyState.Hit)
                    {
                        hasFoundPath = nav.CalculatePath(Player.transform.position, path);
                        if (nav.isOnOffMeshLink)
                        {
                            nav.ResetPath();
                        }
                        if (hasFoundPath == false)
                        {
                            anim.Play("Action");
                        }
                        // Only a complete path is followed; a partial path stops the agent and an
                        // invalid one leaves it as it is, both showing the idle Action clip.
                        if (path.status == NavMeshPathStatus.PathComplete)
                        {
                            nav.SetPath(path);
                        }
                        else if (path.status == NavMeshPathStatus.PathPartial)
                        {
                            nav.ResetPath();
                            anim.Play("Action");
                        }
                        else if(path.status == NavMeshPathStatus.PathInvalid)
                        {
                            anim.Play("Action");
                        }
                    }
                }
            }
			
			if(enemyState == EnemyState.Hit)
			{
                nav.ResetPath();
                anim.Play("Take Damage2");
				// Damage is taken once a quarter of the hit clip has played; stopping the clip and
				// leaving Hit make it apply once. A power jump takes 10 instead of 1 and is used
				// up: from 12, a power-jump hit leaves 2, and a normal hit then leaves 1.
				if(anim["Take Damage2"].normalizedTime >= 0.25)
                {
                    playerMovement = Player.GetComponent<PlayerMovement>();
                    if (playerMovement.powerJump == false)
                    {
                        damageCount--;
                    }
                    else
                    {
                        damageCount -= 10;
                        playerMovement.powerJump = false;
                    }
                    anim.Stop();
					if(damageCount <= 0)
					{
                        // The kill score is added once, on the hit that brings the count to zero
                        // or below.
                        gameController.score += playerMovement.killEnemyScore;
						enemyState = EnemyState.Death;
					}
					else
					{
						enemyState = EnemyState.Action;
					}
				}
                slider.value = damageCount;
			}

            if (enemyState == EnemyState.Action)
            {
                playerMovement = Player.GetComponent<PlayerMovement>();
                if (playerMovement.isGrounded)
                {
                    // Speed rises with level while the player is grounded; levels 5 and 6 share a
                    // speed, and for any other level, or for acceleration on levels 1 and 2, the
                    // values last set stay. An airborne player makes the enemy slow to a walk.
                    if(gameController.level == 1)
                        nav.speed = 1f;
                    else if (gameController.level == 2)
                        nav.speed = 1.2f;
                    else if (gameController.level == 3)
                    {
                        nav.speed = 1.4f;
                        nav.acceleration = 25;
                        anim["Run"].speed = 1.3f;
                    }
                    else if (gameController.level == 4)
                    {
                        nav.speed = 1.6f;
                        nav.acceleration = 25;
                        anim["Run"].speed = 1.5f;
                    }
                    else if (gameController.level == 5 || gameController.level == 6)
                    {
                        nav.speed = 1.8f;
                        nav.acceleration = 30;
                        anim["Run"].speed = 1.8f;
                    }
                    anim.CrossFade("Run", 0.5f);

                }
                else
                {
                    nav.speed = .5f;
                    anim.CrossFade("Walk", 0.5f);
                }
            }
		
			if(enemyState == EnemyState.Death)
			{
				// The respawn timer runs from the moment the enemy enters Death and only while
				// spawns remain, so with timeToNextSpawn 3 it reappears about 3.1 seconds later;
				// once countSpawns is 0 and timeToNextSpawn is positive, the timer stops and the
				// enemy stays hidden at the spawner.
				if(countSpawns > 0)
				{
					timeToNextSpawn -= Time.deltaTime;
				}
                anim.Play("Death");
				if(anim["Death"].normalizedTime >= 0.5)
                {
					gameObject.GetComponentInChildren<Renderer>().enabled = false;
                    nav.enabled = false;
                    transform.position = Spawner.position;
					if(timeToNextSpawn <= -0.1f)
					{
						gameObject.GetComponentInChildren<Renderer>().enabled = true;
                        nav.enabled = true;
						damageCount = startDamageCount;
						timeToNextSpawn = startTimeToNextSpawn;
						countSpawns--;
						slider.maxValue = damageCount;
						slider.value = damageCount;
						enemyState = EnemyState.Action;
					}
                }
            }
        }
    }

	void OnCollisionEnter(Collision col)
	{
        if (col.gameObject == Player)
        {
            if (enemyState != EnemyState.Death)
            {
                playerMovement = Player.GetComponent<PlayerMovement>();
                if (playerMovement.isGrounded)
                {
                    gameController.PlaySound(gameController.kid_stumble, transform.position);
                }
            }
        }
	}

    /// <summary>
    /// Runs each physics step while touching: the player is pushed away from the enemy and loses
    /// health at 500 per second scaled by the step, so 10 per step at 0.02 seconds, clamped at
    /// zero.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if (col.gameObject == Player)
        {
            if (enemyState != EnemyState.Death)
            {
                playerMovement = Player.GetComponent<PlayerMovement>();
                if (playerMovement.isGrounded)
                {
                    anim.Play("Attack1");
                    playerMovement.anim.Play("Land " + playerMovement.Animal);
                    playerMovement.rb.AddForce((playerMovement.rb.position - transform.position).normalized * 50);
                    playerMovement.playerHealth -= 500 * Time.deltaTime;
                    if (playerMovement.playerHealth <= 0.0f)
                    {
                        playerMovement.playerHealth = 0.0f;
                    }
                }
            }
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.gameObject == Player)
        {
            // Leaving contact returns the enemy to chasing, unless a hit or a death is under way,
            // which would otherwise be cut short.
            if (enemyState != EnemyState.Hit)
            {
                if (enemyState != EnemyState.Death)
                {
                    enemyState = EnemyState.Action;
                }
            }
        }
    }

}
