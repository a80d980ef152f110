/*
 * Tapping this area turns the star button off, through the UIManager on the CommonClasses object
 * that Start looks up.
 */
using UnityEngine;
using Jalrara;

namespace Disposable {
	public class StarUntapArea : MonoBehaviour
	{
		private CommonClasses common;
    private JalraraClasses jalrara;
		
		void Start ()
		{
		  common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
      jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();
		}

    public void onClickButton()
    {
      //タッチしたらアンタップ
			Debug.Log ("untap star area clicked!");
      common.ui.starButtonOff();
    }
	}
}
