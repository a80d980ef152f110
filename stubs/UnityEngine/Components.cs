// Stand-in for the Unity engine's rendering, camera, asset and sound members that the game's
// scripts call: Camera, RectTransformUtility, Renderer, SpriteRenderer, Canvas, Sprite, Texture,
// Texture2D (real blank PNGs), TextAsset, Animator, ParticleSystem, AudioSource, AudioClip.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {

public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }

/// <summary>Orthographic: world (0,0) at the screen centre (plus the camera's x,y), 100 pixels a unit.</summary>
public sealed class Camera : Behaviour {
	/// <summary>
	/// The scale is fixed at 100 pixels per world unit. This camera has no orthographicSize or
	/// perspective mode, while a Unity camera's mapping depends on its projection settings.
	/// </summary>
	public const float PixelsPerUnit = 100f;
	/// <summary>First live active object tagged "MainCamera" or named "Main Camera" with an enabled Camera.</summary>
	public static Camera main => EngineHost.live.Where(g => !g.destroyed && g.activeInHierarchy && (g.tag == "MainCamera" || g.name == "Main Camera"))
		.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	public Vector3 ScreenToWorldPoint(Vector3 p) {
		var c = transform.position;
		return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z + c.z);
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		var c = transform.position;
		return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
	}
}

public static class RectTransformUtility {
	public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
}

public class Renderer : Component {
	[field: SerializeField] public int sortingOrder { get; set; }
}

public sealed class SpriteRenderer : Renderer {
	[field: SerializeField] public Sprite sprite { get; set; }
	[field: SerializeField] public Color color { get; set; } = Color.white;
}

public sealed class Canvas : Behaviour {
	[field: SerializeField] public int sortingOrder { get; set; }
}

public class Texture : Object {
	public virtual int width { get; set; }
	public virtual int height { get; set; }
}

public sealed class Texture2D : Texture {
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
	public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
	/// <summary>
	/// This body is empty. Unity's ReadPixels copies pixels from the active render target, so here
	/// the texture stays blank and EncodeToPNG gives only a transparent image of its size.
	/// </summary>
	public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
	public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	/// <summary>A real blank PNG of the texture's size.</summary>
	public byte[] EncodeToPNG() => Png.Blank(width, height);
	/// <summary>Takes the size from a PNG header.</summary>
	public bool LoadImage(byte[] data) {
		// Only PNG data is accepted, and only its size is read. Unity's LoadImage also takes JPG
		// data and decodes the pixels.
		if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
		width = Png.BE(data, 16); height = Png.BE(data, 20);
		return true;
	}
}

public sealed class Sprite : Object {
	/// <summary>
	/// The rect, pivot and pixelsPerUnit are ignored here. Unity cuts the sprite from that area of
	/// the texture.
	/// </summary>
	public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
		new Sprite { name = texture != null ? texture.name : "" };
}

public class TextAsset : Object {
	readonly byte[] data;
	internal TextAsset(byte[] bytes) { data = bytes; }
	public string text { get { int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(data, skip, data.Length - skip); } }
	public override string ToString() => text;
}

public sealed class AudioClip : Object {
}

/// <summary>Records "sound: clip name" when a clip plays.</summary>
public sealed class AudioSource : Behaviour {
	public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) EngineHost.Record("sound: " + c.name); }
}

public struct AnimatorStateInfo {
	public float normalizedTime { get; internal set; }
}

/// <summary>One 1 s state: normalizedTime = seconds since it was enabled / 1 s.</summary>
public sealed class Animator : Behaviour {
	float startTime;
	internal override void EngineEnable() => startTime = Time.time;
	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = Time.time - startTime };
	/// <summary>
	/// This body is empty. Unity stores the parameter for the controller's transitions.
	/// </summary>
	public void SetInteger(string name, int value) { }
}

/// <summary>Plays on awake; alive while playing, for 1 s.</summary>
public sealed class ParticleSystem : Component {
	[SerializeField] internal int m_MaxParticles = 1000;
	[SerializeField] internal bool m_PlayOnAwake = true;
	[SerializeField] internal float m_Duration = 1f;
	bool playing;
	float startTime;
	public struct MainModule {
		readonly ParticleSystem ps;
		internal MainModule(ParticleSystem ps) { this.ps = ps; }
		public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
	}
	public MainModule main => new MainModule(this);
	internal override void EngineAwake() { if (m_PlayOnAwake) Play(); }
	public void Play() { playing = true; startTime = Time.time; }
	public bool isPlaying => playing && Time.time - startTime < m_Duration;
	/// <summary>
	/// Here this equals isPlaying. Unity's IsAlive stays true while emitted particles live on after
	/// emission ends.
	/// </summary>
	public bool IsAlive() => isPlaying;
}

internal static class Png {
	static uint[] crcTable;
	internal static int BE(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
	static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
	/// <summary>A fully transparent RGBA PNG of w x h.</summary>
	internal static byte[] Blank(int w, int h) {
		w = Math.Max(1, w); h = Math.Max(1, h);
		var ms = new MemoryStream();
		ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
		var ihdr = new MemoryStream();
		WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
		ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
		Chunk(ms, "IHDR", ihdr.ToArray());
		var raw = new MemoryStream();
		using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) { var row = new byte[1 + w * 4]; for (int y = 0; y < h; y++) z.Write(row); }
		Chunk(ms, "IDAT", raw.ToArray());
		Chunk(ms, "IEND", new byte[0]);
		return ms.ToArray();
	}
	static void Chunk(Stream s, string type, byte[] data) {
		var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		WriteBE(s, (uint)data.Length);
		s.Write(td);
		WriteBE(s, Crc(td));
	}
	static uint Crc(byte[] b) {
		if (crcTable == null) {
			var t = new uint[256];
			for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			crcTable = t;
		}
		uint crc = 0xFFFFFFFFu;
		foreach (var x in b) crc = crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
		return crc ^ 0xFFFFFFFFu;
	}
}
}
