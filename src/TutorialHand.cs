/*
 * Shows a looping tutorial gesture: a hand sprite is placed at a start point, faded in, and moved
 * to an end point over and over. set converts both positions through one of two fixed coordinate
 * tables, chosen by is_horizontal, picks the hand image from is_flip, and starts an endless
 * DOTween sequence. delete stops the sequence, fades the hand out and destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialHand : MonoBehaviour {
  public enum POSITION : int {
    FIRST_DOWN,
    FIRST_UP,
    LEFT_TOP,
    RIGHT_TOP,
    LEFT_DOWN,
    RIGHT_DOWN
  };

  private Sequence sequence;

  public void set(POSITION from_pos, POSITION to_pos, bool is_horizontal = true, bool is_flip = false) {
    //スタート位置
    transform.position = _convertPosToVec (from_pos, is_horizontal);

    _setImage(is_flip);

    //移動させる
    _setMove (_convertPosToVec (to_pos, is_horizontal));
  }

  private void _setImage(bool is_flip) {
    if (!is_flip) {
			transform.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprite/tutorial/tutorial_hand_white");
    } else {
			transform.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Sprite/tutorial/tutorial_hand_right");
    }

    transform.GetComponent<SpriteRenderer> ().DOFade(1.0f, 0.3f);
  }

  private void _setMove(Vector3 to_vec) {
    //フェードイン -> 移動 -> フェードアウト -> ポーズ というSequenceを繰り替えす
    sequence = DOTween.Sequence ();
    // A loop count of -1 with Restart repeats the sequence forever, jumping back to the start
    // values each time. One cycle lasts 0.3 + 1.0 + 0.3 + 0.5 = 2.1 s.
    sequence.SetLoops (-1, LoopType.Restart);
		sequence.Append(transform.GetComponent<SpriteRenderer> ().DOFade(0.95f, 0.3f));
    // Linear easing keeps the hand moving at a steady drag speed.
    sequence.Append(transform.DOLocalMove (to_vec, 1.0f).SetEase (Ease.Linear));
		sequence.Append(transform.GetComponent<SpriteRenderer> ().DOFade(0f, 0.3f));
    sequence.AppendInterval (0.5f);
  }

  public void delete() {
    sequence.Kill ();
    transform.GetComponent<SpriteRenderer> ().DOFade(0.0f, 0.3f).OnComplete (()=> {
			Destroy(gameObject);
		});
  }

  private Vector3 _convertPosToVec(POSITION pos, bool is_horizontal) {
    Vector3 pos_vec = new Vector3 (0f,0f,0f);
    // The vertical table has no FIRST_DOWN or FIRST_UP entries, so those positions fall back to
    // the origin.
    if (is_horizontal) {
      switch (pos) {
      case POSITION.FIRST_DOWN:
        pos_vec = new Vector3 (-0.3f, -4.44f, 0f);
        break;
      case POSITION.FIRST_UP:
        pos_vec = new Vector3 (-0.3f, -2.44f, 0f);
        break;
      case POSITION.LEFT_TOP:
        pos_vec = new Vector3 (-1.14f, -0.82f, 0f);
        break;
      case POSITION.RIGHT_TOP:
        pos_vec = new Vector3 (1.1f, -0.82f, 0f);
        break;
      case POSITION.LEFT_DOWN:
        pos_vec = new Vector3 (-1.14f, -3.4f, 0f);
        break;
      case POSITION.RIGHT_DOWN:
        pos_vec = new Vector3 (1.1f, -3.4f, 0f);
        break;
      }
    } else{
      switch (pos) {
      case POSITION.LEFT_TOP:
        pos_vec = new Vector3 (0f, 0.4f, 0f);
        break;
      case POSITION.RIGHT_TOP:
        pos_vec = new Vector3 (2.2f, 0.4f, 0f);
        break;
      case POSITION.LEFT_DOWN:
        pos_vec = new Vector3 (0f, -2.3f, 0f);
        break;
      case POSITION.RIGHT_DOWN:
        pos_vec = new Vector3 (2.2f, -2.3f, 0f);
        break;
      }
    }

    return pos_vec;
  }
}
