/*
 * Represents one board cell: it records whether the cell is EMPTY or FULL, along with its column
 * and row, and changes colour when highlighted. Every cell listens for onFoundationHighlight. On
 * each post, the cell whose GameObject matches lights up and all the others revert, so only one
 * cell is highlighted at a time.
 */
using UnityEngine;

namespace Jalrara
{
  public class Foundation : MonoBehaviour {
    private SpriteRenderer sprite;
    public Param param = new Param();
    public enum STATE : int
    {
      EMPTY,
      FULL
    };

    public class Param
    {
      public int id;
      /// <summary>
      /// New cells start EMPTY until changeState is called.
      /// </summary>
      public STATE state = STATE.EMPTY;
      public int col_pos;
      public int row_pos;
    }

    void Awake () {
      NotificationCenter.DefaultCenter.AddObserver (this, "onFoundationHighlight");
      this.sprite = this.GetComponent<SpriteRenderer>();
    }

    public void changeState(STATE state)
    {
      this.param.state = state;
    }

    public void changeHighliteColor(bool is_hilight = false)
    {
      if (is_hilight) {
        sprite.color = Pallete.LIGHTGRAY02;
      } else {
        sprite.color = Pallete.LIGHTGRAY;
      }
    }

    void onFoundationHighlight(NotificationCenter.Notification n)
    {
      GameObject go = (GameObject)n.data["gameObject"];
      if (go == this.gameObject)
      {
        this.changeHighliteColor(true);
      }else{
        this.changeHighliteColor(false);
      }
    }
  }
}
