/*
 * Represents one colored, numbered tile, keeping its level, color, wildcard kind and state in
 * param. It draws them with a body sprite, shadow, dent and level label. Start wires the children,
 * hides the panel at zero scale in POOL and subscribes to match broadcasts; afterServed then grows
 * it into the hand. Other methods promote it, turn it into a color wildcard, return it to the
 * hand, or play hover, pop and vanish tweens. A match broadcast makes fitting panels fly to the
 * sender and destroy themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalrara {
    public class Panel : MonoBehaviour {
        public enum STATE { NONE, FIXED, DRAGGING,  HAND, POOL }
        public enum MATCH_STATE { NONE, HORIZONTAL, VERTICAL }
        public enum COLOR { NONE, BLUE, RED, YELLOW, GREEN, BEIGE, WILD }
        public enum WILD_TYPE { NONE, NUMBER_AND_COLOR, NUMBER, COLOR }
        public enum HAND_POS { NONE, LEFT, CENTER, RIGHT }

        /// <summary>
        /// Plain data for a panel; a new one starts at level 1 with every enum at NONE.
        /// </summary>
        public class Param {
            public int id;
            public int level = 1;
            public STATE state;
            public MATCH_STATE match_state;
            public COLOR color;
            public int col_pos;
            public int row_pos;
            public WILD_TYPE wild_type;
            public HAND_POS hand_pos;
            public bool is_loaded;
        }

        /// <summary>
        /// Shadow opacity while a panel is lifted. hover leaves the shadow raised; backToHand and
        /// the pop, match and vanish tweens fade it back to 0.
        /// </summary>
        public static float MAX_SHADOW_ALPHA = 0.4f;
        public static string WILD_CARD_SYMBOL = "＊";

        private CommonClasses common;
        private JalraraClasses jalrara;

        public Param param = new Param();
        public PanelMover mover;
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer shadow;
        public SpriteRenderer dent;
        public Text levelText;
        public Vector3 defaultDentLocalPos;

        void Start() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();

            spriteRenderer = this.GetComponent<SpriteRenderer> ();
            shadow = this.transform.FindChild("Shadow").GetComponent<SpriteRenderer>();
            dent = this.transform.FindChild("Dent").GetComponent<SpriteRenderer>();
            levelText = this.transform.Find ("Canvas/LevelText").GetComponent<Text>();

            mover = this.transform.GetComponent<PanelMover> ();

            // Resting dent offset. The tweens move the dent back to this height, while preMatchPop
            // leaves it 0.08 above.
            defaultDentLocalPos = dent.transform.localPosition;

            // Every panel subscribes, so each one receives every match broadcast and filters it in
            // onPanelMatch.
            NotificationCenter.DefaultCenter.AddObserver(this, "onPanelMatch");
            this.transform.localScale = new Vector3(0f, 0f, 0f);
            this.changeState(STATE.POOL);

            render ();
        }

        public void afterServed() {
            // The HAND state arrives at 0.3 seconds, when the overshoot to 1.15 ends; the settle
            // back to 1 takes another 0.2 seconds.
            GameUtil.Instance.wait(0.3f, () => {
                this.changeState(STATE.HAND);
            });

            this.transform.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.3f).SetEase(Ease.OutBack).OnComplete(()=>{
                this.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutBack);
            });
        }

        public void render() {
            // レベル表記
            levelText.text = param.level.ToString();

            // The number written above is overwritten for NUMBER-type wildcards, while a COLOR
            // wildcard keeps its number on the multicolor sprite. Example: at level 3, NUMBER
            // shows ＊ on the plain sprite, but COLOR shows 3 on multi_panel.
            switch( param.wild_type ) {
                case WILD_TYPE.NUMBER_AND_COLOR:
                    levelText.text = WILD_CARD_SYMBOL;
                    spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/multi_panel");
                    break;

                case WILD_TYPE.NUMBER:
                    spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/panel");
                    levelText.text = WILD_CARD_SYMBOL;
                    break;

                case WILD_TYPE.COLOR:
                    spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/multi_panel");
                    break;

                default:
                case WILD_TYPE.NONE:
                    spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/panel");
                    break;
            }

            this.setColor (param.color);

        }

        public void changeState(STATE state) {
            param.state = state;
        }

        public void changeMatchState(MATCH_STATE state) {
            param.match_state = state;
        }

        public void setColor(COLOR color) {
            Color c = getColorFromColorName(color);
            spriteRenderer.color = c;

            // A wildcard body is white, from getColorFromColorName, and gets a separate dent
            // color; every other color tints body and dent alike.
            if (color == COLOR.WILD) {
                dent.color = Pallete.MULTI_DENT;
            }
            else {
                dent.color = c;
            }
        }

        public static Color getColorFromColorName(COLOR color) {
            Color c;
            switch( color ) {
                case COLOR.RED:
                    c = Pallete.RED;
                    break;
                case COLOR.BLUE:
                    c = Pallete.BLUE;
                    break;
                case COLOR.GREEN:
                    c = Pallete.GREEN;
                    break;
                case COLOR.YELLOW:
                    c = Pallete.YELLOW;
                    break;

                case COLOR.BEIGE:
                    c = Pallete.BEIGE;
                    break;

                case COLOR.WILD:
                    c = Pallete.WHITE;
                    break;

                // NONE and unlisted values log an error but still return a color (gray and white
                // respectively), so callers never get an unset value.
                case COLOR.NONE:
                    Debug.LogError("例外 Color.NONE");
                    c = Pallete.GRAY;
                    break;

                default:
                    Debug.LogError("例外発生");
                    c = Pallete.WHITE;
                    break;

            }

            return c;
        }

        // next panel
        public void makeNext(COLOR match_color) {
            // Promotes this panel after a match: the wildcard is cleared, the color is taken from
            // the match, and the level rises by one (2 becomes 3). FastBeyond360 makes the 360
            // degree target a full visible spin instead of no rotation.
            param.wild_type = WILD_TYPE.NONE;
            param.color = match_color;
            param.level += 1;
            this.transform.DORotate (new Vector3(0, 0, 360f), 0.3f, RotateMode.FastBeyond360);

            spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/panel");

            this.render ();
        }

        public void makeWild(int order, bool is_level_stay = false) {
            float waitTime;

            // order staggers several wildcards: 1 starts at once, 2 after 0.4 seconds and 3 after
            // 0.8; any other value behaves like 1.
            switch( order ) {
                case 1:
                default:
                    waitTime = 0f;
                    break;
                case 2:
                    waitTime = 0.4f;
                    break;
                case 3:
                    waitTime = 0.8f;
                    break;
            }

            GameUtil.Instance.wait (waitTime, () => {
                common.sound.makeWild (order);

                // The panel becomes a color wildcard with the multicolor sprite and WILD color.
                // Its level rises by one unless is_level_stay is set: level 4 stays 4 with the
                // flag and becomes 5 without it.
                param.wild_type = WILD_TYPE.COLOR;
                param.color = COLOR.WILD;
                spriteRenderer.sprite = Resources.Load<Sprite>("Sprite/multi_panel");

                int n = 1;
                if (is_level_stay) n = 0;

                param.level += n;

                this.transform.DORotate (new Vector3(0, 0, 360f), 0.3f, RotateMode.FastBeyond360);
                render ();
            });
        }
            

        // 素のパネルに戻る
        public void backToHand(Vector3 handPos) {
            // The shared is_panel_backing flag stays true from here until the return move ends,
            // 1.0 second later (0.7 delay plus 0.3 move).
            common.ui.is_panel_backing = true;
            GameUtil.Instance.wait (0.1f, () => {
                // afterFixedMethods runs as a coroutine owned by this panel, so it stops if this
                // panel is disabled or destroyed.
                StartCoroutine(this.jalrara.panel.afterFixedMethods(false));
            });


            this.transform.DOMove(handPos, 0.3f).SetDelay(0.7f).OnComplete (()=>{
                common.ui.is_panel_backing = false;
                mover.changeOrderInLayer(0);
                shadow.DOFade(0f, 0.3f);
                this.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                changeState(STATE.HAND);
            });
        }

        public void hover() {
            mover.changeOrderInLayer (1);
            Sequence seq = DOTween.Sequence ();
            seq.Append(this.transform.DOScale(1.05f, 0.2f));
            seq.Join(shadow.DOFade (MAX_SHADOW_ALPHA, 0.2f));
            seq.Join (dent.transform.DOLocalMoveY (defaultDentLocalPos.y, 0.2f));
        }


        public void animationDestroy() {
            // The start position is captured so the final move keeps the panel where it began
            // while everything fades over 0.3 seconds.
            Vector3 prevPos = this.transform.position;
            // 消える時のアニメ
            Sequence seq = DOTween.Sequence ();
            seq.Append(this.transform.DOScale(0.9f, 0.1f));
            seq.Append(this.transform.DOScale(1.2f, 0.3f).SetEase(Ease.InBack));
            seq.Join(shadow.DOFade (MAX_SHADOW_ALPHA, 0.3f));
            seq.Join (dent.transform.DOLocalMoveY (defaultDentLocalPos.y, 0.3f));
            seq.Append (this.transform.DOMove (prevPos, 0.3f));
            seq.Join(shadow.DOFade(0f, 0.3f));
            seq.Join(dent.DOFade(0f, 0.3f));
            seq.Join(levelText.DOFade(0f, 0.3f));
            seq.Join (spriteRenderer.DOFade (0f, 0.3f).OnComplete( () => {
            }));
        }

        public void preMatchPop() {
            mover.changeOrderInLayer(1);
            Sequence seq = DOTween.Sequence ();
            seq.Append (this.transform.DOScale (1.05f, 0.2f).SetEase (Ease.InBack));
            // localPosition.y is read when the sequence is built, so the later move returns to
            // this original height after the 0.2 unit lift.
            seq.Join (this.transform.DOLocalMoveY (this.transform.localPosition.y + 0.2f, 0.2f).SetEase (Ease.Linear));
            seq.Join (shadow.DOFade (MAX_SHADOW_ALPHA, 0.2f));
            seq.Join (dent.transform.DOLocalMoveY (defaultDentLocalPos.y, 0.2f));
            seq.Append (this.transform.DOScale (1.1f, 0.1f));
            // 元の位置へ戻るとき少し沈むように見せる
            seq.Append (this.transform.DOScale (1f, 0.2f).SetEase (Ease.InBack)).OnComplete( () => {
                mover.changeOrderInLayer(0);
            });
            seq.Join (shadow.DOFade (0f, 0.2f));
            seq.Join (dent.transform.DOLocalMoveY (defaultDentLocalPos.y + 0.08f, 0.2f));
            seq.Join (this.transform.DOLocalMoveY (this.transform.localPosition.y, 0.2f).SetEase (Ease.Linear));
        }

        // going to be destroyed
        void onPanelMatch(NotificationCenter.Notification n) {
            // data must carry gameObject (the panel that matched) and angle; the sender itself
            // skips the gather animation.
            GameObject mainPanel = (GameObject)n.data["gameObject"];

            if (mainPanel == this.gameObject) {
                return;
            }


            PanelManager.MATCH_ANGLE angle = (PanelManager.MATCH_ANGLE)n.data["angle"];

            // 現在位置
            Vector3 mainPanelPos = mainPanel.transform.position;
            // BOTH gathers any panel marked with a direction, while HORIZONTAL or VERTICAL gathers
            // only panels marked the same way. Panels left at NONE never move.
            switch ( angle ) {
                case PanelManager.MATCH_ANGLE.BOTH:
                    if (this.param.match_state != MATCH_STATE.NONE) {
                        this._matchAction (mainPanelPos);
                    }
                    break;

                case PanelManager.MATCH_ANGLE.HORIZONTAL:
                    if (this.param.match_state == MATCH_STATE.HORIZONTAL) {
                        this._matchAction (mainPanelPos);
                    }
                    break;
                case PanelManager.MATCH_ANGLE.VERTICAL:
                    if (this.param.match_state == MATCH_STATE.VERTICAL) {
                        this._matchAction (mainPanelPos);
                    }
                    break;
            }
        }

        private void _matchAction(Vector3 mainPanelPos) {
            // After a dip to 0.95 and a lift to 1.05, the panel flies to the matched panel over
            // 0.3 seconds while fading. The object is destroyed when the 0.3 second sprite fade
            // ends, before the 0.5 second shadow and dent fades would finish.
            Sequence seq = DOTween.Sequence ();
            seq.Append (this.transform.DOScale (0.95f, 0.1f));
            seq.Append (this.transform.DOScale (1.05f, 0.2f).SetEase (Ease.InBack));
            seq.Join (shadow.DOFade (MAX_SHADOW_ALPHA, 0.2f));
            seq.Join (dent.transform.DOLocalMoveY (defaultDentLocalPos.y, 0.2f));
            seq.Append (this.transform.DOMove (mainPanelPos, 0.3f));
            seq.Join (shadow.DOFade (0f, 0.5f));
            seq.Join (dent.DOFade (0f, 0.5f));
            seq.Join (spriteRenderer.DOFade (0f, 0.3f).OnComplete( () => {
                Destroy(this.gameObject);
            }));
        }
    }
}
