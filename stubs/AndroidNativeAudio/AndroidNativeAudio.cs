// Stands in for the Android Native Audio plugin (global static class AndroidNativeAudio): makePool,
// load → file id, play(id, ...) → stream id, unload, releasePool. No sound device: each play is
// recorded as "native sound: <file name without folder and extension>".
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AndroidNativeAudio
{
	static readonly Dictionary<int, string> files = new Dictionary<int, string>();
	static int nextFileId = 1, nextStreamId = 1;
	static AndroidNativeAudio() { EngineHost.OnReset += files.Clear; }

	public static void makePool(int maxStreams = 16) { }

	public static int load(string audioFile, bool usePersistentDataPath = false, System.Action<int> callback = null)
	{
		int id = nextFileId++;
		files[id] = Path.GetFileNameWithoutExtension(audioFile);
		callback?.Invoke(id);
		return id;
	}

	public static int play(int fileID, float leftVolume = 1, float rightVolume = -1, int priority = 1, int loop = 0, float rate = 1)
	{
		if (!files.TryGetValue(fileID, out var name)) return -1;
		EngineHost.Record("native sound: " + name);
		return nextStreamId++;
	}

	public static bool unload(int fileID) => files.Remove(fileID);

	public static void releasePool() { }
}
