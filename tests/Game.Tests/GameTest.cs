using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, empty pools and loaded tables, with the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter Log = new StringWriter();

	protected GameTest()
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		CCSys.pools.Clear();
		// The account is read again, as a pick may have changed it.
		typeof(Account).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(Log);
		LoadTables();
	}

	protected static string LoadTables()
	{
		if (!SysTable.loaded)
			ForgetTables();
		return SysTable.Load();
	}

	protected static void ForgetTables()
	{
		SysTable.loaded = false;
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Step();
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}
}
