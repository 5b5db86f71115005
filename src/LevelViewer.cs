using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Scrolls the level: the objects it manages move left with Speed, those that leave the screen go
/// back to their pools, the level's objects spawn from the level data as they come into view, and
/// entering a level eases the game speed to the level's time scale.
/// Level data, Resources/Levels/level.txt, one entry a line (x is the distance along the level;
/// an object at x shows at screen x = x - viewerPosition):
///   level,x,timeScale[,bg]     a level starts at x; bg names the background it fades to
///   ground,x1,x2               ground from x1 to x2, a gap elsewhere
///   water,x1,x2                water from x1 to x2
///   obj,x,y,prefab             a pooled object spawned at x, y
///   note,x,y,prefab            a skill note spawned at x, y that flies in before it is the level's
///   goal,x                     the goal: the runner reaching it saves the tailers following
/// </summary>
public class LevelViewer : MonoBehaviour
{
	public static LevelViewer Self;

	public const float FullSpeed = 320f;

	/// <summary>
	/// Objects this far left of the screen are done with.
	/// </summary>
	private const float LeftEdge = -200f;

	/// <summary>
	/// Scroll speed in units per second of game time; 0 means paused.
	/// </summary>
	public float Speed = FullSpeed;

	/// <summary>
	/// Total distance scrolled.
	/// </summary>
	public float viewerPosition;

	/// <summary>
	/// Distance scrolled in the last frame.
	/// </summary>
	public float lastMoveStep;

	/// <summary>
	/// The goal's distance along the level; none when the level data names none.
	/// </summary>
	public float GoalX = float.MaxValue;

	private class Entry
	{
		public float x;
		public float y;
		public string prefab; // for a level: the background it names
		public bool note;
	}

	private List<GameObject> mManagedObjects = new List<GameObject>();
	private List<Entry> mLevels = new List<Entry>();
	private List<Entry> mObjects = new List<Entry>();
	private int mNextLevel;
	private int mNextObject;
	private CCRtLevel mLevel;

	private void Awake()
	{
		Self = this;
		Load("Levels/level");
	}

	private void Load(string path)
	{
		StringReader reader = Helper.LoadTextAsset(path);
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			string[] values = line.Split(',');
			if (values.Length < 2)
				continue;
			float x = float.Parse(values[1], CultureInfo.InvariantCulture);
			float value = values.Length > 2 ? float.Parse(values[2], CultureInfo.InvariantCulture) : 0f;
			switch (values[0])
			{
			case "level":
				mLevels.Add(new Entry { x = x, y = value, prefab = values.Length > 3 ? values[3] : null });
				break;
			case "ground":
				GroundManager.Self.AddGround(x, value);
				break;
			case "water":
				GroundManager.Self.AddWater(x, value);
				break;
			case "obj":
			case "note":
				mObjects.Add(new Entry { x = x, y = value, prefab = values[3], note = values[0] == "note" });
				break;
			case "goal":
				GoalX = x;
				break;
			}
		}
		mObjects.Sort((a, b) => a.x.CompareTo(b.x));
	}

	private void Update()
	{
		lastMoveStep = Speed * Time.deltaTime;
		viewerPosition += lastMoveStep;

		for (int i = mManagedObjects.Count - 1; i >= 0; --i)
		{
			GameObject go = mManagedObjects[i];
			// An object back in its pool, or gone, is no longer the level's.
			if (go == null || !go.activeInHierarchy)
			{
				mManagedObjects.RemoveAt(i);
				continue;
			}
			Vector3 position = go.transform.position;
			position.x -= lastMoveStep;
			go.transform.position = position;
			if (position.x < LeftEdge)
			{
				mManagedObjects.RemoveAt(i);
				CCSys.Unspawn(go);
			}
		}

		while (mNextLevel < mLevels.Count && mLevels[mNextLevel].x <= viewerPosition)
		{
			CCRtLevel level = new CCRtLevel();
			Entry entry = mLevels[mNextLevel++];
			level.timeScale = entry.y;
			if (entry.prefab != null && CCBackgroundSet.Self != null)
				CCBackgroundSet.Self.SetBackground(entry.prefab, 1f, null, Color.black);
			Character.Self.mSpeedControler.LevelChangedCallback(mLevel, level);
			mLevel = level;
		}

		while (mNextObject < mObjects.Count && mObjects[mNextObject].x <= viewerPosition + Screen.width)
		{
			Entry entry = mObjects[mNextObject++];
			GameObject go = CCSys.Spawn(entry.prefab, new Vector3(entry.x - viewerPosition, entry.y, 0f));
			if (entry.note)
				Launch(go);
			else
				MakeManaged(go);
		}
	}

	/// <summary>
	/// A skill note flies in a second on a curve down to the ground just ahead of the runner,
	/// bursting the hurdles it meets; its MoveEnd then makes it the level's, to be collected.
	/// </summary>
	private void Launch(GameObject note)
	{
		Vector3 p = note.transform.position;
		Vector3[] path = { p, new Vector3(p.x - 330f, p.y + 120f, p.z), new Vector3(300f, GroundManager.GroundY + 32f, p.z) };
		HOTween.To(note.transform, 1f, new TweenParms()
			.Prop("position", new PlugVector3Path(path, PathType.Curved))
			.OnComplete(note, "MoveEnd", null, SendMessageOptions.RequireReceiver));
	}

	/// <summary>
	/// The object scrolls with the level from now on.
	/// </summary>
	public void MakeManaged(GameObject go)
	{
		if (!mManagedObjects.Contains(go))
		{
			mManagedObjects.Add(go);
		}
	}

	/// <summary>
	/// The components of type T on the objects out on the level.
	/// </summary>
	public List<T> Managed<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject go in mManagedObjects)
		{
			T component = go != null && go.activeInHierarchy ? go.GetComponent<T>() : null;
			if (component != null)
				found.Add(component);
		}
		return found;
	}

	/// <summary>
	/// The object no longer scrolls with the level; it moves itself.
	/// </summary>
	public void MakeUnmanaged(GameObject go)
	{
		mManagedObjects.Remove(go);
	}
}
