/*
 * Queue of modal dialogs. add() keeps the params in order; Update opens one at a time, cloned
 * from Resources/Prefab/UIs/DialogView under Canvases/DialogCanvas and filled by DialogUI.render.
 * The next one opens once the shown one has destroyed itself. While a dialog is open, the Android
 * back key presses its button at cancel_index (when that index is in range).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour {
    public enum BUTTON_TYPE {
        OK,
        DOWNLOAD,
        CANCEL,
        REVIEW,
        MAIL,
        RETRY,
    }

    public class Param {
        public string title;
        public string message;
        public string image_path;
        public string sound;
        public BUTTON_TYPE[] buttonTypes;
        public Action<BUTTON_TYPE> callback;
        public int cancel_index;
    }

    public static readonly string PREFAB_PATH = "Prefab/UIs/DialogView";

    private Queue<Param> queue = new Queue<Param>();
    private GameObject current;
    private Param currentParam;
    private bool is_back_down = false;

    public static Param createParam() {
        Param p = new Param();
        p.buttonTypes = new BUTTON_TYPE[] { BUTTON_TYPE.OK };
        return p;
    }

    public void add(Param p) {
        queue.Enqueue(p);
    }

    void Update() {
        // 戻るキー: 押した瞬間だけ、前のフレームから出ているダイアログに効く
        bool is_down = GameUtil.isAndroid() && Input.GetKey(KeyCode.Escape);
        if (is_down && !is_back_down && current != null) {
            _pressButton(currentParam.cancel_index);
        }
        is_back_down = is_down;

        _next();
    }

    private void _next() {
        if (current != null || queue.Count == 0) {
            return;
        }
        currentParam = queue.Dequeue();
        current = Instantiate(Resources.Load<GameObject>(PREFAB_PATH));
        current.name = "DialogView";
        current.transform.SetParent(GameObject.Find("Canvases/DialogCanvas").transform, false);
        current.GetComponent<DialogUI>().render(currentParam);
    }

    private void _pressButton(int index) {
        // render が作ったボタン(表示中のもの)を順番に数える
        int i = 0;
        foreach (Transform t in current.transform.FindChild("Container")) {
            Button button = t.GetComponent<Button>();
            if (button == null || !t.gameObject.activeSelf) {
                continue;
            }
            if (i++ == index) {
                if (button.enabled) {
                    button.onClick.Invoke();
                }
                return;
            }
        }
    }
}
