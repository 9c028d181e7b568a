using System;
using System.Globalization;
using System.IO;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Does the host's part: binds the wraps, hands a DelayHide to the script, runs it, then plays
/// frames for the given number of seconds and tells whether the object was hidden.
/// </summary>
public static class Program
{
	// 64 frames a second, a length that floats hold exactly, so the times add up without drift.
	const float Frame = 1f / 64;

	public static void Main(string[] args)
	{
		LuaState L = new LuaState();
		LuaBinder.Bind(L);
		GameObject panel = new GameObject("Panel");
		L["delayHide"] = panel.AddComponent<DelayHide>();
		L.DoString(File.ReadAllText(args[0]));
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0;
		float played = 0;
		while (played < seconds && panel.activeSelf)
		{
			GameObject.PlayFrame(Frame);
			played += Frame;
		}
		Console.WriteLine(panel.activeSelf ? "Panel still shown after {0} s" : "Panel hidden after {0} s", played);
	}
}
