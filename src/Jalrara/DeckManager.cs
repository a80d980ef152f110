/*
 * Deals panels into the three hand slots and chooses the colour of the next one. firstServe fills
 * the slots one at a time, then stops the indicator, posts onPlayStart and switches the game to
 * PLAYING. serve builds each panel from the prefab, sets its level from the current turn and gives
 * it the colour chosen in advance, unless a colour is forced. Observers learn of changes through
 * NotificationCenter posts. The next colour is saved and reloaded through SaveWrapper.
 */
using System.Collections;
using UnityEngine;
using Disposable;

namespace Jalrara
{
  public class DeckManager : MonoBehaviour
  {
    private CommonClasses common;
    private JalraraClasses jalrara;
    
    public GameObject handPanelList;
    public Panel.COLOR nextPanelColor;
    public static readonly int MAX_HAND_COUNT = 3;
    /// <summary>
    /// Static, so it is shared by all instances and keeps its value across scene loads until reset
    /// sets it back to zero.
    /// </summary>
    public static int served_count = 0;
    // Use this for initialization
    void Start ()
    {
      common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
      jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();
      handPanelList = GameObject.Find("HandPanelList");
    }

    public void firstServe()
    {
      StartCoroutine (_firstServe());
    }
    
    public void save()
    {
      SaveWrapper.setInt(KeyDefine.NEXT_PANEL_COLOR, (int)nextPanelColor);
    }
    
    private IEnumerator _firstServe()
    {
      _setNextPanelColor();
      // i runs from 1 to 3 and is cast to HAND_POS, so this relies on the three hand slots being
      // values 1, 2 and 3.
      for (int i = 1; MAX_HAND_COUNT >= i; i++)
      {
        yield return new WaitForSeconds (0.2f);
        common.sound.matching ();
        serve ((Panel.HAND_POS)i, 1);
      }
      // The game switches to PLAYING only after all three panels have been dealt, so input cannot
      // start on a partial hand.
      common.indicator.stop ();
      _notfyPlayStart ();
      common.game.changeState (GameService.STATE.PLAYING);
    }

    private int _getNextPanelLevel(int level)
    {
      // Only a requested level of 1 can be upgraded; any other level is returned unchanged.
      if (level != 1) { return level; }

      int lv2 = 8;
      int lv3 = 100;
      // Multiples of 100 give level 3 and are checked before the level-2 rule. For example, turn
      // 200 gives 3, turn 16 gives 2, turn 8 is excluded and gives 1, and turn 0 gives 1.
      if (GameService.current_turn != 0 && GameService.current_turn % lv3 == 0) {
        //Lv3
        return 3;
      }

      if (GameService.current_turn != 0 && GameService.current_turn != lv2 && GameService.current_turn % lv2 == 0)
      {
        //レベル２パネル生成
        return 2;
      }

      return 1;
    }

    //パネル生成ロジック
    public void serve(Panel.HAND_POS hand_pos, int level = 1, Panel.COLOR choose_color = Panel.COLOR.NONE, Panel.WILD_TYPE wild_type = Panel.WILD_TYPE.NONE, bool is_load_panel = false)
    {
      // Panels restored from a save keep their stored level and are not upgraded.
      if (!is_load_panel)
      {
        level = _getNextPanelLevel(level);
      }

			//パネルを生成
			Vector3 pos = jalrara.position.convertHandPosition(hand_pos);
      GameObject go = Instantiate((GameObject)Resources.Load("Prefab/jalrara/Panel"), pos, Quaternion.identity);
      var panel = go.GetComponent<Panel>();

      // With no forced colour, the panel takes the colour already announced as next and a new next
      // colour is rolled. A forced colour becomes the announced next colour, and nothing new is
      // rolled.
      if (choose_color == Panel.COLOR.NONE)
      {
        choose_color = this.nextPanelColor;
        _setNextPanelColor();
      }else{
        this.nextPanelColor = choose_color;
        _nextPanelNotification();
      }
        // Every dealt panel starts in the POOL state at its hand slot.
        panel.param = jalrara.panel.initPanelData(hand_pos, level, choose_color, wild_type, Panel.STATE.POOL);

      if (choose_color == Panel.COLOR.WILD)
      {
        _notfyWildAppeared(level);
      }

      commonToHand(panel);
      served_count ++;
      panel.afterServed();
    }

    public void commonToHand(Panel panel){
      panel.transform.name = "Panel hand:" + panel.param.hand_pos.ToString();
      panel.transform.parent = handPanelList.transform;
    }

    public void reset () {
      foreach(Transform t in handPanelList.transform)
      {
        Destroy (t.gameObject);
      }

      served_count = 0;
    }

    public IEnumerator destroyPanels () {
      // Animates each hand panel out with a 0.3 s gap between them; callers must run it with
      // StartCoroutine.
      foreach(Transform t in handPanelList.transform)
      {
        t.GetComponent<Panel>().animationDestroy();
        yield return new WaitForSeconds (0.3f);
      }
    }

    public void loadNextPanelColor()
    {
      this.nextPanelColor = (Panel.COLOR)SaveWrapper.getInt (KeyDefine.NEXT_PANEL_COLOR);
      _nextPanelNotification ();
    }

    private void _setNextPanelColor()
    {
      // Every 20th turn the next panel is wild. Turn 40 gives WILD, while turns 0 and 41 give a
      // random star colour.
      int wild_interval = 20;
      if (GameService.current_turn != 0 && GameService.current_turn % wild_interval == 0)
      {
        //20ハンド目の倍数になるときはWild
        this.nextPanelColor = Panel.COLOR.WILD;
      }else{
        this.nextPanelColor = _getRandomStarColor();
      }
      
      _nextPanelNotification();
    }

    private Panel.COLOR _getRandomStarColor()
    {
      // The integer overload excludes the upper bound, so the roll is 1 to 5 and each of the five
      // star colours has an equal chance.
      switch (Random.Range (1, 6)) {
        case 1:
          return Panel.COLOR.RED;
        case 2:
          return Panel.COLOR.YELLOW;
        case 3:
          return Panel.COLOR.BLUE;
        case 4:
          return Panel.COLOR.GREEN;
        case 5:
          return Panel.COLOR.BEIGE;
        default:
          Debug.LogError("例外発生");
          return Panel.COLOR.RED;
      }
    }
    
    //wildに直結した周辺のスターパネルを全てwildに変身させる
    public void handPanelToWild(Panel fixPanel, int order)
		{
			// order 1 is the given panel itself; orders 2 and 3 pick the other two slots in a
			// fixed order. For example, a RIGHT panel maps 2 to LEFT and 3 to CENTER.
			Panel.HAND_POS hand_pos = fixPanel.param.hand_pos;
			switch(hand_pos){
				case Panel.HAND_POS.LEFT:
					if (order == 2) {
						hand_pos = Panel.HAND_POS.CENTER;
					} else if (order == 3) {
						hand_pos = Panel.HAND_POS.RIGHT;
					}
					break;
				case Panel.HAND_POS.CENTER:
					if (order == 2) {
						hand_pos = Panel.HAND_POS.LEFT;
					} else if (order == 3) {
						hand_pos = Panel.HAND_POS.RIGHT;
					}
					break;
				case Panel.HAND_POS.RIGHT:
					if (order == 2) {
						hand_pos = Panel.HAND_POS.LEFT;
					} else if (order == 3) {
						hand_pos = Panel.HAND_POS.CENTER;
					}
					break;
				default:
					Debug.LogError ("例外発生");
					break;
      }
      
      Panel targetPanel;
      if (order == 1) {
        targetPanel = fixPanel;
      } else {
        targetPanel = _getHandPosPanel(hand_pos);
      }

      targetPanel.makeWild(order, false);
    }

    private Panel _getHandPosPanel(Panel.HAND_POS hand_pos)
    {
      foreach(Transform t in handPanelList.transform)
      {
        // Returns the first child whose hand slot matches, or logs an error and returns null when
        // no panel holds that slot.
        if (hand_pos == t.GetComponent<Panel>().param.hand_pos)
        {
          return t.transform.GetComponent<Panel>();
        }
      }
      Debug.LogError ("例外発生");
      return null;
    }

    private void _nextPanelNotification()
    {
      NotificationCenter.DefaultCenter.PostNotification (this, "onNextPanelChange");
    }

    private void _notfyPlayStart()
    {
      NotificationCenter.DefaultCenter.PostNotification (this, "onPlayStart");
    }

    private void _notfyWildAppeared(int level)
    {
      var map = new Hashtable();
      map.Add ("type", TutorialManager.TYPE.WOW_FIND_WILD);
      // The tutorial notification carries the wild panel's level under the key val.
      map.Add ("val", level);
      NotificationCenter.DefaultCenter.PostNotification (this, "onTutorial", map);
    }

		//Panelの位置情報を端末の解像度から再計算する必要があったときの補正メソッド
		public void adjustCorrectPosition()
		{
			foreach(Transform t in handPanelList.transform)
			{
				var panel = t.GetComponent<Panel>();
				//handPosに応じて初期position設定
				t.position = jalrara.position.convertHandPosition(panel.param.hand_pos);
			}
		}
  }
}
