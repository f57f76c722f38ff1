/*
 * Writes a crash report to Unity's error log as one line: title, text, extra.
 */
using UnityEngine;

public class NorvitiaExceptionHandler
{
	public static NorvitiaExceptionHandler instance = new NorvitiaExceptionHandler();

	public void CrashLog(string title, string text, string extra)
	{
		Debug.LogError(title + ": " + text + " " + extra);
	}
}
