using UnityEngine;

public class ObjectDisableController : MonoBehaviour {

	/// <summary>
	/// Stops movement, particles and animation before pooling, so an object reused by
	/// ObjectPoolManager does not carry the old motion with it.
	/// </summary>
	void OnTriggerExit(Collider other) {

		//Disable game objects triggered with zone trigger and if coin animation and particle system still runnning stop them.
		if (other.gameObject.GetComponentInChildren<AutoMoveAndRotate> () != null) 
		{	
			other.gameObject.GetComponentInChildren<AutoMoveAndRotate> ().moveUnitsPerSecond.value = Vector3.zero;
			other.gameObject.GetComponentInChildren<AutoMoveAndRotate> ().rotateDegreesPerSecond.value = Vector3.zero;
		}

		if (other.gameObject.GetComponentInChildren<ParticleSystem> (true) != null) 
		{
			other.gameObject.GetComponentInChildren<ParticleSystem> (true).gameObject.SetActive(false);
		}

		if (other.gameObject.GetComponentInChildren<Animator> (true) != null) 
		{
			other.gameObject.GetComponentInChildren<Animator> (true).StartPlayback();
		}

		// Inactive objects count as free in the pool, so this returns the object for reuse.
		other.gameObject.SetActive (false);
	}
}
