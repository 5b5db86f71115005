/*
 * Places a grid-shaped group of objects in a scrolling level. SpawnShape forwards to the scene's
 * instance, which walks the shape's cells, looks up each id in CCResourceDB and calls Spawn at 32
 * units per cell. A zero delay spawns at once. Otherwise a Pawn is queued, and Update counts down
 * its delay while shifting it left by the level's last move step, so it appears where scrolling
 * has carried that spot. Each spawned object is handed to LevelViewer and plays its "appear"
 * animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeSpawner : MonoBehaviour {

    /// <summary>
    /// Pending delayed spawns, removed as they fire.
    /// </summary>
    private List<Pawn> pawns = new List<Pawn>();

    public enum Pattern
    {
		OneCue = 0,
		BottomToTop = 1,
		TopToBottom = 2,
		LeftToRight = 3,
		RightToLeft = 4,
		ScrewUp = 5,
		ScrewDown = 6,
		ScrewLeft = 7,
        ScrewRight = 8,
		Random = 9,
    }

    public class Pawn
    {
        public CCResourceRecord resource;
        public float x;
        public float y;
        public float spawnDelay;
        public float delay;
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; SpawnShape needs a live instance.
    /// </summary>
    private static ShapeSpawner instance = null;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public static void SpawnShape(CCShape shape, float x, float y, int maxSizeX, Pattern pattern)
    {
        instance._SpawnShape(shape, x, y, maxSizeX, pattern);
    }

    public void _SpawnShape(CCShape shape, float x, float y, int maxSizeX, Pattern pattern)
    {
        if (maxSizeX > 0)
        {
            // Example: with maxSizeX 5 and sizeX 3, x shifts by (5 - 3) * 0.5 * 32 = 32, centering
            // the shape in the wider span.
            x += ((float)maxSizeX - shape.sizeX) * 0.5f * 32f;
        }

        // The pattern argument is overwritten here, so every call runs the OneCue branch below.
        pattern = Pattern.OneCue;

        switch (pattern)
        {
            case Pattern.OneCue:
				for (int ii=0; ii<shape.sizeY; ++ii) {
					for (int jj=0; jj<shape.sizeX; ++jj) {
						// At takes the column then the row. An id of -1 marks an empty cell, and
						// ids with no record are skipped.
						int id = shape.At (jj, ii);
						if (id != -1) {
							CCResourceRecord resource = CCResourceDB.GetRecord (id);
							if (resource != null) {
								Spawn (resource, x + jj * 32f, y + ii * 32f, 0);
							}
						}
					}
				}
                break;

            case Pattern.BottomToTop:
				for (int ii=0; ii<shape.sizeY; ++ii) {
					for (int jj=0; jj<shape.sizeX; ++jj) {
						int id = shape.At (jj, ii);
						if (id != -1) {
							CCResourceRecord resource = CCResourceDB.GetRecord (id);
							if (resource != null) {
								// Example: with sizeY 4, row 3 gets a delay of 0 and row 0 gets
								// 0.21 s.
								Spawn (resource, x + jj * 32f, y + ii * 32f, (shape.sizeY - ii - 1) * 0.07f);
							}
						}
					}
				}
                break;

            case Pattern.TopToBottom:
				for (int ii=0; ii<shape.sizeY; ++ii) {
					for (int jj=0; jj<shape.sizeX; ++jj) {
						int id = shape.At (jj, ii);
						if (id != -1) {
							CCResourceRecord resource = CCResourceDB.GetRecord (id);
							if (resource != null) {
								// Row 0 spawns at once, and each later row follows 0.07 s after
								// the one before it.
								Spawn (resource, x + jj * 32f, y + ii * 32f, ii * 0.07f);
							}
						}
					}
				}
                break;

            case Pattern.LeftToRight:
                break;

            case Pattern.RightToLeft:
                break;

            case Pattern.ScrewUp:
                for (int ii = 0; ii < shape.sizeY; ++ii)
                {
                    for (int jj = 0; jj < shape.sizeX; ++jj)
                    {
                        int id = shape.At(jj, ii);
                        if (id != -1)
                        {
                            CCResourceRecord resource = CCResourceDB.GetRecord(id);
                            if (resource != null)
                            {
                                // Adds 0.005 s per column to the row delay. Example: with sizeY 3,
                                // row 0 column 2 waits 2 * 0.07 + 0.01 = 0.15 s.
                                Spawn(resource, x + jj * 32f, y + ii * 32f, (shape.sizeY - ii-1) * 0.07f + jj * 0.005f);
                            }
                        }
                    }
                }
                break;

            case Pattern.ScrewDown:	break;
            case Pattern.ScrewLeft:	break;
            case Pattern.ScrewRight: break;
        }
    }

    public void Spawn(CCResourceRecord resource, float x, float y, float spawnDelay)
    {
        if (spawnDelay <= 0.0f)
        {
            _Spawn(resource, x, y);
        }
        else
        {
            Pawn pawn = new Pawn();
            pawn.resource = resource;
            pawn.x = x;
            pawn.y = y;
            pawn.spawnDelay = spawnDelay;
            // spawnDelay keeps the original value, and delay is the counter that Update decreases.
            pawn.delay = spawnDelay;
            pawns.Add(pawn);
        }
    }

	void Update () 
    {
        ///-----------------------------
        /// Pawn Update
        ///-----------------------------
        for (int ii = pawns.Count - 1; ii >= 0; --ii)
        {
            Pawn pawn = pawns[ii];
            // Keeps the pending spawn fixed relative to the scrolling level.
            pawn.x -= LevelViewer.Self.lastMoveStep;
            pawn.delay -= Time.deltaTime;
            if (pawn.delay <= 0)
            {
                _Spawn(pawn.resource, pawn.x, pawn.y);
                pawns.RemoveAt(ii);
            }
        }
	}

    private void _Spawn(CCResourceRecord resource, float x, float y)
    {
        Vector3 pos = new Vector3(x, y, 0f);
        // If the spawn returns null, nothing else happens.
        GameObject go = CCSys.Spawn(resource.modelName, pos);
        if (go != null)
        {
            if (LevelViewer.Self != null)
                LevelViewer.Self.MakeManaged(go);

            SpriteAnimatable animatable = go.GetComponent<SpriteAnimatable>();
            if (animatable != null)
            {
                animatable.PlayAnimation("appear", false);
            }
        }
    }
}
