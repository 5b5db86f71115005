using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled collectible of the level. While enabled, the runner collects it on touch: its ITEM row
/// adds its points, coins, fever and candy, and an ACTION row starts the mode it names. Within the
/// runner's magnet reach it flies to the runner, unless it is being dropped.
/// </summary>
public class Item : SpriteAnimatable
{
	/// <summary>
	/// Speed of an item the magnet pulls, in units a second.
	/// </summary>
	private const float PullSpeed = 960f;

	/// <summary>
	/// The items out of their pools, for the partner's PointUpgrader.
	/// </summary>
	public static List<Item> Spawned = new List<Item>();

	/// <summary>
	/// The ITEM row of this prefab.
	/// </summary>
	public int ID = 1;

	public Transform Transform;

	/// <summary>
	/// Raised by a PointUpgrader: collected, the item gives its points twice.
	/// </summary>
	public bool PointUp;

	/// <summary>
	/// Centre of the pickup box, from the position.
	/// </summary>
	protected Vector3 CenterOffset;

	/// <summary>
	/// Half extents of the pickup box.
	/// </summary>
	protected Vector3 Size;

	private bool mIsDropping;
	private bool mIsPulled;

	/// <summary>
	/// The pickup box is taken from the collider, if there is one.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		Transform = transform;

		if (collider != null)
		{
			CenterOffset = collider.bounds.center - Transform.position;
			Size = collider.bounds.extents;
		}
	}

	public override void Spawn()
	{
		enabled = true;
		mIsDropping = false;
		mIsPulled = false;
		PointUp = false;
		Spawned.Add(this);
	}

	/// <summary>
	/// A drop still under way ends with the item.
	/// </summary>
	public override void Unspawn()
	{
		Spawned.Remove(this);
		DropItem drop = GetComponent<DropItem>();
		if (drop != null)
			drop.enabled = false;
	}

	protected override void Update()
	{
		// A dying runner collects nothing.
		Character runner = Character.Self;
		if (runner.mDeadControler.IsIng)
			return;

		Vector3 center = Transform.position + CenterOffset;
		if (!mIsDropping && (mIsPulled || Vector3.Distance(center, runner.Center) < runner.mMagnetControler.Reach))
		{
			// From now on it flies by itself, not with the level.
			if (!mIsPulled)
			{
				mIsPulled = true;
				LevelViewer.Self.MakeUnmanaged(gameObject);
			}
			Vector3 way = runner.Center - center;
			way.z = 0f;
			float step = PullSpeed * Time.deltaTime;
			Transform.position += way.magnitude <= step ? way : way.normalized * step;
			center = Transform.position + CenterOffset;
		}

		if (runner.Hit(center, Size))
			Hit();
	}

	/// <summary>
	/// Overlap of the pickup box with the box at center with half extents size.
	/// </summary>
	public bool Overlaps(Vector3 center, Vector3 size)
	{
		Vector3 myCenter = Transform.position + CenterOffset;
		return Helper.Contains(myCenter - Size, myCenter + Size, center, size);
	}

	/// <summary>
	/// Collected by the runner.
	/// </summary>
	public virtual void Hit()
	{
		SysTable.ITEM row = SysTable.Get<SysTable.ITEM>(ID);
		Character runner = Character.Self;
		InGameManager.Self.Score += PointUp ? row.Point * 2 : row.Point;
		InGameManager.Self.Coin += row.Coin;
		runner.Status.CandyTime += row.CandyPowerCount;
		runner.mFeverControler.AddGauge(row.FeverCount);
		if (row.Type == SysTable.ITEM.TYPE.ACTION)
			runner.BeginItem(row);
		CCSys.Unspawn(gameObject);
	}

	/// <summary>
	/// True when a scatter drop starts, false when it settles; the magnet leaves a dropping item
	/// alone.
	/// </summary>
	public void Drop(bool dropping)
	{
		mIsDropping = dropping;
	}

	/// <summary>
	/// Plays the drop effect.
	/// </summary>
	public void SetDropFX()
	{
		FXManager.Instance.Play("fx/item_drop", Transform.position);
	}
}
