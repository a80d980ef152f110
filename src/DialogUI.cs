/*
 * Builds and runs one modal dialog from a DialogManager.Param. Awake caches the named child nodes;
 * render fills or hides the title, image and message, clones the template spacer and button, plays
 * a sound and scales the panel in. Each cloned button passes its type to param.callback and then
 * calls _hide. _hide scales the panel out, passes true to GameService.changeAvalableState and
 * destroys the whole dialog object, so each instance is shown only once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalrara;

public class DialogUI : MonoBehaviour {
    // レンダーに必要なもの
    private Transform _container;
    private Transform _title;
    private Transform _image;
    private Transform _message;
    private Transform _button;

    // シュミレータ→実機でスペースが足りなくなるのでSpacerを作る
    private Transform _spacer;
    private CommonClasses common;

    void Awake() {
        // Children are looked up by exact name, so the prefab must keep Container, TitleText,
        // Image, MessageText, Button and Spacer; a renamed child leaves its field null.
        _container = this.transform.FindChild("Container");
        _title = _container.FindChild("TitleText");
        _image = _container.FindChild("Image");
        _message = _container.FindChild("MessageText");
        _button = _container.FindChild("Button");
        _spacer = _container.FindChild("Spacer");
        // Needs a scene object named CommonClasses with that component, whose sound player render
        // uses.
        common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
    }
    /*
       Rendering
    */
    //ダイアログを作成
    public void render(DialogManager.Param param) {
        //タイトルセット
        if (param.title != null) {
            _title.GetComponent<Text>().text = param.title;
        } else {
            _title.gameObject.SetActive(false);    
        }
        if (param.image_path != null) {
            // The sprite is loaded from Resources under Sprite/; for example, an image_path of
            // "star" loads Resources/Sprite/star.
            _image.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/" + param.image_path);
        } else {
           _image.gameObject.SetActive(false);
        }

        // This spacer clone goes to sibling index 1, right after the container's first child, and
        // it is inserted even when the image is hidden.
        Transform imageSpacer = _createSpacer();
        imageSpacer.SetParent(_container, false);
        imageSpacer.transform.SetSiblingIndex(1);
        
        //メッセージを
        if (param.message != null) {
            _message.GetComponent<Text>().text = param.message;
        }else{
            _message.gameObject.SetActive(false);
        }

        // This spacer is appended after the existing children, so it sits between the message and
        // the buttons added below.
        Transform buttonSpacer = _createSpacer();
        buttonSpacer.SetParent(_container, false);

        // Buttons are added in array order, one per entry; an empty array adds none.
        for (int i = 0; i < param.buttonTypes.Length; i++) {
            Transform button = _createButton();
            // buttonType is declared inside the loop body, so each listener captures its own value
            // rather than the last one.
            DialogManager.BUTTON_TYPE buttonType = param.buttonTypes[i];
            switch (buttonType) {
            // DOWNLOAD looks the same as OK; any value without a case keeps the template's look.
            case DialogManager.BUTTON_TYPE.OK:   _setButtonView(button, Pallete.GREEN, null, "icon_ok"); break;
            case DialogManager.BUTTON_TYPE.DOWNLOAD:   _setButtonView(button, Pallete.GREEN, null, "icon_ok"); break;
            case DialogManager.BUTTON_TYPE.CANCEL: _setButtonView(button, Pallete.GRAY, null, "icon_ng"); break;
            case DialogManager.BUTTON_TYPE.REVIEW: _setButtonView(button, Pallete.GREEN, StringManager.Instance.get("WORD_REVIEW")); break;
            case DialogManager.BUTTON_TYPE.MAIL: _setButtonView(button, Pallete.GRAY, StringManager.Instance.get("WORD_CLAIM")); break;
            }
            // Disabling the Button component first stops a second tap from firing the callback
            // again during the 0.3 s hide animation.
            button.GetComponent<Button>().onClick.AddListener(() => {
                // 二連打を防ぐ
                button.GetComponent<Button>().enabled = false;
                
                if (null != param.callback) {
                    param.callback(buttonType);
                }
                _hide();
            });

            button.SetParent(_container, false);
        }

        //要素をコピーして使っていたので、本体は非表示に
        _button.gameObject.SetActive(false);
        _spacer.gameObject.SetActive(false);

        //音を鳴らす
        if (null != param.sound && param.sound != string.Empty)
        {
            common.sound.play(param.sound);
        }
        else
        {
            common.sound.dialog(param.title);
        }

        _show();
    }

    // ボタンの見た目を決める
    private void  _setButtonView(Transform button, Color color, string message = null, string image_name = null) {
        button.GetComponent<Image>().color = color;

        Transform icon = button.transform.FindChild("Icon");
        Text text = button.transform.FindChild("Text").transform.GetComponent<Text>();

        if (null != image_name) {
            icon.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Sprite/" + image_name);
            // A zero-length fade sets the icon's alpha to 1 at once, even if the template icon is
            // transparent.
            icon.GetComponent<Image>().DOFade(1f, 0f);
        }
        if (null != message) {
            text.text = message;
            // Labels of 8 or more characters drop to size 30; for example, a 6-character label
            // stays at 35 and a 9-character one gets 30.
            if (message.Length >= 8) {
                text.fontSize = 30;
            } else {
                text.fontSize = 35;
            }
        }
        // With both an icon and a label, zero-duration tweens place the text at x = 65 and the
        // icon at x = -80 straight away, side by side.
        if (null != message && null != image_name) {
            text.alignment = TextAnchor.MiddleLeft;
            text.GetComponent<RectTransform>().DOAnchorPosX(65f, 0f);
            icon.GetComponent<RectTransform>().DOAnchorPosX(-80f, 0f);
        }
    }

    /// <summary>
    /// Animation
    /// /// </summary>
    // 表示する
    private void _show() {
        RectTransform rect = _container.GetComponent<RectTransform>();
        // The panel grows from zero scale to full size over 0.2 s, and GameService gets false
        // while the dialog is open.
        rect.localScale = Vector3.zero;
        rect.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear);

        GameService.changeAvalableState(false);
    }

    // 隠す
    private void _hide() {
        RectTransform rect = _container.GetComponent<RectTransform>();
        // The panel shrinks over 0.3 s. GameService gets true, and the object is destroyed, only
        // when the tween completes, so the callback has already run by then.
        rect.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>  {
            GameService.changeAvalableState(true);
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Copy GameObject
    /// </summary>
    // ボタンを複製する
    private Transform _createButton() {
        // Clones have no parent until render calls SetParent with worldPositionStays false, so
        // they take their layout from the container.
        GameObject goButton = Instantiate(_button.gameObject);
        return goButton.transform;
    }
    // Spacerを複製する
    private Transform _createSpacer() {
        GameObject goSpacer = Instantiate(_spacer.gameObject);
        return goSpacer.transform;
    }
}
