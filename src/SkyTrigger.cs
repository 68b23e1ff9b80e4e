using UnityEngine;

public class SkyTrigger : MonoBehaviour
{	

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{	
		
	}

	/// <summary>
	/// Destroys any collider's object that leaves this trigger, used as a level boundary.
	/// </summary>
	void OnTriggerExit(Collider col){
		Destroy (col.gameObject);
	}
}
