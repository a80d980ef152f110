using UnityEngine;
using UnityEngine.UI;

// Counts the number shown in the Text on this object up or down to a value over a short time.
public class ShowCountCycle : MonoBehaviour {
    public float duration = 0.5f;

    private int from;
    private int to;
    private float timer;
    private bool is_counting = false;

    public void GetNext(int value) {
        // 今表示されている数字から数え始める
        if (!int.TryParse(GetComponent<Text>().text, out from)) {
            from = 0;
        }
        to = value;
        timer = 0f;
        is_counting = true;
    }

    void Update() {
        if (!is_counting) {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= duration) {
            is_counting = false;
            GetComponent<Text>().text = to.ToString();
            return;
        }
        GetComponent<Text>().text = ((int)Mathf.Lerp(from, to, timer / duration)).ToString();
    }
}
