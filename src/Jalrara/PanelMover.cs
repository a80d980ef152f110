/*
 * Lets the player drag a hand panel with the mouse, then either drops it onto the nearest empty
 * foundation inside the board or tweens it back to its hand slot. Start caches the shared managers
 * and the sorting layers of the panel, its shadow and its dent; changeOrderInLayer lifts all four
 * above other panels while held and lowers them again once the panel settles. OnMouseDown arms a
 * drag, OnMouseDrag moves, grows and highlights the panel, and OnMouseUp locks input through
 * GameService before it places or returns the panel. Placement runs through _fix, which tweens the
 * panel in, records its grid cell, reparents it under the fixed panel list and posts onPanelFix.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace Jalrara
{
    public class PanelMover : MonoBehaviour
    {


        CommonClasses common;
        JalraraClasses jalrara;


        GameObject targetPanelObject;
        Panel targetPanelClass;


        Vector3 _mousePrevPosition;

        GameObject nearFoundationObj;
        /// <summary>
        /// Duration in seconds shared by the shadow fade-out, the scale-back and the dent and
        /// shadow slides when a panel settles.
        /// </summary>
        float fade_time = 0.7f;

        Canvas canvas;
        SortingLayer panelLayer;
        SortingLayer dentLayer;
        SortingLayer shadowLayer;


        bool is_drag;
        bool is_tapped;
        
        /// <summary>
        /// Lift above the pointer while dragging. It is reset to 0.01 on press and raised by 0.1 on
        /// each drag event up to 1.8, so the panel rises gradually above the finger.
        /// </summary>
        float hover_y;
        float local_scale_plus;

        /// <summary>
        /// Set only when OnMouseDown passes all its checks. OnMouseDrag ignores events without it,
        /// so a drag that began while input was blocked cannot move the panel.
        /// </summary>
        bool is_mouse_downed;


        /// <summary>
        /// Becomes true as soon as _fix starts, and OnMouseUp then skips the return-to-hand tween;
        /// only init clears it.
        /// </summary>
        bool is_fix;

        // Use this for initialization
        void Start()
        {
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();

            targetPanelObject = gameObject;
            targetPanelClass = transform.GetComponent<Panel>();


            canvas = transform.Find("Canvas").GetComponent<Canvas>();

            panelLayer = transform.GetComponent<SortingLayer>();
            shadowLayer = targetPanelClass.shadow.GetComponent<SortingLayer>();
            dentLayer = targetPanelClass.dent.GetComponent<SortingLayer>();

            changeOrderInLayer(0);
        }

        /// <summary>
        /// Without this call, a panel that was fixed once keeps is_fix set, and OnMouseUp never
        /// tweens it back to the hand.
        /// </summary>
        public void init()
        {
            is_fix = false;
        }
        /// <summary>
        /// Dragging needs PanelManager's global movable flag and a panel state of HAND or DRAGGING;
        /// any other state, such as FIXED, returns false.
        /// </summary>
        bool _isDraggable()
        {
            if (!PanelManager.is_movable)
            {
                return false;
            }

            if (targetPanelClass.param.state == Panel.STATE.HAND || targetPanelClass.param.state == Panel.STATE.DRAGGING)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Assigns consecutive orders so the shadow draws under the dent, the dent under the panel
        /// body, and the canvas on top. With 0 the orders are 1, 2, 3, 4; any other id gives id+11
        /// to id+14, so id 1 yields 12 to 15 and a held panel draws above every resting one.
        /// </summary>
        public void changeOrderInLayer(int layer_id)
        {
            int layer = 0;

            if (layer_id == 0)
            {
                shadowLayer.OrderInLayer = ++layer;

                dentLayer.OrderInLayer = ++layer;

                panelLayer.OrderInLayer = ++layer;
                canvas.sortingOrder = ++layer;
            }
            else
            {
                layer = 10;
                shadowLayer.OrderInLayer = layer_id + (++layer);

                dentLayer.OrderInLayer = layer_id + (++layer);

                panelLayer.OrderInLayer = layer_id + (++layer);
                canvas.sortingOrder = layer_id + (++layer);
            }
        }

        void OnMouseDown()
        {

            // A press starts a drag only when the panel is draggable, GameService accepts input
            // and no menu is open; otherwise is_mouse_downed stays false.
            if (!_isDraggable())
            {
                return;
            }


            if (!GameService.is_avalable)
            {
                return;
            }

            if (common.ui.is_menu_on)
                return;

            is_drag = false;

            _mousePrevPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            hover_y = 0.01f;

            changeOrderInLayer(1);
            // The shadow fades in after a 0.1 s delay, so a quick tap barely shows it.
            targetPanelClass.shadow.DOFade(Panel.MAX_SHADOW_ALPHA, 0.4f).SetDelay(0.1f);
            common.sound.panelAction("catch", targetPanelClass.param.level);

            is_mouse_downed = true;
        }

        void OnMouseDrag()
        {
            if (!_isDraggable())
            {
                return;
            }

            if (!is_mouse_downed)
            {
                return;
            }

            if (!GameService.is_avalable)
            {
                return;
            }

            is_drag = true;
            // Setting DRAGGING also keeps _isDraggable true for the following drag and release
            // events.
            targetPanelClass.changeState(Panel.STATE.DRAGGING);

            changeOrderInLayer(1);

            Vector3 currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);


            float max_hover_y = 1.8f;
            // From the 0.01 set on press, the first drag event gives 0.11 and each later one adds
            // 0.1, so the lift reaches the 1.8 cap after 18 events.
            hover_y = Mathf.Clamp(hover_y + 0.1f, 0.03f, max_hover_y);


            Vector3 pos = new Vector3(currentMousePosition.x, currentMousePosition.y + hover_y, 0);
            // Keeps the panel within -3..3 horizontally and -5..5 vertically in world units,
            // whatever the pointer does.
            pos.x = Mathf.Clamp(pos.x, -3f, 3f);
            pos.y = Mathf.Clamp(pos.y, -5f, 5f);

            targetPanelObject.transform.position = pos;



            float max_scale = 1.2f;
            // Grows the panel by 0.01 per drag event up to 1.2, so starting from scale 1 it takes
            // 20 events to reach full size.
            float local_scale = Mathf.Clamp(targetPanelObject.transform.localScale.x + 0.01f, 0.01f, max_scale);
            targetPanelObject.transform.localScale = new Vector3(local_scale, local_scale, local_scale);
            _mousePrevPosition = currentMousePosition;




            GameObject near_foundation = _searchNearTag(gameObject, "Foundation");

            // The nearest foundation is highlighted only while the panel is inside the board
            // rectangle; passing null clears the highlight.
            if (!_isFoundationArea())
            {
                near_foundation = null;
            }

            jalrara.panel.notfyHighlight(near_foundation);
        }



        void OnMouseUp()
        {
            if (!_isDraggable())
            {
                return;
            }

            if (!GameService.is_avalable)
            {
                return;
            }

            // Input is locked before any tween, so no other panel can be grabbed mid-flight; the
            // return path unlocks it when its tween completes.
            GameService.changeAvalableState(false, true);

            is_mouse_downed = false;
            is_drag = false;
            jalrara.panel.notfyHighlight(null);

            if (_isFoundationArea())
            {
                nearFoundationObj = _searchNearTag(gameObject, "Foundation");
                Foundation foundationClass = nearFoundationObj.GetComponent<Foundation>();

                // A full foundation or a running merge leaves the panel unplaced, and it falls
                // through to the return tween.
                if (_isPutable(foundationClass))
                {
                    foundationClass.changeState(Foundation.STATE.FULL);
                    _fix(foundationClass.param.col_pos, foundationClass.param.row_pos);
                }
            }

            if (is_fix)
            {
                return;
            }

            // Sends the panel back to its hand slot in 0.2 s, then restores the resting sort
            // order, re-enables input, fades the shadow, eases the scale back to 1 and marks the
            // panel HAND.
            transform.DOMove(jalrara.position.convertHandPosition(targetPanelClass.param.hand_pos), 0.2f, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                changeOrderInLayer(0);
                GameService.changeAvalableState(true, false);
                targetPanelClass.shadow.DOFade(0, fade_time);
                transform.DOScale(new Vector3(1, 1, 1), fade_time).SetEase(Ease.OutBack).SetDelay(0.05f);
                targetPanelClass.param.state = Panel.STATE.HAND;
            });
        }

        /// <summary>
        /// A 0.1 s move to 0.1 above the foundation comes first, then a 0.2 s settle onto it. The
        /// joined tweens start with the settle: they push the dent and shadow down and pop the
        /// scale to 1.1. The pre-put sound fires at about 0.15 s, between the two moves.
        /// </summary>
        void _fix(int col_pos, int row_pos)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "onTurnChangeForTutorial");


            is_fix = true;
            Sequence mySequence = DOTween.Sequence();


            Vector3 goal1 = new Vector3(nearFoundationObj.transform.position.x, nearFoundationObj.transform.position.y + 0.1f, 0);
            mySequence.Append(transform.DOMove(goal1, 0.1f, false).SetEase(Ease.Linear));

            GameUtil.Instance.wait(0.15f, () =>
            {
                common.sound.panelAction("put_pre", 1);
            });


            // The grid cell, parent and name change only after the settle ends, so onPanelFix
            // listeners see the panel at its final cell under the fixed panel list.
            mySequence.Append(transform.DOMove(nearFoundationObj.transform.position, 0.2f, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                common.sound.panelAction("put", targetPanelClass.param.level);
                targetPanelClass.shadow.DOFade(0, fade_time);
                transform.DOScale(new Vector3(1, 1, 1), fade_time).SetEase(Ease.OutElastic);

                targetPanelClass.param.state = Panel.STATE.FIXED;
                targetPanelClass.param.row_pos = row_pos;
                targetPanelClass.param.col_pos = col_pos;

                targetPanelClass.transform.parent = jalrara.panel.fixedPanelList.transform;
                targetPanelClass.name = "Panel col:" + targetPanelClass.param.col_pos + " row: " + targetPanelClass.param.row_pos + " " + targetPanelClass.param.color;

                _notfyFix(targetPanelClass.gameObject);
                changeOrderInLayer(0);
            }));
            mySequence.Join(targetPanelClass.dent.transform.DOLocalMoveY(targetPanelClass.defaultDentLocalPos.y + 0.08f, fade_time, false).SetDelay(0.1f));
            mySequence.Join(transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.1f));
            mySequence.Join(targetPanelClass.shadow.transform.DOLocalMoveY(targetPanelClass.defaultDentLocalPos.y - 0.03f, fade_time, false).SetDelay(0.1f));
        }

        bool _isPutable(Foundation foundationClass)
        {
            if (PanelManager.is_merging)
            {
                return false;
            }

            if (foundationClass.param.state != Foundation.STATE.EMPTY)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Scans every object with the tag and keeps the closest by world distance. The first
        /// object seeds the minimum, a tie keeps the earlier object, and the result is null when no
        /// object carries the tag.
        /// </summary>
        GameObject _searchNearTag(GameObject nowObj, string tagName)
        {
            float distance = 0f;
            float min_distance = 0f;

            GameObject nearObject = null;

            foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tagName))
            {
                distance = Vector3.Distance(obj.transform.position, nowObj.transform.position);

                if (nearObject == null || min_distance > distance)
                {
                    min_distance = distance;
                    nearObject = obj;
                }
            }
            return nearObject;
        }

        /// <summary>
        /// The board area runs between the centres of the virtual cells (-1,-1) and (MAX_COL,
        /// MAX_ROW), with both bounds excluded. With PositionManager's values, that is -3.01 &lt;
        /// x, y &lt; 3.05.
        /// </summary>
        bool _isFoundationArea()
        {
            Vector3 right = jalrara.position.convertPosition(PositionManager.MAX_COL, PositionManager.MAX_ROW);
            Vector3 left = jalrara.position.convertPosition(-1, -1);

            if (transform.position.x >= right.x)
            {
                return false;
            }

            if (transform.position.x <= left.x)
            {
                return false;
            }

            if (transform.position.y >= right.y)
            {
                return false;
            }

            if (transform.position.y <= left.y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts onPanelFix with the panel under the key "gameObject"; a null or destroyed object
        /// posts nothing.
        /// </summary>
        void _notfyFix(GameObject o)
        {
            if (!o)
            {
                return;
            }

            Hashtable param = new Hashtable();

            param.Add("gameObject", o);
            NotificationCenter.DefaultCenter.PostNotification(this, "onPanelFix", param);
        }

        /// <summary>
        /// Debug dump of the drag flags.
        /// </summary>
        public void logState()
        {
            Debug.Log("is_drag" + is_drag);
            Debug.Log("downed" + is_mouse_downed);
            Debug.Log("is_tapped" + is_tapped);
            Debug.Log("is_fix" + is_fix);
        }
    }
}
