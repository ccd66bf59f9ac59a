/*
 * Spawns sets of pooled obstacles ahead of the player and keeps their forward scroll matched to
 * the game speed. GenerationCall first counts the active pooled obstacles. It spawns nothing while
 * one of them is still beyond SpawnDistance-TriggerDistance or the count reaches
 * MaxObstaclesInScene; otherwise GenerateObstacles lays out NumberOfSet sets.
 * ActiveObstacleSpeedControl recomputes each grounded obstacle's z speed as -GameSpeed plus its
 * car's CurrentVelocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleGenerator : MonoBehaviour 
{
	public static ObstacleGenerator current_obstaclegenerator;
	float ObstacleSpawnRange;
	
	public int SpawnDistance=25,TriggerDistance=5,NumberOfSet=3,MaxObstaclesInScene=6;
	public float SetSpawnDistance=9.0f;
	public int SpawnPossibility=10;
	
	/// <summary>
	/// GenerateObstacles reads only indices 0 and 1 of SetSpawnDistanceVariation, so it needs at
	/// least two entries. ObstacleVelocity is read at indices 0 to 2, one per obstacle type.
	/// </summary>
	public int[] SetSpawnDistanceVariation;
	public float[] ObstacleVelocity;
	
	public bool DisableScript;
	
	void Awake()
	{
		current_obstaclegenerator=this;
	}
	
	void Start () 
	{
		ObstacleSpawnRange=Mathf.Abs(PlayerController.current_playercontroller.PlayerMovementRange);
	}
	
	public void GenerationCall()
	{
		if(ObstaclesCanSpawn() && !DisableScript)
		{
			GenerateObstacles();
		}	
	}
	
	void GenerateObstacles()
	{
		for(int i=0;i<NumberOfSet;i++)
		{
			int TypeOfObstacle=Random.Range(0,3);
			int ObstacleNumberPerSet=0,RangeForVariation=Random.Range(0,SetSpawnDistanceVariation.Length);
			//SETS UP A ROW WHICH OBSTACLE IS ASKED TO GENERATE AS FIRST EACH TIME//
			int LaneNumber=Random.Range(-1,2);
			float ObstacleIntendedSpeed;float currentvariation;
			
			for(int j=0;j<3;j++)
			{
				/////SPAWNING POSSIBILITY/////
				if(Random.Range(0,100)<SpawnPossibility)
				{
					// Each of the three slots has a SpawnPossibility-in-100 chance (10% by
					// default), and at most two obstacles are placed per set.
					if(ObstacleNumberPerSet<2)
					{
						/////POOLS AN OBSTACLE/////
						GameObject PooledObstacle=ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(1,Random.Range(0,ObjectPoolManager.current_poolmanager.ObstacleBlocks.Length));
						
						/////CALCULATES THE VARIATION/////
						if(RangeForVariation==0)
						{
							// The index toggles between 0 and 1 on each placement, whatever its
							// random start, so the obstacles in a set alternate between the first
							// two offsets.
							RangeForVariation=1;
						}
						else
						{
							RangeForVariation=0;
						}
						currentvariation=SetSpawnDistanceVariation[RangeForVariation];
						
						/////SETS THE SPEED AND APPEARANCE RATIO/////
						if(TypeOfObstacle==0)
						{
							ObstacleIntendedSpeed=ObstacleVelocity[0];
							// Type 0 is followed by 1 or 2, and type 1 by 0 or 2. Type 2 is
							// followed by Random.Range(0,1), which is always 0. So consecutive
							// obstacles in a set never share a type.
							TypeOfObstacle=Random.Range(1,3);
						}
						else if(TypeOfObstacle==1)
						{
							ObstacleIntendedSpeed=ObstacleVelocity[1];
							if(Random.Range(0,2)==0)
							{
								TypeOfObstacle=0;
							}
							else
							{
								TypeOfObstacle=2;
							}
						}
						else
						{
							ObstacleIntendedSpeed=ObstacleVelocity[2];
							TypeOfObstacle=Random.Range(0,1);
						}
						
						if(PooledObstacle.GetComponentInChildren<AutoMoveAndRotate>()!=null)
						{
							PooledObstacle.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=(-GameController.GameSpeed)+ObstacleIntendedSpeed;
						}
						if(PooledObstacle.GetComponentInChildren<ObstacleCarAI>()!=null)
						{
							// Set before SetActive so the car's OnEnable records this value as its
							// spawn speed.
							PooledObstacle.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity=ObstacleIntendedSpeed;
						}
						
						// For set 1 with the defaults and an offset of 2, z is 25+9+2=36.
						PooledObstacle.transform.position=new Vector3(LaneNumber*ObstacleSpawnRange,0,(SpawnDistance+(i*SetSpawnDistance)+currentvariation));
						
						/////CONTROLS POSSIBLE ROW/////
						switch(LaneNumber)
						{
							case -1:
								// The next lane always differs from the current one. With at most
								// two obstacles per set, one lane in each set stays open.
								LaneNumber=Random.Range(0,2);
							break;
							case 0:
								if(Random.Range(0,2)==0)
								{
									LaneNumber=-1;
								}
								else
								{
									LaneNumber=1;
								}
							break;
							case 1:
								LaneNumber=Random.Range(-1,1);
							break;
							default:
							break;
						}
						
						PooledObstacle.transform.rotation=Quaternion.identity;
						PooledObstacle.SetActive(true); 
						
						ObstacleNumberPerSet=ObstacleNumberPerSet+1;
					}
				}
			}
		}
	}
	
	bool ObstaclesCanSpawn()
	{
		int CurrentNumberOfActiveObstacle=0;
		
		List<GameObject> SearchObstacleCollection=ObjectPoolManager.current_poolmanager.ObstacleCollection;
		
		foreach(GameObject PooledObstacle in SearchObstacleCollection)
		{
			if(PooledObstacle.activeInHierarchy)
			{
				CurrentNumberOfActiveObstacle++;
				
				// Returns false as soon as the active count reaches the cap or an active obstacle
				// sits beyond z 20 (25-5 by default). The cap only decides whether a round starts;
				// a single round can still add up to two obstacles per set.
				if(PooledObstacle.transform.position.z>(SpawnDistance-TriggerDistance) || CurrentNumberOfActiveObstacle>=MaxObstaclesInScene)
				{
					return false;
				}
			}	
		}
		
		return true;
	}
	
	public void ActiveObstacleSpeedControl()
	{
		List<GameObject> SearchObstacleCollection=ObjectPoolManager.current_poolmanager.ObstacleCollection;
		
		foreach(GameObject PooledObstacle in SearchObstacleCollection)
		{
			if(PooledObstacle.activeInHierarchy)
			{
				// Only grounded obstacles are updated here.
				if(PooledObstacle.transform.position.y<0.025f)
				{
					float CarVelocity=0;
					
					if(PooledObstacle.GetComponentInChildren<ObstacleCarAI>()!=null)
					{
						if(GameController.current_gamestate==GameController.GameState.gameRunning)
						{
							CarVelocity=PooledObstacle.GetComponentInChildren<ObstacleCarAI>().CurrentVelocity;
						}
						else
						{
							// Outside the running state the car speed counts as zero, so cars
							// scroll with the road and their sideways motion is stopped below.
							CarVelocity=0;
						}
					}
					
					if(PooledObstacle.GetComponentInChildren<AutoMoveAndRotate>()!=null)
					{
						PooledObstacle.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=(-GameController.GameSpeed)+CarVelocity;
						
						if(CarVelocity==0)
						{
							
							PooledObstacle.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.x=0;
						}
					}
				}
			}
		}
	}
}
