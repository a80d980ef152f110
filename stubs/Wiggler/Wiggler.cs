// Stands in for Fie.Utility.Wiggler (a small shake helper): Initialize(time, count, range) starts a
// shake of `count` wiggles over `time` seconds within ±range around the transform's local start
// point; UpdateWiggler(dt) moves it (dying out) and puts it back on the start point at the end.
using System;
using UnityEngine;

namespace Fie.Utility
{
	public class Wiggler
	{
		readonly Transform transform;
		Vector3 origin, range;
		float totalTime, elapsed;
		int count;
		bool wiggling;

		public Wiggler(Transform transform)
		{
			this.transform = transform;
			origin = transform.localPosition;
		}

		public void Initialize(float time, int count, Vector3 range)
		{
			if (!wiggling && transform != null) origin = transform.localPosition;
			totalTime = time;
			this.count = count;
			this.range = range;
			elapsed = 0f;
			wiggling = time > 0f && count > 0;
			if (!wiggling && transform != null) transform.localPosition = origin;
		}

		public void UpdateWiggler(float deltaTime)
		{
			if (!wiggling || transform == null) return;
			elapsed += deltaTime;
			if (elapsed >= totalTime)
			{
				wiggling = false;
				transform.localPosition = origin;
				return;
			}
			float p = elapsed / totalTime, decay = 1f - p;
			double phase = 2 * Math.PI * count * p;
			float wx = (float)Math.Sin(phase) * decay, wy = (float)Math.Sin(phase * 2) * decay;
			transform.localPosition = new Vector3(origin.x + range.x * wx, origin.y + range.y * wy, origin.z + range.z * wx);
		}
	}
}
