using UnityEngine;
using UnityEngine.UI;

// Puts the text of `key` (in the current language) into the Text on this object.
public class TextStringReplacer : MonoBehaviour {
    public string key;

    void Start() {
        render();
    }

    public void render() {
        GetComponent<Text>().text = StringManager.Instance.get(key);
    }
}
