/*
 * Singleton service plugged into the base init and deinit sequence, adding no behaviour of its
 * own.
 */
using UnityEngine;

public class DebugManager : BaseSingletonObject
{
	public DebugManager()
	{
	}

	~DebugManager()
	{

	}

	protected override void InitInternal()
	{
		base.InitInternal();
	}

	protected override void DeinitInternal()
	{
		base.DeinitInternal();
	}
}
