/*
 * Reuses instances of level, obstacle and pickup prefabs, keeping one list per prefab so each can
 * be fetched by its index. Start allocates the empty lists, so InitializeObjectPoolManager must
 * run after it to fill them with inactive copies. A request returns the first inactive copy, or a
 * new inactive one when the pool may grow. Deactivating a copy, as ObjectDisableController does on
 * trigger exit, makes it available again.
 */
using System.Collections.Generic; //Enables access to List<>
using UnityEngine;


public class ObjectPoolManager : MonoBehaviour {

	public static ObjectPoolManager current_poolmanager;
	public int BlockInventorySize = 2;
	public int ObstacleInventorySize = 5;
	public int PickupInventorySize = 1;
	public bool Expandable = true;
	public GameObject[] LevelBlocks;
	public GameObject[] ObstacleBlocks;
	public GameObject[] PickupObjects;
	/// <summary>
	/// Flat lists holding every instance of each kind, across all prefabs, including copies added
	/// when a pool grows.
	/// </summary>
	public List<GameObject> LevelCollection;
	public List<GameObject> ObstacleCollection;
	public List<GameObject> PickupCollection;

	private List<GameObject>[] LevelInventory;
	private List<GameObject>[] ObstacleInventory;
	private List<GameObject>[] PickupInventory;

	/// <summary>
	/// Its values are 0 and 1, matching the level and obstacle cases of TypeIndex.
	/// </summary>
	public enum InventoryType {
		pathObject,
		obstacleObject,
	
	};

	void Awake()
	{	
		//Make manager always current and available
		current_poolmanager = this;
	}

	// Use this for initialization
	void Start () {
		// Each inventory array has one slot per prefab, so an InventoryIndex must be below the
		// matching prefab count.
		LevelInventory = new List<GameObject>[LevelBlocks.Length];
		ObstacleInventory = new List<GameObject>[ObstacleBlocks.Length];
		PickupInventory = new List<GameObject>[PickupObjects.Length];

		for (int z = 0; z < LevelBlocks.Length; z++) {
			LevelInventory[z] = new List<GameObject>();
		}

		for (int z = 0; z < ObstacleBlocks.Length; z++) {
			ObstacleInventory[z] = new List<GameObject>();
		}

		for (int z = 0; z < PickupObjects.Length; z++) {
			PickupInventory[z] = new List<GameObject>();
		}
	}


	public void InitializeObjectPoolManager()
	{

		//Initialize all level, obstacle and pickup collection from prefabs and set them all disabled
		for (int z = 0; z < LevelInventory.Length; z++)
		{
			// Each level prefab gets BlockInventorySize copies; with the defaults that is 2, so
			// three prefabs give six instances.
			for (int i = 0; i < BlockInventorySize; i++) {
				GameObject obj = Instantiate (LevelBlocks[z]);
				obj.SetActive(false);
				LevelInventory[z].Add(obj);
				LevelCollection.Add(obj);
			}
		}

		for (int z = 0; z < ObstacleInventory.Length; z++)
		{
			for (int i = 0; i < ObstacleInventorySize; i++) {
				GameObject obj = Instantiate (ObstacleBlocks[z]);
				obj.SetActive(false);
				ObstacleInventory[z].Add(obj);
				ObstacleCollection.Add(obj);
			}
		}

		for (int z = 0; z < PickupInventory.Length; z++)
		{
			for (int i = 0; i < PickupInventorySize; i++) {
				GameObject obj = Instantiate (PickupObjects[z]);
				obj.SetActive(false);
				PickupInventory[z].Add(obj);
				PickupCollection.Add(obj);
			}
		}
	}
	
	/// <summary>
	/// TypeIndex 0, 1 and 2 select level, obstacle and pickup pools. Returned objects are inactive,
	/// so the caller positions and activates them; until then the same object could be returned
	/// again.
	/// </summary>
	public GameObject GetPooledObjectFromInventory(int TypeIndex, int InventoryIndex)
	{
		//Get objects from inventory if there is, if not and expandable is true instantiate new one and set it to managers collections to get at the end of game improves performance.
		switch (TypeIndex)
		{
		case 0:
			for (int i = 0; i < LevelInventory[InventoryIndex].Count; i++) {
				if (!LevelInventory[InventoryIndex][i].activeInHierarchy) {
					return LevelInventory[InventoryIndex][i];
				}
			}
			break;
		case 1:
			for (int i = 0; i < ObstacleInventory[InventoryIndex].Count; i++) {
				if (!ObstacleInventory[InventoryIndex][i].activeInHierarchy) {
					return ObstacleInventory[InventoryIndex][i];
				}
			}
			break;		
		case 2:
			for (int i = 0; i < PickupInventory[InventoryIndex].Count; i++) {
				if (!PickupInventory[InventoryIndex][i].activeInHierarchy) {
					return PickupInventory[InventoryIndex][i];
				}
			}
			break;	
			default:
			break;
		}	
		
		// New copies go into both the per-prefab list and the flat collection, so the pool keeps
		// them for later requests.
		if (Expandable)
		{
			switch (TypeIndex)
			{
			case 0:
				GameObject obj = Instantiate (LevelBlocks[InventoryIndex]);
				obj.SetActive(false);
				LevelInventory[InventoryIndex].Add(obj);
				LevelCollection.Add(obj);
				return obj;
			case 1:
				obj = Instantiate (ObstacleBlocks[InventoryIndex]);
				obj.SetActive(false);
				ObstacleInventory[InventoryIndex].Add(obj);
				ObstacleCollection.Add(obj);
				return obj;
			case 2:
				obj = Instantiate (PickupObjects[InventoryIndex]);
				obj.SetActive(false);
				PickupInventory[InventoryIndex].Add(obj);
				PickupCollection.Add(obj);
				return obj;
			default:
				break;
			}
		}

		// Reached when no copy is free and Expandable is false, or when TypeIndex is outside 0..2.
		return null;
	}
}
