/*
 * Moves a block back and forth from its start position along one or more axes, pausing at each
 * end. Start records the start position and the first direction, Update moves the block each frame
 * unless the game is paused and turns it at the bounds, and the Wait coroutine reverses the speed
 * and holds the block still for stopTime. All enabled axes share one speed and one direction, so a
 * bound reached on one axis reverses every enabled axis.
 */
using UnityEngine;
using System.Collections;

public class BlockMovement : MonoBehaviour 
{
    public bool moveVertical;
    public bool moveHorizontal;
    public bool moveUpAndDown;
    /// <summary>
    /// Bounds are offsets from the start position on the moving axis: with start x 10, distanceFrom
    /// -2 and distanceTo 3, the block turns at x 13 and at x 8.
    /// </summary>
    public float distanceFrom;
	public float distanceTo;
    public float stopTime;
	public float speed;
    public bool changeStartDirection;
    float startPosX;
    float startPosY;
    float startPosZ;
    bool wait;
    Direction direction;
    GameController gameController;
    void Start () 
    {
		gameController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
        startPosX = this.transform.position.x;
        startPosY = this.transform.position.y;
        startPosZ = this.transform.position.z;
        direction = Direction.f;
        // Starting backward flips the speed sign and the direction together, so the block first
        // heads toward distanceFrom.
        if(changeStartDirection)
        {
            speed = -speed;
            direction = Direction.b;
        }
	}

    void Update()
    {
        if (gameController.gameState != GameController.GameState.Paused)
        {
            if (moveHorizontal)
            {

                if (!wait)
                    this.transform.Translate(Vector3.right * Time.deltaTime * speed);
                if (direction == Direction.f)
                {
                    // The direction changes in the same frame the bound is passed, so this check
                    // does not fire again while the block is paused beyond it.
                    if (this.transform.position.x >= distanceTo + startPosX)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.b;
                    }
                }
                if (direction == Direction.b)
                {
                    if (this.transform.position.x <= distanceFrom + startPosX)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.f;
                    }
                }
            }

            if (moveVertical)
            {
                if (!wait)
                    this.transform.Translate(Vector3.forward * Time.deltaTime * speed);
                if (direction == Direction.f)
                {
                    if (this.transform.position.z >= distanceTo + startPosZ)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.b;
                    }
                }
                if (direction == Direction.b)
                {
                    if (this.transform.position.z <= distanceFrom + startPosZ)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.f;
                    }
                }
            }

            if (moveUpAndDown)
            {
                if (!wait)
                    this.transform.Translate(Vector3.up * Time.deltaTime * speed);
                if (direction == Direction.f)
                {
                    if (this.transform.position.y >= distanceTo + startPosY)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.b;
                    }
                }
                if (direction == Direction.b)
                {
                    if (this.transform.position.y <= distanceFrom + startPosY)
                    {
                        StartCoroutine(Wait(stopTime));
                        direction = Direction.f;
                    }
                }
            }
        }
	}

    IEnumerator Wait(float stopT)
    {
        // Speed is negated at once, but wait stops Translate, so the block holds for stopT seconds
        // and then moves the other way.
        wait = true;
        speed = -speed;
        yield return new WaitForSeconds(stopT);
        wait = false;
    }

    enum Direction
    {
        f = 0,
        b = 1
    }
}
