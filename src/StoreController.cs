/*
 * Carries out store purchases and rewards against the shared game data, then refreshes the UI.
 * Purchases check the coin or gas can balance first, grant the item, show a reward popup, then
 * take the cost by adding a negative amount and refresh the store or car panels. The toolbox draws
 * a weighted random reward in two steps, first a kind and then an amount. Car unlocks read the
 * previewed car from the UI controller for both the price lookup and the unlock.
 */
using UnityEngine;

public class StoreController : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake so other scripts and buttons can reach this store.
	/// </summary>
	public static StoreController current_storecontroller;

	// Use this for initialization
	void Awake () 
	{	
		current_storecontroller = this;
	}

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void BuyHeadStart()
	{
		// The check uses >=, so an exact balance is enough and leaves zero coins.
		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.HeadStartCost)
		{
			GameData.current_gamedata.AddHeadStart(1);
			UIController.current_uicontroller.UpdateRewardUI (3, 1);
			GameData.current_gamedata.AddCoin(-GameData.current_gamedata.HeadStartCost);
			UIController.current_uicontroller.UpdateStoreUI();
		}
	}

	public void BuyBarrel()
	{
		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.BarrelCost)
		{
			GameData.current_gamedata.AddBarrel(1);
			UIController.current_uicontroller.UpdateRewardUI (4, 1);
			GameData.current_gamedata.AddCoin(-GameData.current_gamedata.BarrelCost);
			UIController.current_uicontroller.UpdateStoreUI();
		}
	}

	public void RefillGasTank()
	{
		// Swaps one barrel for 100 gas in the tank and refreshes the refill panel.
		GameData.current_gamedata.AddGasInTank (100.0f);
		GameData.current_gamedata.AddBarrel(-1);
		UIController.current_uicontroller.UpdateRefillGasTankUI();
	}

	public void BuyMysteriousToolbox()
	{
		if (GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.MysteriousToolboxCost)
		{
			// The reward is granted before the cost is taken, so a coin reward of 1000 with cost C
			// leaves a net change of 1000 minus C.
			OpenMysteriousToolbox();
			GameData.current_gamedata.AddCoin(-GameData.current_gamedata.MysteriousToolboxCost);
			UIController.current_uicontroller.UpdateStoreUI();
		}
	}

	public void OpenMysteriousToolbox()
	{
		// The integer Random.Range excludes its maximum, giving 0 to 99, so each bucket's width is
		// its percent: 60 coins, 15 gas cans, 15 upgrade tokens, 8 head starts, 2 barrel.
		int chosenReward = Random.Range(0, 100);
		if (chosenReward < 60)
		{
			// 60 percent 1000 coins, 30 percent 1500, 10 percent 2000.
			int amount = Random.Range(0, 100);
			if (amount < 60)
			{
				GameData.current_gamedata.AddCoin(1000);
				// In this file, the first UpdateRewardUI argument is paired with the reward kind
				// (0 coins, 1 gas cans, 2 upgrade tokens, 3 head starts, 4 barrels) and the second
				// with the amount.
				UIController.current_uicontroller.UpdateRewardUI (0, 1000);
			}
			else if (amount >= 60 && amount < 90)
			{
				GameData.current_gamedata.AddCoin(1500);
				UIController.current_uicontroller.UpdateRewardUI (0, 1500);
			}
			else 
			{
				GameData.current_gamedata.AddCoin(2000);
				UIController.current_uicontroller.UpdateRewardUI (0, 2000);
			}
		}
		else if (chosenReward >= 60 && chosenReward < 75)
		{
			// 60, 30, 8 and 2 percent for 2, 3, 4 and 5 gas cans.
			int amount = Random.Range(0, 100);
			if (amount < 60)
			{
				GameData.current_gamedata.AddGasCan(2);
				UIController.current_uicontroller.UpdateRewardUI (1, 2);
			}
			else if (amount >= 60 && amount < 90)
			{
				GameData.current_gamedata.AddGasCan(3);
				UIController.current_uicontroller.UpdateRewardUI (1, 3);
			}
			else if (amount >= 90 && amount < 98)
			{
				GameData.current_gamedata.AddGasCan(4);
				UIController.current_uicontroller.UpdateRewardUI (1, 4);
			}	
			else 
			{
				GameData.current_gamedata.AddGasCan(5);
				UIController.current_uicontroller.UpdateRewardUI (1, 5);
			}
		}	
		else if (chosenReward >= 75 && chosenReward < 90)
		{
			// Same split as gas cans: 60, 30, 8 and 2 percent for 2 to 5 tokens.
			int amount = Random.Range(0, 100);
			if (amount < 60)
			{
				GameData.current_gamedata.AddUpgradeToken(2);
				UIController.current_uicontroller.UpdateRewardUI (2, 2);
			}
			else if (amount >= 60 && amount < 90)
			{
				GameData.current_gamedata.AddUpgradeToken(3);
				UIController.current_uicontroller.UpdateRewardUI (2, 3);
			}
			else if (amount >= 90 && amount < 98)
			{
				GameData.current_gamedata.AddUpgradeToken(4);
				UIController.current_uicontroller.UpdateRewardUI (2, 4);
			}
			else 
			{
				GameData.current_gamedata.AddUpgradeToken(5);
				UIController.current_uicontroller.UpdateRewardUI (2, 5);
			}
		}
		else if (chosenReward >= 90 && chosenReward < 98)
		{
			int amount = Random.Range(0, 100);
			// 75 percent one head start, 25 percent two.
			if (amount < 75)
			{
				GameData.current_gamedata.AddHeadStart(1);
				UIController.current_uicontroller.UpdateRewardUI (3, 1);
			}
			else 
			{
				GameData.current_gamedata.AddHeadStart(2);
				UIController.current_uicontroller.UpdateRewardUI (3, 2);
			}
		}
		else 
		{
			GameData.current_gamedata.AddBarrel(1);
			UIController.current_uicontroller.UpdateRewardUI (4, 1);
		}
	}

	public void UnlockCarWithCoin()
	{
		// CarOnPreview indexes the cost array, so it must lie within that array's bounds.
		if(GameData.current_gamedata.CollectedCoins >= GameData.current_gamedata.CarUnlockCostCoin[UIController.current_uicontroller.CarOnPreview])
		{
			GameData.current_gamedata.UnlockCar (UIController.current_uicontroller.CarOnPreview);
			GameData.current_gamedata.AddCoin(-GameData.current_gamedata.CarUnlockCostCoin[UIController.current_uicontroller.CarOnPreview]);
			// After the unlock, the preview, upgrade and lock panels are redrawn so the car shows
			// as owned.
			UIController.current_uicontroller.UpdateCarPreviewUI (UIController.current_uicontroller.CarOnPreview);
			UIController.current_uicontroller.UpdateCarUpgradeUI ();
			UIController.current_uicontroller.UpdateCarLocksUI();
		}
	}

	public void UnlockCarWithGasCan()
	{
		// Same flow as the coin unlock, but priced and paid in gas cans.
		if(GameData.current_gamedata.CollectedGasCan >= GameData.current_gamedata.CarUnlockCostGasCan[UIController.current_uicontroller.CarOnPreview])
		{
			GameData.current_gamedata.UnlockCar (UIController.current_uicontroller.CarOnPreview);
			GameData.current_gamedata.AddGasCan(-GameData.current_gamedata.CarUnlockCostGasCan[UIController.current_uicontroller.CarOnPreview]);
			UIController.current_uicontroller.UpdateCarPreviewUI (UIController.current_uicontroller.CarOnPreview);
			UIController.current_uicontroller.UpdateCarUpgradeUI ();
			UIController.current_uicontroller.UpdateCarLocksUI();
		}
	}



	/// <summary>
	/// Only delegates; any cost or level limits are left to GameData.
	/// </summary>
	public void UpgradeShield()
	{
		GameData.current_gamedata.UpgradeShieldLevel();
	}

	public void UpgradeMagnet()
	{
		GameData.current_gamedata.UpgradeMagnetLevel();
	}

	public void UpgradeSocerMultiplier()
	{
		GameData.current_gamedata.UpgradeScoreMultiplierLevel();
	}
}
