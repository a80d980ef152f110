/*
 * Builds the board's grid of foundation cells at Start and can clear it later. _prepare
 * instantiates one Foundation prefab per row and column under MainBoard/FoundationList, places it
 * through jalrara.position, and records its column and row. reset marks every cell EMPTY and
 * unhighlighted. It uses foundationList, which is found in Start, so Start must run first.
 */
using UnityEngine;
using Disposable;

namespace Jalrara {
  public class FoundationManager : MonoBehaviour {
    private JalraraClasses jalrara;
    public GameObject foundationList;

    // Use this for initialization
    void Start ()
    {
      jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();
      foundationList = GameObject.Find ("MainBoard/FoundationList");
      this._prepare ();
    }

    public void reset ()
    {
      foreach(Transform t in foundationList.transform)
      {
        Foundation f = t.GetComponent<Foundation> ();
        f.changeState (Foundation.STATE.EMPTY);
        f.changeHighliteColor (false);
      }
    }

    public void save()
    {
    }

    private void _prepare()
    {
      for(int i = 0; PositionManager.MAX_ROW > i; i++)
      {
        for(int j = 0; PositionManager.MAX_COL > j; j++)
        {
          // convertPosition takes the column first and then the row, while the loops iterate rows
          // on the outside.
          GameObject go = Instantiate((GameObject)Resources.Load("Prefab/jalrara/Foundation"), jalrara.position.convertPosition(j, i), Quaternion.identity);
          go.name = "Foundation col:" + j.ToString () + " row: " + i.ToString ();
          go.transform.parent = foundationList.transform;

          Foundation foundation = go.transform.GetComponent<Foundation> ();
          foundation.param.col_pos = j;
          foundation.param.row_pos = i;
        }
      } 
    }
  }
}
