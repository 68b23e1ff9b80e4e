/*
 * Polls every half second, counting child particle systems too, and acts once nothing is alive.
 * The check starts in OnEnable, so a deactivated effect starts polling again when it is
 * re-enabled.
 */
using System.Collections;
using UnityEngine;

// Destroys or deactivates the particle system's GameObject once it is no longer alive.


[RequireComponent (typeof (ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate)
                    this.gameObject.SetActive(false);
                else
                    GameObject.Destroy(this.gameObject);
                break;
            }
        }
    }

}
