/*
 * Extends the road by one pooled block per GenerationCall while the furthest block's z is below
 * MinimumPathLength, joining each new block to the previous block's far end. LastBlock tracks the
 * furthest placed block, starting from LastBlockOnStart. ActiveBlockSpeedControl resets the scroll
 * speed of every active pooled block, the ExistingBlocks and LastBlockOnStart to the current game
 * speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathGenerator : MonoBehaviour 
{
	public static PathGenerator current_pathgenerator;
	
	public GameObject LastBlockOnStart;
	private GameObject LastBlock;
	
	public float MeshBlendingTuner=0.95f;
	public int MinimumPathLength=50;
	
	public GameObject[] ExistingBlocks;
	
	void Awake()
	{
		StopAllCoroutines();
		current_pathgenerator=this;
	}
	
	void Start () 
	{
		// The clamps keep the overlap within 0 to 1 and the lookahead between 5 and 250.
		MeshBlendingTuner=Mathf.Clamp(MeshBlendingTuner,0.0f,1.0f);
		MinimumPathLength=Mathf.Clamp(MinimumPathLength,5,250);
		
		LastBlock=LastBlockOnStart;
	}
	
	public void GenerationCall()
	{
		GeneratePath();
	}
	
	void GeneratePath()
	{
		if(LastBlock.transform.position.z<MinimumPathLength)
		{
			GameObject PooledBlock=ObjectPoolManager.current_poolmanager.GetPooledObjectFromInventory(0,Random.Range(0,ObjectPoolManager.current_poolmanager.LevelBlocks.Length));
			
			if(PooledBlock.GetComponentInChildren<AutoMoveAndRotate>()!=null)
			{
				PooledBlock.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=-GameController.GameSpeed;
			}
			
			// The offset is the previous block's scaled mesh length minus the overlap. With scale
			// 1, mesh length 10 and tuner 0.95, the new block lands 9.05 further on.
			PooledBlock.transform.position=LastBlock.transform.position+new Vector3(0,0,(LastBlock.transform.localScale.z*(LastBlock.GetComponentInChildren<MeshFilter>().mesh.bounds.size.z)-MeshBlendingTuner));
			PooledBlock.transform.rotation=Quaternion.identity;
			PooledBlock.SetActive(true);
			
			// Only one block is added per call, so a short path takes several calls to refill.
			LastBlock=PooledBlock;
		}
	}

	public void ActiveBlockSpeedControl()
	{
		List<GameObject> SearchBlockCollection=ObjectPoolManager.current_poolmanager.LevelCollection;
		
		foreach(GameObject PooledBlock in SearchBlockCollection)
		{
			if(PooledBlock.activeInHierarchy)
			{
				if(PooledBlock.GetComponentInChildren<AutoMoveAndRotate>()!=null)
				{
					PooledBlock.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=-GameController.GameSpeed;
				}
			}
		}
		
		foreach(GameObject ExtraBlock in ExistingBlocks)
		{
			if(ExtraBlock.activeInHierarchy)
			{
				if(ExtraBlock.GetComponentInChildren<AutoMoveAndRotate>()!=null)
				{
					ExtraBlock.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=-GameController.GameSpeed;
				}
			}
		}

		if(LastBlockOnStart.activeInHierarchy)
		{
			if(LastBlockOnStart.GetComponentInChildren<AutoMoveAndRotate>()!=null)
			{
				LastBlockOnStart.GetComponentInChildren<AutoMoveAndRotate>().moveUnitsPerSecond.value.z=-GameController.GameSpeed;
			}
		}
	}
}
