using System;
using Badumna.Match;

/// <summary>
/// Calls a [Replicable] method of an entity on that entity's copies on the other peers, through the
/// current match. Offline the calls to the others go nowhere; the calls to all still run here.
/// </summary>
public static class RPCController
{
	static Match CurrentMatch
	{
		get { return Network.OnlineMode ? Matchmaking.currentMatch : null; }
	}
	
	public static void CallMethodOnOthers(Action method)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method);
		}
	}
	
	public static void CallMethodOnOthers<T1>(Action<T1> method, T1 a1)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method, a1);
		}
	}
	
	public static void CallMethodOnOthers<T1, T2>(Action<T1, T2> method, T1 a1, T2 a2)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method, a1, a2);
		}
	}
	
	public static void CallMethodOnOthers<T1, T2, T3>(Action<T1, T2, T3> method, T1 a1, T2 a2, T3 a3)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method, a1, a2, a3);
		}
	}
	
	public static void CallMethodOnOthers<T1, T2, T3, T4>(Action<T1, T2, T3, T4> method, T1 a1, T2 a2, T3 a3, T4 a4)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method, a1, a2, a3, a4);
		}
	}
	
	public static void CallMethodOnOthers<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> method, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5)
	{
		if (CurrentMatch != null)
		{
			CurrentMatch.CallMethodOnReplicas(method, a1, a2, a3, a4, a5);
		}
	}
	
	public static void CallMethodOnAll(Action method)
	{
		method();
		CallMethodOnOthers(method);
	}
	
	public static void CallMethodOnAll<T1>(Action<T1> method, T1 a1)
	{
		method(a1);
		CallMethodOnOthers(method, a1);
	}
	
	public static void CallMethodOnAll<T1, T2>(Action<T1, T2> method, T1 a1, T2 a2)
	{
		method(a1, a2);
		CallMethodOnOthers(method, a1, a2);
	}
}
