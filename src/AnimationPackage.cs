/*
 * Sets the named clip's normalized speed on the target's Animation component, then plays it; a
 * null target makes Play return without acting.
 */
using UnityEngine;

[System.Serializable]
public class AnimationPackage {
	public GameObject	animationTarget;
	public string		animationName = string.Empty;
	public float		normalizedAnimationSpeed = 1.0f;

	public void Play()
	{
		if(animationTarget == null) return;
		animationTarget.GetComponent<Animation>()[animationName].normalizedSpeed = normalizedAnimationSpeed;
		animationTarget.GetComponent<Animation>().Play(animationName);
	}
}
