/*
 * Every method is empty; calls to the string Log overload are also omitted unless TEST_DEBUG is
 * defined.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RenlavioTestDebug
{
	[Conditional("TEST_DEBUG")]
	public static void Log(string str)
	{
	}

	public static void Log(object obj)
	{
	}

	public static void LogError(string str)
	{
	}

	public static void LogWarning(string str)
	{
	}

	public static void LogWarning(object obj)
	{
	}
}
