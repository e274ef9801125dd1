/*
 * Both methods have empty bodies, so calls to them do nothing.
 */
using UnityEngine;

public class FileLog
{
	public static void Clear()
	{ }
	public static void Log(string str)
	{ }
}
