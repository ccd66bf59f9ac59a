/*
 * Eases the camera rig's position and field of view toward targets once the game leaves the main
 * menu. Start records the isometric anchor's position and height and applies the menu field of
 * view. AtGameStart turns off the child Animator and retargets the field of view. After that,
 * Update moves the rig each frame with SmoothDamp and zooms with Lerp, and the target height rises
 * by one unit while the player is above 1.0 on Y.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{

	public static CameraController current_cameracontroller;

	public Transform IsomatricCameraTransform;
	public float MainMenuCameraAngle, IsometricCameraAngle;
	public int CameraMovementSpeed, CameraZoomSpeed;

	[HideInInspector]
	public float targetCameraAngle;

	[HideInInspector]
	public Vector3 targetPosition;

	private float cameraHeight;
	private Vector3 refvec;
	private Camera MainCamera;

	void Awake()
	{
		current_cameracontroller = this;
	}

	void Start () 
	{
		refvec = Vector3.zero;

		targetCameraAngle = MainMenuCameraAngle;

		targetPosition = IsomatricCameraTransform.position;

		// Base height that UpdatePosition raises by one unit or returns to.
		cameraHeight = targetPosition.y;

		gameObject.transform.rotation = IsomatricCameraTransform.rotation;

		MainCamera = gameObject.GetComponentInChildren<Camera>();

		MainCamera.fieldOfView = MainMenuCameraAngle;
	}

	void Update()
	{
		// While in the main menu, Update leaves position and field of view untouched.
		if(GameController.current_gamestate != GameController.GameState.mainMenu)
		{
			if(gameObject.transform.position != targetPosition)
			{
				UpdatePosition();
			}
				
			if(MainCamera.fieldOfView != targetCameraAngle)
			{
				// With a field of view of 60, a target of 40, a zoom speed of 5 and a 0.02 s
				// frame, t is 0.1 and the new value is 58. Each frame closes a fraction of the
				// gap.
				MainCamera.fieldOfView = Mathf.Lerp (MainCamera.fieldOfView, targetCameraAngle, Time.deltaTime * CameraZoomSpeed);
			}
		}
	}
	
	
	public void AtGameStart()
	{
		gameObject.GetComponentInChildren<Animator> ().Stop ();
		gameObject.GetComponentInChildren<Animator> ().enabled = false;

		targetPosition = IsomatricCameraTransform.position;

		gameObject.transform.rotation = IsomatricCameraTransform.rotation;

		targetCameraAngle = IsometricCameraAngle;
	}
	
	private void UpdatePosition()
	{

		if(PlayerController.current_playercontroller.transform.position.y > 1.0f)
		{
			targetPosition.y = cameraHeight + 1.0f ;
		}
		else
		{
			targetPosition.y = cameraHeight;
		}
		
		// The fourth SmoothDamp argument is the smoothing time, so a larger CameraMovementSpeed
		// gives a slower approach. refvec carries the velocity between frames.
		gameObject.transform.position = Vector3.SmoothDamp (gameObject.transform.position, targetPosition, ref refvec, Time.deltaTime * CameraMovementSpeed);
	
	}

}
