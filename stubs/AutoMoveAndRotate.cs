// Stand-in for the engine's standard-asset mover AutoMoveAndRotate: each frame it moves its object by
// moveUnitsPerSecond.value and turns it by rotateDegreesPerSecond.value, both times deltaTime.
using UnityEngine;

public class AutoMoveAndRotate : MonoBehaviour
{
	public Vector3Value moveUnitsPerSecond = new Vector3Value();
	public Vector3Value rotateDegreesPerSecond = new Vector3Value();

	void Update()
	{
		transform.position = transform.position + moveUnitsPerSecond.value * Time.deltaTime;
		transform.rotation = transform.rotation * Quaternion.Euler(rotateDegreesPerSecond.value * Time.deltaTime);
	}

	public class Vector3Value
	{
		public Vector3 value;
	}
}
