using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a reset engine and ends by checking that no script threw.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		Host.Printer = null;
	}

	public virtual void Dispose()
	{
		Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Log.FindAll(l => l.Contains("EXCEPTION"))));
	}
}
