// Stands in for the SocialConnector plugin (the native share sheet), as the game calls it: a global
// class with Share(text, url, imagePath). No sheet opens: it records "share: <text> <url> <image>".
using System;
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url = null, string textureUrl = null)
	{
		EngineHost.Record(("share: " + string.Join(" ", Array.FindAll(new[] { text, url, textureUrl }, s => !string.IsNullOrEmpty(s)))).TrimEnd());
	}
}
