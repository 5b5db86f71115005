using UnityEngine;

/// <summary>
/// One wood chip laid by a WoodchipTailer's skill. It appears after its delay and gives itself
/// back to its tailer when done.
/// </summary>
public class Woodchip : CCPoolable
{
	private float mDeleyTime;
	private WoodchipTailer mTailer;

	public void SetDeleyTime(float deleyTime)
	{
		mDeleyTime = deleyTime;
	}

	public void SetTailer(WoodchipTailer tailer)
	{
		mTailer = tailer;
	}

	public void InFever()
	{
	}

	public void OutFever()
	{
	}
}
