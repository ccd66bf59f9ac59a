/*
 * Drives one pooled obstacle car. At a fixed tick it casts three forward rays and three backward
 * rays along the three lane lines and works out its own lane from x. From those it picks a
 * sideways speed for its AutoMoveAndRotate child and a target velocity. Update only makes these
 * decisions while the car is grounded and the game is running, and it eases CurrentVelocity toward
 * the target every frame. CurrentVelocity is public because other cars read it through their ray
 * hits and ObstacleGenerator reads it to set the car's forward scroll. ObstacleGenerator assigns
 * CurrentVelocity before activating the car, and OnEnable depends on that order to record the
 * spawn speed.
 */
using UnityEngine;

public class ObstacleCarAI : MonoBehaviour 
{
	/// <summary>
	/// SpawnVelocity is the speed the car was activated with, and every settled lane returns to it.
	/// timecounter is the Time.time after which the next lane decision may run.
	/// </summary>
	float SpawnVelocity,timecounter;
	public float CurrentVelocity;
	/// <summary>
	/// movementrange is the absolute player movement range and also serves as the x of the outer
	/// lanes. AITargetVelocity is the value CurrentVelocity eases toward.
	/// </summary>
	float movementrange,AITargetVelocity;
	//////////////VISION VARIABLES//////////////
	bool FrontLeftRay=false;
	bool FrontMidRay=false;
	bool FrontRightRay=false;
	
	bool BackLeftRay=false;
	bool BackMidRay=false;
	bool BackRightRay=false;
	
	/// <summary>
	/// Front rays start 0.25 behind the car's z and reach 8.25 forward, so they see about z-0.25 to
	/// z+8. Back rays start 3 ahead and reach 11 back, so they cover about z+3 down to z-8 and
	/// catch cars alongside as well as behind.
	/// </summary>
	float FrontCheckingDistance=8.25f;
	float BackCheckingDistance=11.0f;
	
	/// <summary>
	/// Hit data is kept only for the front rays, because only the speed and position of a car ahead
	/// are read. The back rays are used as plain yes/no results.
	/// </summary>
	RaycastHit FrontLeftRayHit;
	RaycastHit FrontMidRayHit;
	RaycastHit FrontRightRayHit;
	
	ObstacleCarAI FrontLeftCarAI,FrontMidCarAI,FrontRightCarAI;
	
	Vector3 FrontLeftRayPosition,FrontMidRayPosition,FrontRightRayPosition;
	Vector3 BackLeftRayPosition,BackMidRayPosition,BackRightRayPosition;
	
	//////////////MOVEMENT VARIABLES//////////////
	float movementspeed=1.0f;
	/// <summary>
	/// OnEnable overwrites this with 5 before the first Update, so decisions run every 0.2 seconds.
	/// </summary>
	float updaterate=4.0f;
	/// <summary>
	/// Used as the lerp factor's multiplier on deltaTime.
	/// </summary>
	float speedchangespeed=2.0f;
	/// <summary>
	/// A car whose z is at or below 4 never starts a lane change toward a new lane. It only slows
	/// down or pushes back into its current lane.
	/// </summary>
	float LaneMinTriggerDistance=4.0f;
	
	//////////////TRIGGER COMPONENTS//////////////
	public GameObject RedMark;
	public Texture YellowMarkTexture;
	public Texture RedMarkTexture;
	
	/// <summary>
	/// Its moveUnitsPerSecond.x is the car's sideways speed: positive values move toward +x,
	/// negative toward -x.
	/// </summary>
	AutoMoveAndRotate AIMover;
	
	
	void Start()
	{
		// Read from the player controller, so that controller must already be registered when
		// Start runs.
		movementrange=Mathf.Abs(PlayerController.current_playercontroller.PlayerMovementRange);
		
		AIMover=gameObject.GetComponentInChildren<AutoMoveAndRotate>();
		
		RedMark.SetActive(false);
	}
	
	void OnEnable()
	{
		// OnEnable runs on every activation from the pool, so each reuse resets the tick rate and
		// the spawn speed.
		updaterate=5.0f;
		
		// Picks up the CurrentVelocity the generator assigned just before activation. Setting
		// timecounter to now lets the first decision run on the next grounded frame.
		SpawnVelocity=CurrentVelocity;
		timecounter=Time.time;

		AITargetVelocity=CurrentVelocity;
	}
	
	void Update () 
	{
		// A car above y 0.05 neither steers nor changes speed.
		if(gameObject.transform.position.y<0.05f && GameController.current_gamestate==GameController.GameState.gameRunning)
		{
			if(Time.time>timecounter)
			{
				AILaneController ();
				// With updaterate 5 the gap is 0.2 seconds, so AILaneController runs at most five
				// times a second at any frame rate.
				timecounter=Time.time+1/updaterate;
			}
			
			// t is 2*deltaTime, so at 60 fps each frame closes about 3.3% of the gap. Going from
			// 10 toward 5, the first frame gives about 9.83. Mathf.Lerp clamps t at 1, so a frame
			// longer than 0.5 s jumps straight to the target.
			CurrentVelocity=Mathf.Lerp(CurrentVelocity,AITargetVelocity,(speedchangespeed*(Time.deltaTime)));
		}
		///////ON PLAYER DEATH///////
		else if(GameController.current_gamestate==GameController.GameState.playerDeath)
		{
			// Only the sideways speed stops here. The forward scroll is reset by
			// ObstacleGenerator.ActiveObstacleSpeedControl, which treats car speed as zero outside
			// the running state.
			AIMover.moveUnitsPerSecond.value.x=0;
		}
	}
	
	/// <summary>
	/// Each call rebuilds all six ray origins from the current z and picks a lane branch from x.
	/// Inside the branch it runs the settle check first and the collision rules second, so a rule
	/// that fires later in the same call overrides the settle step's stop and speed reset.
	/// </summary>
	void AILaneController()
	{
		// Origins sit on the fixed lane lines -movementrange, 0 and +movementrange, not at the
		// car's x, so a car between lanes still probes the lanes themselves.
		FrontLeftRayPosition=new Vector3(-movementrange,0.25f,gameObject.transform.position.z-0.25f);
		FrontRightRayPosition=new Vector3(movementrange,0.25f,gameObject.transform.position.z-0.25f);
		FrontMidRayPosition=new Vector3(0,0.25f,gameObject.transform.position.z-0.25f);
		
		BackLeftRayPosition=new Vector3(-movementrange,0.25f,gameObject.transform.position.z+3.0f);
		BackRightRayPosition=new Vector3(movementrange,0.25f,gameObject.transform.position.z+3.0f);
		BackMidRayPosition=new Vector3(0,0.25f,gameObject.transform.position.z+3.0f);
		
		// Rays use the default layer mask. Every front hit is later asked for an ObstacleCarAI
		// child, so these rules depend on the front rays meeting only obstacle cars.
		FrontLeftRay=Physics.Raycast(FrontLeftRayPosition,Vector3.forward,out FrontLeftRayHit,FrontCheckingDistance);
		FrontRightRay=Physics.Raycast(FrontRightRayPosition,Vector3.forward,out FrontRightRayHit,FrontCheckingDistance);
		FrontMidRay=Physics.Raycast(FrontMidRayPosition,Vector3.forward,out FrontMidRayHit,FrontCheckingDistance);
			
		BackLeftRay=Physics.Raycast(BackLeftRayPosition,Vector3.back,BackCheckingDistance);
		BackRightRay=Physics.Raycast(BackRightRayPosition,Vector3.back,BackCheckingDistance);
		BackMidRay=Physics.Raycast(BackMidRayPosition,Vector3.back,BackCheckingDistance);
		
		///////ON LEFT LANE///////
		if(gameObject.transform.position.x<(-0.5f*movementrange))
		{
			//Target Lane Switch Request//
			if(gameObject.transform.position.x<(-0.9f*movementrange))
			{
				// x below -0.9*movementrange counts as settled in the left lane. For example, with
				// movementrange 2 the left lane is x < -1 and settled is x < -1.8. Settling
				// restores spawn speed, stops sideways motion, and hides the mark with its yellow
				// texture restored.
				AITargetVelocity=SpawnVelocity;
				
				AIMover.moveUnitsPerSecond.value.x=0;
				
				RedMark.SetActive(false);
				RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=YellowMarkTexture;
			}
			else
			{
				// The car is still between lanes: the texture turns red, and the mark's visibility
				// is left as the rules below set it.
				RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=RedMarkTexture;
			}
			
			//Collision Trigger//
			if(FrontLeftRay)
			{
				// A slower car ahead in the car's own lane starts an overtake attempt. The gap is
				// measured between transform positions, not the hit point.
				if(CurrentVelocity>FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity)
				{
					// An overtake needs all of the following: a gap above 6, both lanes toward the
					// middle clear ahead and alongside, and z past 4. Any failed check pushes
					// toward -x, back into this lane, and matches the car ahead.
					if(Mathf.Abs(gameObject.transform.position.z-FrontLeftRayHit.transform.position.z)>6)
					{
						if(!FrontMidRay)
						{
							if(!FrontRightRay)
							{
								if(!BackMidRay)
								{
									if(!BackRightRay)
									{
										if(gameObject.transform.position.z>LaneMinTriggerDistance)
										{
											AIMover.moveUnitsPerSecond.value.x=(movementspeed);
											
											// Drops to half the car ahead's speed while crossing,
											// for example 4 if that car does 8.
											AITargetVelocity=((0.5f)*FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
											
											RedMark.SetActive(true);
										}
										else
										{
											AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
											
											AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
										}
									}
									else
									{
										AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
										
										AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
									}
								}
								else
								{
									AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
									
									AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
								}
							}
							else
							{
								AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
								
								AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
							}
						}
						else
						{
							AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
							
							AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
						}
					}
					else
					{
						AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
						
						AITargetVelocity=FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
					}
				}
				
				// This test is separate from the speed test, so any car ahead within 6 units makes
				// this car brake to a fifth of that car's speed, even if that car is faster. A gap
				// of exactly 6 gets only the matching branch above.
				if(Mathf.Abs(gameObject.transform.position.z-FrontLeftRayHit.transform.position.z)<6)
				{
					AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
					
					AITargetVelocity=(0.2f*FrontLeftRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
					RedMark.SetActive(true);
				}
			}
			else if(FrontMidRay || FrontRightRay)
			{
				// Both other lanes are blocked ahead. The car steers toward the middle only when
				// neither lane has a car alongside and z is past 4; otherwise it keeps pushing
				// toward -x. Either way it slows to a fifth of spawn speed.
				if(FrontMidRay && FrontRightRay)
				{
					if(!BackMidRay)
					{
						if(!BackRightRay)
						{
							if(gameObject.transform.position.z>LaneMinTriggerDistance)
							{
								AIMover.moveUnitsPerSecond.value.x=(movementspeed);

								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
							else
							{
								AIMover.moveUnitsPerSecond.value.x=-(movementspeed);

								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
						}
						else
						{
							AIMover.moveUnitsPerSecond.value.x=-(movementspeed);

							AITargetVelocity=(0.2f*SpawnVelocity);
							RedMark.SetActive(true);
						}
					}
					else
					{
						AIMover.moveUnitsPerSecond.value.x=-(movementspeed);

						AITargetVelocity=(0.2f*SpawnVelocity);
						RedMark.SetActive(true);
					}
				}
				else if(FrontMidRay && BackRightRay)
				{
					AIMover.moveUnitsPerSecond.value.x=-(movementspeed);

					AITargetVelocity=(0.2f*SpawnVelocity);
					RedMark.SetActive(true);
				}
				else if(FrontRightRay && BackMidRay)
				{
					AIMover.moveUnitsPerSecond.value.x=-(movementspeed);

					AITargetVelocity=(0.2f*SpawnVelocity);
					RedMark.SetActive(true);
				}
			}
			
			// Past -0.9*movementrange, any -x push set above is cancelled so the car stops at the
			// lane. Motion toward +x is kept.
			if(gameObject.transform.position.x<(-0.9f*movementrange))
			{
				if(AIMover.moveUnitsPerSecond.value.x<0)
				{
					AIMover.moveUnitsPerSecond.value.x=0;
				}
			}
		}
		///////ON RIGHT LANE///////
		else if(gameObject.transform.position.x>(0.5f*movementrange))
		{
			//Target Lane Switch Request//
			if(gameObject.transform.position.x>(0.9f*movementrange))
			{
				// Mirror of the left lane with the signs swapped. The lane is settled beyond
				// +0.9*movementrange, overtaking steers toward negative x, and falling back pushes
				// toward positive x.
				AITargetVelocity=SpawnVelocity;
				
				AIMover.moveUnitsPerSecond.value.x=0;
				
				RedMark.SetActive(false);
				RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=YellowMarkTexture;
			}
			else
			{
				RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=RedMarkTexture;
			}
			
			//Collision Trigger//
			if(FrontRightRay)
			{
				// Same overtake test as the left lane, checked against the left and middle lanes.
				if(CurrentVelocity>FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity)
				{
					if(Mathf.Abs(gameObject.transform.position.z-FrontRightRayHit.transform.position.z)>6)
					{
						if(!FrontLeftRay)
						{
							if(!FrontMidRay)
							{
								if(!BackLeftRay)
								{
									if(!BackMidRay)
									{
										if(gameObject.transform.position.z>LaneMinTriggerDistance)
										{
											AIMover.moveUnitsPerSecond.value.x=(-movementspeed);
											
											// Crosses toward the middle at half the car ahead's
											// speed.
											AITargetVelocity=((0.5f)*FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
											
											RedMark.SetActive(true);
										}
										else
										{
											AIMover.moveUnitsPerSecond.value.x=(movementspeed);
											
											// z at or below 4 blocks the move, so the car pushes
											// back toward +x and matches the car ahead.
											AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
										}
									}
									else
									{
										AIMover.moveUnitsPerSecond.value.x=(movementspeed);
										
										AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
									}
								}
								else
								{
									AIMover.moveUnitsPerSecond.value.x=(movementspeed);
									
									AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
								}
							}
							else
							{
								AIMover.moveUnitsPerSecond.value.x=(movementspeed);
								
								AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
							}
						}
						else
						{
							AIMover.moveUnitsPerSecond.value.x=(movementspeed);
							
							AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
						}
					}
					else
					{
						AIMover.moveUnitsPerSecond.value.x=(movementspeed);
						
						AITargetVelocity=FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
					}
				}
				
				// The same 6-unit brake as the left lane, here pushing toward +x.
				if(Mathf.Abs(gameObject.transform.position.z-FrontRightRayHit.transform.position.z)<6)
				{
					AIMover.moveUnitsPerSecond.value.x=(movementspeed);
					
					AITargetVelocity=(0.2f*FrontRightRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
					RedMark.SetActive(true);
				}
			}
			else if(FrontLeftRay || FrontMidRay)
			{
				// Both other lanes are blocked ahead. The car steers toward the middle only when
				// both are clear alongside and z is past 4; otherwise it pushes toward +x. Both
				// cases slow to a fifth of spawn speed.
				if(FrontLeftRay && FrontMidRay)
				{
					if(!BackMidRay)
					{
						if(!BackLeftRay)
						{
							if(gameObject.transform.position.z>LaneMinTriggerDistance)
							{
								AIMover.moveUnitsPerSecond.value.x=(-movementspeed);
								AITargetVelocity=(0.2f*SpawnVelocity);
								
								RedMark.SetActive(true);
							}
							else
							{
								AIMover.moveUnitsPerSecond.value.x=(movementspeed);
								AITargetVelocity=(0.2f*SpawnVelocity);
								
								RedMark.SetActive(true);
							}
						}
						else
						{
							AIMover.moveUnitsPerSecond.value.x=(movementspeed);
							AITargetVelocity=(0.2f*SpawnVelocity);
							
							RedMark.SetActive(true);
						}
					}
					else
					{
						AIMover.moveUnitsPerSecond.value.x=(movementspeed);
						AITargetVelocity=(0.2f*SpawnVelocity);
						
						RedMark.SetActive(true);
					}
				}
				else if(FrontMidRay && BackLeftRay)
				{
					AIMover.moveUnitsPerSecond.value.x=(movementspeed);
					AITargetVelocity=(0.2f*SpawnVelocity);
					
					RedMark.SetActive(true);
				}
				else if(FrontLeftRay && BackMidRay)
				{
					AIMover.moveUnitsPerSecond.value.x=(movementspeed);
					AITargetVelocity=(0.2f*SpawnVelocity);
					
					RedMark.SetActive(true);
				}
			}
			
			// Cancels only +x motion once the car is settled in the right lane.
			if(gameObject.transform.position.x>(0.9f*movementrange))
			{
				if(AIMover.moveUnitsPerSecond.value.x>0)
				{
					AIMover.moveUnitsPerSecond.value.x=0;
				}
			}
		}
		///////ON MIDDLE LANE///////
		else
		{
			//Target Lane Switch Request//
			if(gameObject.transform.position.x>(-0.1f*movementrange))
			{
				// The middle lane is settled only when |x| is under 0.1*movementrange. Both sides
				// of that band show the red texture.
				if(gameObject.transform.position.x<(0.1f*movementrange))
				{
					AITargetVelocity=SpawnVelocity;
					
					AIMover.moveUnitsPerSecond.value.x=0;
					
					RedMark.SetActive(false);
					RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=YellowMarkTexture;
				}
				else
				{
					RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=RedMarkTexture;
				}
			}
			else
			{
				RedMark.GetComponentInChildren<MeshRenderer>().material.mainTexture=RedMarkTexture;
			}
			
			//Collision Trigger//
			if(FrontMidRay)
			{
				// The middle-lane overtake requires both side lanes to be clear ahead and
				// alongside.
				if(CurrentVelocity>FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity)
				{
					if(Mathf.Abs(gameObject.transform.position.z-FrontMidRayHit.transform.position.z)>6)
					{
						if(!FrontLeftRay)
						{
							if(!FrontRightRay)
							{
								if(!BackLeftRay)
								{
									if(!BackRightRay)
									{
										if(gameObject.transform.position.z>LaneMinTriggerDistance)
										{
											// Random.Range(1,3) on ints returns 1 or 2, so the
											// power is -1 or +1 and the overtake goes to either
											// side with even odds.
											AIMover.moveUnitsPerSecond.value.x=(Mathf.Pow(-1.0f,Random.Range(1,3))*movementspeed);
											
											AITargetVelocity=((0.5f)*FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
											
											RedMark.SetActive(true);
										}
										else
										{
											// A failed check here only matches the car ahead's
											// speed. Any sideways speed already set stays as it
											// was.
											AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
										}
									}
									else
									{
										AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
									}
								}
								else
								{
									AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
								}
							}
							else
							{
								AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
							}
						}
						else
						{
							AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
						}
					}
					else
					{
						AITargetVelocity=FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
					}
				}
				
				// A car ahead within 6 units brakes this car to a fifth of that car's speed, with
				// no sideways change.
				if(Mathf.Abs(gameObject.transform.position.z-FrontMidRayHit.transform.position.z)<6)
				{
					AITargetVelocity=(0.2f*FrontMidRayHit.transform.gameObject.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity);
				
					RedMark.SetActive(true);
				}
			}
			else if(FrontLeftRay || FrontRightRay)
			{
				// Both side lanes are blocked ahead. Past z 4 the car takes a random side if both
				// are clear alongside. If only one side is clear alongside, it takes that side: -x
				// when the back right ray hits, +x when the back left ray hits. Every case slows
				// to a fifth of spawn speed.
				if(FrontLeftRay && FrontRightRay)
				{
					if(!BackLeftRay)
					{
						if(!BackRightRay)
						{
							if(gameObject.transform.position.z>LaneMinTriggerDistance)
							{
								AIMover.moveUnitsPerSecond.value.x=(Mathf.Pow(-1.0f,Random.Range(1,3))*movementspeed);
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
							else
							{
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
						}
						else
						{
							if(gameObject.transform.position.z>LaneMinTriggerDistance)
							{
								AIMover.moveUnitsPerSecond.value.x=-(movementspeed);
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
							else
							{
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
						}
					}
					else
					{
						if(!BackRightRay)
						{
							if(gameObject.transform.position.z>LaneMinTriggerDistance)
							{
								AIMover.moveUnitsPerSecond.value.x=(movementspeed);
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
							else
							{
								AITargetVelocity=(0.2f*SpawnVelocity);
								RedMark.SetActive(true);
							}
						}
						else
						{
							AITargetVelocity=(0.2f*SpawnVelocity);
							RedMark.SetActive(true);
						}
					}
				}
				else if(FrontLeftRay && BackRightRay)
				{
					AITargetVelocity=(0.2f*SpawnVelocity);
					RedMark.SetActive(true);
				}
				else if(FrontRightRay && BackLeftRay)
				{
					AITargetVelocity=(0.2f*SpawnVelocity);
					RedMark.SetActive(true);
				}
			}
		}
	}
}
