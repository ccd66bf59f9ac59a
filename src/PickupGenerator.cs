/*
 * Lays out rows of coins and occasional powerups ahead of the player from the pickup pool and
 * keeps their scroll matched to the game speed. While the magnet is on, it pulls nearby coins
 * toward the player. GenerationCall spawns a new set when no coin has been placed yet, when the
 * last coin is inactive, or when it has scrolled below PickupSpawnDistance-SubsetDistance-1 (9 by
 * default). lastPickup holds the last coin placed, the one furthest ahead, so each new set waits
 * on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupGenerator : MonoBehaviour 
{
	public static PickupGenerator current_pickupgenerator;
	
	int powerupCounter;
	float PickupSpawnRange;
	GameObject lastPickup;
	
	public int PowerupSpawnAtCycle=4;//CYCLE
	public int CoinSpawnPossibility=75,PowerupSpawnPossibility=25;//POSSIBILITY
	public int PickupSpawnDistance=25;//DISTANCE WHEN SPAWNING IN FRONT
	public float PickupSpawnHeight=0.4f;//HEIGHT
	public int SubsetNumberPerSet=3,CoinNumberPerSubset=3;//NUMBER OF SUBSETS IN A SET, NUMBER OF COINS IN A SUBSET
	public float SubsetDistance=15,CoinDistance=1.5f;//DISTANCE BETWEEN SUBSETS, DISTANCE BETWEEN COINS IN A SUBSET
	
	public bool DisableScript;
	
	void Awake()
	{
		current_pickupgenerator=this;
	}
	
	void Start () 
	{
		// The counter drops once per GeneratePickup, and a powerup roll happens when it reaches
		// exactly zero, every fourth set by default. A cycle of zero or less never rolls.
		powerupCounter=PowerupSpawnAtCycle;
		PickupSpawnRange=Mathf.Abs(PlayerController.current_playercontroller.PlayerMovementRange);
	}
	
	public void GenerationCall()
	{
		if(!DisableScript)
		{
			if(lastPickup==null)
			{
				GeneratePickup();
			}
			else
			{
				if(!lastPickup.activeInHierarchy)
				{
					GeneratePickup();
				}
				else if(lastPickup.transform.position.z<(PickupSpawnDistance-SubsetDistance-1))
				{
					GeneratePickup();
				}
			}	
		}
	}
	
	void GeneratePickup()
	{
		powerupCounter=powerupCounter-1;
		
		for(int i=0;i<SubsetNumberPerSet;i++)
		{
			// Each subset has a 75% chance by default of a row of coins in one random lane.
			if(Random.Range(0,100)<CoinSpawnPossibility)
			{
				int LaneNumber=Random.Range(-1,2);
				
				for(int j=0;j<CoinNumberPerSubset;j++)
				{
					GameObject PooledPickup=ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(2,0);
					
					// Coin j of subset i sits at PickupSpawnDistance + i*SubsetDistance +
					// j*CoinDistance. For example, i=1 and j=2 gives 25+15+3=43.
					PooledPickup.transform.position=new Vector3(LaneNumber*PickupSpawnRange,PickupSpawnHeight,PickupSpawnDistance+(i*SubsetDistance)+(j*CoinDistance));
					
					if(PooledPickup.GetComponentInChildren<AutoMoveAndRotate>()!=null)
					{
						PooledPickup.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value=new Vector3(0,0,-GameController.GameSpeed);
						PooledPickup.GetComponentInChildren<AutoMoveAndRotate>().rotateDegreesPerSecond.value=new Vector3(0,120,0);
					}
					
					PooledPickup.transform.rotation=Quaternion.identity;
					// Overwritten for every coin, so it ends on the furthest one. A set with no
					// coins keeps the previous value.
					lastPickup=PooledPickup;
					
					PooledPickup.SetActive(true);
				}
			}
		}
		
		if(powerupCounter==0)
		{
			if(Random.Range(0,100)<PowerupSpawnPossibility)
			{
				int TypeNumber;int val=Random.Range(0,100);
				
				// Type 4 comes about 66% of the time, and types 1 to 3 share the rest. Index 0 of
				// this inventory is the coin.
				if(val<66)
				{
					TypeNumber=4;
				}
				else
				{
					TypeNumber=Random.Range(1,4);
				}
				
				GameObject PooledPowerup=ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(2,TypeNumber);
				
				if(PooledPowerup.GetComponentInChildren<AutoMoveAndRotate>()!=null)
				{
					PooledPowerup.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value=new Vector3(0,0,-GameController.GameSpeed);
					PooledPowerup.GetComponentInChildren<AutoMoveAndRotate>().rotateDegreesPerSecond.value=new Vector3(0,120,0);
				}
				
				// Powerups go in a random lane 3 units short of where the first coin row starts.
				PooledPowerup.transform.position=new Vector3(Random.Range(-1,2)*PickupSpawnRange,PickupSpawnHeight,PickupSpawnDistance-3);
				PooledPowerup.transform.rotation=Quaternion.identity;
				
				PooledPowerup.SetActive(true);
			}
			
			// Reset whether or not the roll succeeded.
			powerupCounter=PowerupSpawnAtCycle;
		}
	}
	
	public void ActivePickupSpeedControl()
	{
		List<GameObject> SearchPickupCollection=ObjectPoolManager.current_poolmanager.PickupCollection;
		
		foreach(GameObject PooledPickup in SearchPickupCollection)
		{
			if(PooledPickup.activeInHierarchy)
			{
				if(PooledPickup.GetComponentInChildren<AutoMoveAndRotate>()!=null)
				{
					// Non-coins only have z rewritten, so their other velocity parts stay as they
					// are.
					if(PooledPickup.tag!="coin")
					{
						PooledPickup.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=-GameController.GameSpeed;
					}
					else
					{
						PooledPickup.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value=new Vector3(0,0,-GameController.GameSpeed);
						
						if(PlayerController.current_playercontroller.MagnetEnabled==true)
						{
							// The range test uses full 3D distance, but the pull below ignores
							// height.
							if(Vector3.Magnitude(PlayerController.current_playercontroller.gameObject.transform.position-PooledPickup.transform.position)<PlayerController.current_playercontroller.MagnetRange)
							{
								Vector3 DirectionVal=PlayerController.current_playercontroller.gameObject.transform.position-PooledPickup.transform.position;
								// Zeroing y keeps pulled coins at their spawn height.
								DirectionVal.y=0;
								DirectionVal.Normalize();
								
								// Pulled coins move at a fixed 20 units per second; the line above
								// reset the whole velocity first, so leaving range returns a coin to
								// plain scrolling.
								PooledPickup.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value=20*DirectionVal;
							}
						}
					}
				}
			}
		}
	}
}
