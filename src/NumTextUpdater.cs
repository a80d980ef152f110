/*
 * Animates a Text component's number from its current value to a target over a set duration, and
 * formats each frame with NumStringConverter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NumTextUpdater : MonoBehaviour {
    // 4桁ずつに分けて、それぞれで単位を表示
    // 例:991億9814万

    private decimal from;
    private decimal to;
    private decimal value;
    private float timer;
    private float duration = 1f;
    private bool isEnd = true;

    private Text text;

    /// <summary>
    /// Both SetNum and Update write through text, so Start must run before either of them.
    /// </summary>
    void Start() {
        text = GetComponent<Text>();
    }

    void Update() {
        if (isEnd) {
            return;
        }

        timer += Time.deltaTime;

        // On the last frame the value snaps to the exact target, which avoids float drift from the
        // interpolation.
        if (timer >= duration) {
            timer = duration;
            value = to;
            isEnd = true;
        }
        else {
            // The interpolation goes through float and is floored. For example, 0→1000 at
            // timer/duration 0.25 shows 250.
            value = Math.Floor(from + (decimal) ((float) (to - from) * (timer / duration)));
        }

        // 単位を表示
        text.text = NumStringConverter.NumConvertToDispString(value);
    }

    public void UpdateNum(decimal t, float d) {
        // The new animation starts from whatever is shown now, so a retarget in mid-animation
        // continues smoothly.
        from = value;
        to = t;
        duration = d;
        timer = 0f;
        isEnd = false;
    }

    public void SetNum(decimal t) {
        value = t;
        // 単位を表示
        text.text = NumStringConverter.NumConvertToDispString(value);
    }
}
