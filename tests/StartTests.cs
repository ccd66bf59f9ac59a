/*
 * Checks that a first launch loads scene 1 into the main menu with the starting grant, a full
 * tank, only car 0 unlocked and the first-launch gifts screen showing.
 */
using UnityEngine;
using Xunit;
using State = GameController.GameState;

public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchReachesTheMenuOfSceneOneWithTheStartingGrant()
	{
		Launch();

		Assert.Equal(1, Engine.LoadedScene);
		Assert.Equal(State.mainMenu, CurrentState);
		// Coins, head starts, gas cans, upgrade tokens and barrels, in that order.
		Assert.Equal(new[] { 3000, 2, 5, 10, 1 }, new[] { Data.CollectedCoins, Data.CollectedHeadStart, Data.CollectedGasCan, Data.CollectedUpgradeToken, Data.CollectedBarrel });
		Assert.Equal(100f, Data.AvailableGasInTank);
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Data.UnlockedCar);
		Assert.True(Active("FirstLaunchGiftsUI"));
	}
}
