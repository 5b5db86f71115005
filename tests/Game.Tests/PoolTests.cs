/*
 * Tests CCSys pools. Spawn places an object by its resource record, and Unspawn returns it for
 * reuse, last returned first. CountingPoolable counts how often each hook runs. ReservePool makes
 * idle objects in advance, and WarmUpBegin and WarmUpEnd show idle objects and hide them again.
 */
using UnityEngine;
using Xunit;

public class PoolTests : GameTest
{
	[Fact]
	public void SpawnPlacesByTheResourceRecord()
	{
		// The z of 9 passed in is replaced by the record's depth, and x moves by 16 from 100.
		GameObject coin = CCSys.Spawn("item_coin", new Vector3(100f, 50f, 9f));

		Assert.True(coin.activeSelf);
		Assert.Equal("item_coin", coin.name);
		// item_coin's record: z 4, a centre pivot one cell wide.
		Assert.Equal(116f, coin.transform.position.x);
		Assert.Equal(50f, coin.transform.position.y);
		Assert.InRange(coin.transform.position.z, 4f, 4.99f);
	}

	[Fact]
	public void PoolReusesTheLastReturnedObjectAndRunsEachHookOnce()
	{
		GameObject a = CCSys.Spawn("test_counter");
		GameObject b = CCSys.Spawn("test_counter");
		int callbacks = 0;
		GameObject c = CCSys.Spawn("test_counter", Vector3.zero, Quaternion.identity, go => callbacks++);

		CCSys.Unspawn(c);
		// A second Unspawn of the same object fails and does not run the unspawn hook again.
		Assert.False(CCSys.FindPool("test_counter").Unspawn(c));
		CCSys.Unspawn(a);

		// The spawn callback runs only for the spawn it was passed to.
		Assert.Equal(1, callbacks);
		Assert.False(a.activeSelf);
		// a was returned last, so it comes back first; c follows.
		Assert.Same(a, CCSys.Spawn("test_counter"));
		Assert.Same(c, CCSys.Spawn("test_counter"));
		CountingPoolable counts = c.GetComponent<CountingPoolable>();
		// c was made once, spawned twice and unspawned once.
		Assert.Equal(new[] { 1, 2, 1 }, new[] { counts.inits, counts.spawns, counts.unspawns });
		Assert.Equal(3, CCSys.FindPool("test_counter").numActives);
		Assert.True(b.activeSelf);
	}

	[Fact]
	public void ReservedObjectsAreOnlyInitialised()
	{
		CCSys.ReservePool("test_counter", 3);
		CCPool pool = CCSys.FindPool("test_counter");

		// Reserved objects wait inactive in the available list; only their init hook has run.
		Assert.Equal(3, pool.numAvailables);
		foreach (GameObject go in pool.all)
		{
			CountingPoolable counts = go.GetComponent<CountingPoolable>();
			Assert.False(go.activeSelf);
			Assert.Equal(new[] { 1, 0, 0 }, new[] { counts.inits, counts.spawns, counts.unspawns });
		}
	}

	[Fact]
	public void WarmUpShowsIdleObjectsWithPoolingAndCollisionsOff()
	{
		CCSys.ReservePool("item_coin", 2);
		CCPool pool = CCSys.FindPool("item_coin");

		// While warming up, idle objects are active but their Item and Collider are off, so they
		// do not act; WarmUpEnd hides them and turns both back on.
		CCSys.WarmUpBegin();
		Assert.True(pool.available[0].activeSelf);
		Assert.False(pool.available[0].GetComponent<Item>().enabled);
		Assert.False(pool.available[1].GetComponent<Collider>().enabled);

		CCSys.WarmUpEnd();
		Assert.False(pool.available[0].activeSelf);
		Assert.True(pool.available[1].GetComponent<Item>().enabled);
		Assert.True(pool.available[1].GetComponent<Collider>().enabled);
	}
}
