/*
 * Spawns one pooled object per non-empty cell of a row-major grid of resource ids, placing cells
 * 32 units apart with rows going up from the base position.
 */
using UnityEngine;

[System.Serializable]
public class CCShape : ScriptableObject
{
	public int[] data;
	public int sizeX = 1;
	public int sizeY = 1;
	
	public int At(int x, int y)
	{
		// Out-of-grid coordinates give -1, which Spawn treats as an empty cell; with sizeX 3,
		// (1,2) reads data[7].
		if(x < 0 || sizeX <= x || sizeY <= y || y < 0) return -1;
		return data[x + y * sizeX];
	}

	public void Spawn(float baseX, float baseY, int maxSizeX = 0)
	{
		if(0 < maxSizeX)
		{
			// With maxSizeX 5 and sizeX 3, the shape shifts right by one 32-unit cell, centring
			// it.
			baseX += ((float)maxSizeX - sizeX) * 0.5f * 32f;
		}
		
		Vector3 pos = new Vector3(baseX, baseY, 0);
		
		for(int i = 0; i < sizeY; ++i)
		{
			pos.x = baseX;
			
			for(int j = 0; j < sizeX; ++j)
			{
				int sid = At(j,i);
				if(sid != -1)
				{
					CCResourceRecord record = CCResourceDB.GetRecord(sid);
					if(null != record)
					{
						GameObject newObj = CCSys.Spawn(record.modelName, pos);
						if(null != newObj)
						{
							if(LevelViewer.Self != null)
								LevelViewer.Self.MakeManaged(newObj);
						}
						else
						{
							CCDebug.LogError(string.Format("Prefab '{0}' is missing", record.modelName));
						}
					}
					else
					{
						CCDebug.LogError(string.Format("Wrong resource sid '{0}'", sid));
					}
				}
				
				pos.x += 32f;
			}
			
			pos.y += 32f;
		}
	}
}
