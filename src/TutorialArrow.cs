/*
 * Places a tutorial arrow sprite at one of a few fixed world positions, rotates it to point one
 * way and fades it in. delete fades it out and then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialArrow : MonoBehaviour {
  public enum POSITION : int {
    FIRST_DOWN,
    FIRST_UP,
    TOP,
    RIGHT,
    LEFT,
    DOWN
  };

  public enum DIRECTION : int {
    TOP,
    RIGHT,
    LEFT,
    DOWN
  };

  void Start () {
    transform.localScale = new Vector3 (1.0f,1.0f,1.0f);
  }

  public void set(POSITION pos, DIRECTION dir) {
    //位置
    transform.position = _convertPosToVec (pos);

    //方向
    _setDirection(dir);
  }

  private void _setDirection(DIRECTION dir) {
    // The unrotated sprite counts as pointing right: RIGHT uses the default 0°, TOP 90°, LEFT 180°
    // and DOWN 270° about Z.
    float rot_num = 0;
    switch(dir){
    case DIRECTION.TOP:
      rot_num = 90f;
      break;
    case DIRECTION.LEFT:
      rot_num = 180f;
      break;
    case DIRECTION.DOWN:
      rot_num = 270f;
      break;
    default:
      rot_num = 0f;
      break;
    }
    transform.rotation = Quaternion.Euler (0, 0, rot_num);
    transform.GetComponent<SpriteRenderer> ().DOFade (1.0f, 0.3f);
  }

  private Vector3 _convertPosToVec(POSITION pos) {
    // FIRST_DOWN has no case of its own, so it keeps the world origin.
    Vector3 pos_vec = new Vector3 (0f,0f,0f);
    switch(pos){
    case POSITION.FIRST_UP:
      pos_vec = new Vector3 (0f,-2.9f,0f);
      break;
    case POSITION.TOP:
			pos_vec = new Vector3 (0f,0.6f,0f);
      break;
    case POSITION.RIGHT:
			pos_vec = new Vector3 (1.1f,-0.65f,0f);
      break;
    case POSITION.LEFT:
			pos_vec = new Vector3 (-1.1f,-0.65f,0f);
      break;
    case POSITION.DOWN:
			pos_vec = new Vector3 (0f,-0.6f,0f);
      break;
    }
    return pos_vec;
  }

  public void delete() {
    // The object is destroyed only after the 0.3 s fade completes, so the arrow never vanishes
    // abruptly.
    transform.GetComponent<SpriteRenderer> ().DOFade(0.0f, 0.3f).OnComplete (()=> {
			Destroy(gameObject);
		});
  }
}
