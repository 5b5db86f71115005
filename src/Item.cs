using UnityEngine;

/// <summary>
/// Pooled collectible of the level.
/// </summary>
public class Item : CCPoolable
{
	public Transform Transform;

	/// <summary>
	/// Centre of the pickup box, from the position.
	/// </summary>
	protected Vector3 CenterOffset;

	/// <summary>
	/// Half extents of the pickup box.
	/// </summary>
	protected Vector3 Size;

	/// <summary>
	/// The pickup box is taken from the collider, if there is one.
	/// </summary>
	protected virtual void Awake()
	{
		Transform = transform;

		if (collider != null)
		{
			CenterOffset = collider.bounds.center - Transform.position;
			Size = collider.bounds.extents;
		}
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Collected by the runner.
	/// </summary>
	public virtual void Hit()
	{
	}

	/// <summary>
	/// True when a scatter drop starts, false when it settles.
	/// </summary>
	public void Drop(bool dropping)
	{
	}

	/// <summary>
	/// Plays the drop effect.
	/// </summary>
	public void SetDropFX()
	{
	}
}
