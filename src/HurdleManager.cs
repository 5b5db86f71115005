/*
 * Keeps the list of live hurdles, which each Hurdle adds itself to on Spawn and leaves when
 * unspawned, hit or pulled by a UFO; Hit returns the first listed hurdle whose box overlaps the
 * given box, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using Json = System.Collections.Generic.Dictionary<string,object>;

public class HurdleManager
{
	
	public static HurdleManager	Self;
	
	private List<Hurdle> mHurdles = new List<Hurdle> ();
	
	public HurdleManager ()
	{
		Self = this;
	}
	
	public void Add (Hurdle hurdle)
	{
		mHurdles.Add (hurdle);
	}
	

	public void Remove (Hurdle hurdle)
	{
		mHurdles.Remove (hurdle);
	}
	
	public void Clear ()
	{
		mHurdles.Clear ();
	}
	
	public Hurdle Hit (Vector3 center, Vector3 size)
	{
		for (int i=0; i<mHurdles.Count; i++)
		{
			Hurdle hurdle = mHurdles [i];
			
			if (hurdle.Hit (center, size))
			{
				return hurdle;
			}
		}
		
		return null;
	}
}
