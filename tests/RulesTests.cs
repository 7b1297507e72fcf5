/*
 * These checks build Storage and drive GameManager directly on new GameObjects instead of through
 * typed commands. The assembly attribute runs the tests one at a time, because they share static
 * state such as GameManager's game state and the one running host.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The storage and game-state rules the jobs rest on, through the scripts' own classes on GameObjects.
public class RulesTests
{
	static Storage NewStorage(int capacity, int typeCount = -1)
	{
		// Each call makes a fresh GameObject, so no amounts carry over between tests.
		Storage storage = new GameObject("storage").AddComponent<Storage>();
		storage.maxCapacity = capacity;
		storage.resourceTypeCount = typeCount;
		return storage;
	}

	[Fact]
	public void AddingOverCapacityKeepsTheRestInTheItem()
	{
		Storage storage = NewStorage(5);
		var item = new ResourceItem(ResourceType.Wood, 8);
		// Adding 8 wood to a capacity of 5 stores 5 and returns false, and the 3 that did not fit
		// stay in the item.
		Assert.False(storage.AddResource(item));
		Assert.Equal(5, storage.GetTotalResourceAmount(ResourceType.Wood));
		Assert.Equal(3, item.amount);
		Assert.True(storage.IsFull());
	}

	[Fact]
	public void ResourceTypeLimitRefusesANewType()
	{
		Storage storage = NewStorage(10, 1);
		Assert.True(storage.AddResource(new ResourceItem(ResourceType.Wood, 2)));
		Assert.False(storage.AddResource(new ResourceItem(ResourceType.Stone, 2)));
		// Wood is already held, so more wood passes the one-kind limit while stone does not.
		Assert.True(storage.AddResource(new ResourceItem(ResourceType.Wood, 2)));
		Assert.Equal(0, storage.GetTotalResourceAmount(ResourceType.Stone));
		Assert.Equal(4, storage.GetTotalResourceAmount(ResourceType.Wood));
	}

	[Fact]
	public void GetResourceTakesWhatIsAskedOrAllThatIsLeft()
	{
		Storage storage = NewStorage(10);
		storage.AddResource(new ResourceItem(ResourceType.Ore, 3));
		Assert.Equal(2, storage.GetResource(ResourceType.Ore, 2).amount);
		Assert.Equal(1, storage.GetTotalResourceAmount(ResourceType.Ore));
		Assert.Null(storage.GetResource(ResourceType.Food, 1));
	}

	[Fact]
	public void TradeResourcesMovesAndDestroysTheEmptiedStorage()
	{
		Storage from = NewStorage(10), to = NewStorage(10);
		from.AddResource(new ResourceItem(ResourceType.Stone, 4));
		Assert.True(to.TradeResources(to, from, new ResourceItem(ResourceType.Stone, 4), true));
		Assert.Equal(4, to.GetTotalResourceAmount(ResourceType.Stone));
		// Unity destroys objects at the end of a frame, so the emptied source is gone only after
		// one step. After that, Unity's overloaded == reports it as null.
		Engine.Step(Host.FrameTime);
		Assert.True(from == null);
		// A source holding no stone makes the trade fail.
		Assert.False(to.TradeResources(to, NewStorage(10), new ResourceItem(ResourceType.Stone, 1)));
	}

	[Fact]
	public void LoadoutAndTargetingHoldUnlessForced()
	{
		// Forcing Default first clears whatever state an earlier test left in the static game
		// state.
		GameManager.SetGameState(GameState.Default, true);
		GameManager.SetGameState(GameState.Loadout);
		GameManager.SetGameState(GameState.Build);
		Assert.Equal(GameState.Loadout, GameManager.GetGameState());
		GameManager.SetGameState(GameState.TargetingAbillity, true);
		GameManager.SetGameState(GameState.Default);
		Assert.Equal(GameState.TargetingAbillity, GameManager.GetGameState());
		GameManager.SetGameState(GameState.Default, true);
		GameManager.SetGameState(GameState.Build);
		Assert.Equal(GameState.Build, GameManager.GetGameState());
		GameManager.SetGameState(GameState.Default, true);
	}
}
