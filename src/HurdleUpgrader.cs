/*
 * Each frame, checks a fixed box offset from this object against HurdleManager's hurdles. Without
 * Drop it turns a found hurdle into a coin or candy shape. With Drop it scatters the hurdle's
 * table-defined coin or candy items and removes it without adding score.
 */
using UnityEngine;

public class HurdleUpgrader : MonoBehaviour
{
	
	private	Transform	Transform;
	public	Vector3		CenterOffset;
	public	Vector3		Size;
	public	bool		Drop;
	public	bool		UseCoin = true;

	void Awake ()
	{
		Transform = transform;
		Transform.position = Vector3.zero;
		// Awake replaces any inspector values, so the box is always this offset and size.
		CenterOffset = new Vector3 (100.0f, -300.0f, 0.0f);
		Size = new Vector3 (100.0f, 600.0f, 0.0f);
	}
	
	void Update ()
	{
		// Only the first overlapping hurdle is handled per frame; any others are caught on later
		// frames.
		Hurdle hurdle = HurdleManager.Self.Hit (Transform.position + CenterOffset, Size);
		

		if (hurdle != null) {
			if (!Drop) {
				if (UseCoin) {
					// If the table names no known shape, nothing is unspawned, so the hurdle stays
					// listed and is found again next frame.
					hurdle.ChangeToCoinShape ();
				} else {
					hurdle.ChangeToCandyShape ();
				}
			} else {
				Vector3 position = hurdle.Center;
				position.z = -10f;

				if (UseCoin) {
					SysTable.ITEM item = SysTable.Get<SysTable.ITEM> (hurdle.mData.hurdle_dropcoinid);
					for (int i = 0; i < hurdle.mData.hurdle_dropcoin; i++) {
						GameObject obj = CCSys.Spawn (item.PrefabName, position);
						obj.transform.position = position;
					
						DropItem dropItem = obj.GetComponent<DropItem>();
						dropItem.mDirection = UnityEngine.Random.Range (-0.5f, 0.2f);
						dropItem.mJumpPowor = UnityEngine.Random.Range (5.3f, 5.4f);
						dropItem.mLimitY = GroundManager.GroundY;
						dropItem.Drop (false);					
					}
				} else {
					SysTable.ITEM item = SysTable.Get<SysTable.ITEM> (hurdle.mData.hurdle_dropcandyid);
					for (int i = 0; i < hurdle.mData.hurdle_dropcandy; i++) {
						GameObject obj = CCSys.Spawn (item.PrefabName, position);
						obj.transform.position = position;
					
						DropItem dropItem = obj.GetComponent<DropItem>();
						dropItem.mDirection = UnityEngine.Random.Range (-0.5f, 0.2f);
						dropItem.mJumpPowor = UnityEngine.Random.Range (5.3f, 5.4f);
						dropItem.mLimitY = GroundManager.GroundY;
						dropItem.Drop (false);					
					}
				}



				// BoomNoItem unspawns the hurdle and plays its burst effect but gives no score.
				hurdle.BoomNoItem ();
			}
		}
	}
	
	public void Active (bool active)
	{
		gameObject.SetActive (active);
	}
}
