// Stands in for DOTween's shortcut extension methods (DG.Tweening.ShortcutExtensions and the
// DOTween UI / sprite modules): the DO… members the game's scripts call on Transform,
// RectTransform, SpriteRenderer, Image, Text and Component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener To(UnityEngine.Object target, float d, Func<Action<float>> setup) => DOTween.Add(new Tweener(target, d, setup));
		static float L(float a, float b, float p) => a + (b - a) * p;
		static float S(float v, bool snap) => snap ? (float)Math.Round(v) : v;
		static Vector3 L(Vector3 a, Vector3 b, float p, bool snap = false) => new Vector3(S(L(a.x, b.x, p), snap), S(L(a.y, b.y, p), snap), S(L(a.z, b.z, p), snap));

		// Transform
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			To(t, duration, () => { var s = t.localScale; return p => t.localScale = L(s, endValue, p); });
		public static Tweener DOScale(this Transform t, float endValue, float duration) =>
			t.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.position; return p => t.position = L(s, endValue, p, snapping); });
		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.position.x; return p => { var v = t.position; v.x = S(L(s, endValue, p), snapping); t.position = v; }; });
		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.position.y; return p => { var v = t.position; v.y = S(L(s, endValue, p), snapping); t.position = v; }; });

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.localPosition; return p => t.localPosition = L(s, endValue, p, snapping); });
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.localPosition.x; return p => { var v = t.localPosition; v.x = S(L(s, endValue, p), snapping); t.localPosition = v; }; });
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.localPosition.y; return p => { var v = t.localPosition; v.y = S(L(s, endValue, p), snapping); t.localPosition = v; }; });

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			To(t, duration, () =>
			{
				var s = t.rotation.eulerAngles;
				// Every mode other than FastBeyond360 is handled like Fast here, turning each axis
				// the shortest way to endValue as absolute angles, unlike DOTween, where
				// WorldAxisAdd and LocalAxisAdd add endValue to the current rotation instead.
				var e = mode == RotateMode.FastBeyond360 ? endValue
					: new Vector3(s.x + Delta(s.x, endValue.x), s.y + Delta(s.y, endValue.y), s.z + Delta(s.z, endValue.z));
				return p => t.rotation = Quaternion.Euler(L(s, e, p));
			});
		static float Delta(float a, float b) { float d = (b - a) % 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

		// Swings the scale around its start value, dying out, and ends exactly on the start value.
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			float halfSwings = Math.Max(2, (int)(vibrato * duration));
			float el = Math.Clamp(elasticity, 0f, 1f);
			return To(t, duration, () =>
			{
				var s = t.localScale;
				return p =>
				{
					float w = (float)Math.Sin(p * Math.PI * halfSwings) * (1f - p);
					if (w < 0) w *= el;
					t.localScale = new Vector3(s.x + punch.x * w, s.y + punch.y * w, s.z + punch.z * w);
				};
			}).SetEase(Ease.Linear);
		}

		// RectTransform
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.anchoredPosition; return p => t.anchoredPosition = new Vector2(S(L(s.x, endValue.x, p), snapping), S(L(s.y, endValue.y, p), snapping)); });
		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.anchoredPosition.x; return p => { var v = t.anchoredPosition; v.x = S(L(s, endValue, p), snapping); t.anchoredPosition = v; }; });
		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
			To(t, duration, () => { var s = t.anchoredPosition.y; return p => { var v = t.anchoredPosition; v.y = S(L(s, endValue, p), snapping); t.anchoredPosition = v; }; });

		// Colours
		static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
			To(target, duration, () => { float a = get().a; return p => { var c = get(); c.a = L(a, endValue, p); set(c); }; });
		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);
		public static Tweener DOFade(this Image r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);
		public static Tweener DOFade(this Text r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);

		public static Tweener DOColor(this Image r, Color endValue, float duration) =>
			To(r, duration, () =>
			{
				var s = r.color;
				return p => r.color = new Color(L(s.r, endValue.r, p), L(s.g, endValue.g, p), L(s.b, endValue.b, p), L(s.a, endValue.a, p));
			});

		// Kills the tweens whose target is this component, without completing them (the scripts pass no other complete).
		public static void DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target);
	}
}
