/*
 * Reacts when a panel is fixed onto the board by looking for same-kind runs of up to two
 * neighbours in each of the four directions around it. Conflicting colour runs are dropped, and if
 * a vertical or horizontal line of three or more forms, the panel is animated, scored, merged into
 * its next form and sent back to the hand. onPanelFix sets fixPanel and calls _checkAllMatch,
 * which resets and then fills the shared per-check fields (totals, side colours, param lists);
 * _exceptNotMatchDoubleColor, _stackAction, _merge and _getMergeBonus read those fields later, so
 * they must run in that order within one check. When nothing matches, the deck serves a new hand
 * panel and afterFixedMethods advances the turn, marks each foundation EMPTY or FULL from the
 * fixed panels, and ends the game when no foundation is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Jalrara
{
	public class PanelManager : MonoBehaviour
	{
		/// <summary>
		/// Direction of a successful match, sent with the onPanelMatch notification; BOTH means the
		/// vertical and horizontal lines each reached two neighbours.
		/// </summary>
		public enum MATCH_ANGLE
		{
			HORIZONTAL,
			VERTICAL,
			BOTH,
			NONE
		}

		/// <summary>
		/// Scan direction from the fixed panel: TOP raises row_pos, DOWN lowers it, LEFT lowers
		/// col_pos and RIGHT raises it.
		/// </summary>
		enum MATCH_DIR
		{
			TOP,
			LEFT,
			RIGHT,
			DOWN
		}
		/// <summary>
		/// Number of hand panels turned wild after a merge (one, two or three); NONE upgrades the
		/// fixed panel with makeNext instead.
		/// </summary>
		enum MERGE_BONUS
		{
			NONE,
			SINGLE,
			DOUBLE,
			TRIPLE
		}
		
		CommonClasses common;
		JalraraClasses jalrara;

		public GameObject handPanelList;
		public GameObject fixedPanelList;

		public Panel fixPanel;

		/// <summary>
		/// Static so other classes can read it; set true when _stackAction starts and false once
		/// the score has been gained.
		/// </summary>
		public static bool is_merging = false;
		public static bool is_movable = false;
		
		/// <summary>
		/// Starts at 1 to count the fixed panel itself. Example: two matches above and one below
		/// give vertical_match_total 3, so match_total becomes 4.
		/// </summary>
		int match_total = 1;
		bool is_vertical_match = false;
		bool is_horizontal_match = false;
		/// <summary>
		/// Set by __is4MatchCenter2Wild; it makes _getMergeBonus return SINGLE before any threshold
		/// is checked.
		/// </summary>
		bool is_4match_center_2wild_case = false;

		int vertical_match_total = 0;
		int horizontal_match_total = 0;

		/// <summary>
		/// Colour of the last non-wild, non-NONE panel accepted on each side, compared by
		/// __isNotSameColor to find a line whose two sides show different colours.
		/// </summary>
		Panel.COLOR topMatchColor = Panel.COLOR.NONE;
		Panel.COLOR downMatchColor = Panel.COLOR.NONE;
		Panel.COLOR leftMatchColor = Panel.COLOR.NONE;
		Panel.COLOR rightMatchColor = Panel.COLOR.NONE;

		/// <summary>
		/// Panels accepted per side; unlike the axis totals, these are not reduced when
		/// __removePanelFromMatchList drops panels.
		/// </summary>
		int top_match_total = 0;
		int down_match_total = 0;
		int right_match_total = 0;
		int left_match_total = 0;

		/// <summary>
		/// Built only on a match: the fixed panel followed by the vertical and horizontal lists, so
		/// its count equals match_total; _merge reads it.
		/// </summary>
		List<Panel.Param> totalMatchParamList = new List<Panel.Param>();
		List<Panel.Param> verticalMatchParamList = new List<Panel.Param>();
		List<Panel.Param> horizontalMatchParamList = new List<Panel.Param>();

		// Use this for initialization
		void Start ()
		{
			// GameObject.Find returns null when the name is absent, so these scene objects must
			// exist before Start runs.
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
			
			handPanelList = GameObject.Find("HandPanelList");
			fixedPanelList = GameObject.Find("MainBoard/FixedPanelList");
			
			// Routes onPanelFix notifications to the method of that name, which starts every match
			// check.
			NotificationCenter.DefaultCenter.AddObserver(this, "onPanelFix");
		}

		//========= Game & Panel Action =========

		public void reset()
		{
			// Turns off the star appeal and destroys every fixed panel on the board.
			common.ui.switchStarAppeal(false);

			foreach (Transform t in fixedPanelList.transform)
			{
				Destroy(t.gameObject);
			}
		}

		public void destroyPanelsStart()
		{
			// All three coroutines run at the same time; only _destroyPanels waits before calling
			// retry.
			StartCoroutine(_refreshFlags());
			StartCoroutine(_destroyPanels());
			StartCoroutine(jalrara.deck.destroyPanels());
		}


		IEnumerator _destroyPanels()
		{
			foreach (Transform t in fixedPanelList.transform)
			{
				t.GetComponent<Panel>().animationDestroy();
				// Destroy animations are staggered by 0.05 s, so 20 panels take 1 s, followed by
				// the extra second below before retry.
				yield return new WaitForSeconds(0.05f);
			}

			yield return new WaitForSeconds(1.0f);

			common.game.retry();
		}


		/// <summary>
		/// Keeps colour and wild type consistent: a WILD colour forces wild_type COLOR, and a COLOR
		/// or NUMBER_AND_COLOR wild type forces colour WILD. Example: RED with wild_type NUMBER
		/// stays RED.
		/// </summary>
		public Panel.Param initPanelData(Panel.HAND_POS hand_pos, int level = 1, Panel.COLOR choose_color = Panel.COLOR.NONE, Panel.WILD_TYPE wild_type = Panel.WILD_TYPE.NONE, Panel.STATE state = Panel.STATE.POOL)
		{
			Panel.Param param = new Panel.Param();

			if (choose_color == Panel.COLOR.WILD)
			{
				wild_type = Panel.WILD_TYPE.COLOR;
			}

			param.wild_type = wild_type;

			if (wild_type == Panel.WILD_TYPE.COLOR || wild_type == Panel.WILD_TYPE.NUMBER_AND_COLOR)
			{
				choose_color = Panel.COLOR.WILD;
			}

			param.color = choose_color;
			param.level = level;
			param.state = state;
			param.hand_pos = hand_pos;

			return param;
		}

		void _checkAllMatch()
		{
			// These fields persist between fixes, so every total, list and side colour is reset
			// before scanning.
			is_vertical_match = false;
			is_horizontal_match = false;

			vertical_match_total = 0;
			horizontal_match_total = 0;

			match_total = 1;

			totalMatchParamList.Clear();
			verticalMatchParamList.Clear();
			horizontalMatchParamList.Clear();

			topMatchColor = Panel.COLOR.NONE;
			downMatchColor = Panel.COLOR.NONE;
			leftMatchColor = Panel.COLOR.NONE;
			rightMatchColor = Panel.COLOR.NONE;

			top_match_total = 0;
			down_match_total = 0;
			right_match_total = 0;
			left_match_total = 0;

			is_4match_center_2wild_case = false;


			// check top
			_checkMatchByDir(MATCH_DIR.TOP, fixPanel.param);
			_exceptNotMatchDoubleColor(MATCH_DIR.TOP);

			// vertical_match_total is shared by TOP and DOWN, so here it counts only panels above
			// the fixed panel.
			if (vertical_match_total >= 2)
			{
				is_vertical_match = true;
			}


			// check down
			_checkMatchByDir(MATCH_DIR.DOWN, fixPanel.param);
			// TOP and DOWN take the same branch in _exceptNotMatchDoubleColor, so this compares
			// the top and down colours after both scans.
			_exceptNotMatchDoubleColor(MATCH_DIR.TOP);

			// Example: one match above and one below give a total of 2, which makes a vertical
			// line of three.
			if (!is_vertical_match && vertical_match_total >= 2)
			{
				is_vertical_match = true;
			}

			if (is_vertical_match)
			{
				match_total += vertical_match_total;
			}
			else
			{
				// Without a vertical match, the found panels are not merged.
				verticalMatchParamList.Clear();
			}


			// check left
			_checkMatchByDir(MATCH_DIR.LEFT, fixPanel.param);

			if (horizontal_match_total >= 2)
			{
				is_horizontal_match = true;
			}

			// check right
			_checkMatchByDir(MATCH_DIR.RIGHT, fixPanel.param);
			// Compares the left and right colours once both sides have been scanned.
			_exceptNotMatchDoubleColor(MATCH_DIR.LEFT);

			if (!is_horizontal_match && horizontal_match_total >= 2)
			{
				is_horizontal_match = true;
			}


			if (is_horizontal_match)
			{
				match_total += horizontal_match_total;
			}
			else
			{
				horizontalMatchParamList.Clear();
			}


			// Match Check
			MATCH_ANGLE match_angle = MATCH_ANGLE.NONE;

			if (is_horizontal_match && is_vertical_match)
				match_angle = MATCH_ANGLE.BOTH;
			else if (is_horizontal_match)
				match_angle = MATCH_ANGLE.HORIZONTAL;
			else if (is_vertical_match)
				match_angle = MATCH_ANGLE.VERTICAL;

			if (match_angle != MATCH_ANGLE.NONE)
			{
				// Scales the panel up slightly while lifting it, fading in its shadow and moving
				// its dent, then lifts it further after a delay.
				Sequence seq = DOTween.Sequence();
				seq.Append(
					fixPanel.transform.DOScale(1.05f, 0.2f).SetDelay(0.05f).SetEase(Ease.InBack)
				);
				seq.Join(
					fixPanel.transform.DOLocalMoveY(fixPanel.transform.localPosition.y + 0.2f, 0.2f).SetEase(Ease.Linear)
				);
				seq.Join(
					fixPanel.shadow.DOFade(Panel.MAX_SHADOW_ALPHA, 0.2f)
				);
				seq.Join(
					fixPanel.dent.transform.DOLocalMoveY(fixPanel.defaultDentLocalPos.y, 0.2f)
				);
				seq.Append(
					fixPanel.transform.DOLocalMoveY(fixPanel.transform.localPosition.y + 0.1f, 0.5f).SetDelay(0.2f).SetEase(Ease.Linear)
				);
					
				totalMatchParamList.Add(fixPanel.param);
				totalMatchParamList.AddRange(verticalMatchParamList);
				totalMatchParamList.AddRange(horizontalMatchParamList);

				_notfyMatch(fixPanel.transform.gameObject, match_angle);
				// Sends the level one above the fixed panel's.
				_notfyTutorialNewLevel(fixPanel.param.level + 1);

				// Runs alongside the tween sequence above rather than after it.
				StartCoroutine(_stackAction());
			}
			else
			{
				_notMatch();
			}
		}

		void _notMatch()
		{
			// Refills the hand slot the fixed panel came from, then counts the turn.
			jalrara.deck.serve(fixPanel.param.hand_pos);
			StartCoroutine(afterFixedMethods(true));
		}

		void _exceptNotMatchDoubleColor(MATCH_DIR dir)
		{
			switch (dir)
			{
			case MATCH_DIR.TOP:
			case MATCH_DIR.DOWN:
				if (__isNotSameColor(topMatchColor, downMatchColor))
				{
					// The same colour pair is checked whichever of TOP or DOWN is passed.
					__exceptNotMatch(dir, topMatchColor, downMatchColor, top_match_total, down_match_total);
				}
				break;
			case MATCH_DIR.LEFT:
			case MATCH_DIR.RIGHT:
				if (__isNotSameColor(leftMatchColor, rightMatchColor))
				{
					__exceptNotMatch(dir, leftMatchColor, rightMatchColor, left_match_total, right_match_total);
				}
				break;
			}
		}

		/// <summary>
		/// Returns false when either side has no recorded colour or is WILD; true only for two
		/// different real colours.
		/// </summary>
		bool __isNotSameColor(Panel.COLOR a, Panel.COLOR b)
		{
			if (a == Panel.COLOR.NONE || b == Panel.COLOR.NONE || a == Panel.COLOR.WILD || b == Panel.COLOR.WILD)
				return false;

			if (a == b)
				return false;

			return true;
		}

		/// <summary>
		/// Decides which side's panels to drop based on how many panels both sides hold together.
		/// </summary>
		void __exceptNotMatch(MATCH_DIR dir, Panel.COLOR color_a, Panel.COLOR color_b, int total_a, int total_b)
		{
			int total = total_a + total_b;

			// Two panels on each side give a sum of 4, and both colours are kept.
			if (total >= 4)
				return;

			if (total == 3)
			{
				if (__is4MatchCenter2Wild(dir))
					return;

				// Example: two RED above and one BLUE below give 3, so BLUE is removed; on a tie,
				// color_a's side is removed.
				if (total_a > total_b)
					__removePanelFromMatchList(dir, color_b);
				else
					__removePanelFromMatchList(dir, color_a);

				return;
			}

			// One panel on each side: both colours are removed.
			if (total == 2)
				__removePanelFromMatchList(dir, color_a, color_b);
		}

		/// <summary>
		/// Returns the shared field list, not a copy, so sorting and removal by the caller change
		/// the lists _checkAllMatch uses.
		/// </summary>
		List<Panel.Param> _getListByDir(MATCH_DIR dir)
		{
			List<Panel.Param> list = new List<Panel.Param>();

			switch (dir)
			{
			case MATCH_DIR.TOP:
			case MATCH_DIR.DOWN:
				list = verticalMatchParamList;
				break;
			case MATCH_DIR.LEFT:
			case MATCH_DIR.RIGHT:
				list = horizontalMatchParamList;
				break;
			}

			return list;
		}

		/// <summary>
		/// Applies only when the fixed panel is wild. With three panels on one axis split one and
		/// two, sorting by position leaves at index 1 the neighbour on the two-panel side. Example:
		/// fixed at row 4 with matches at rows 3, 5 and 6 sorts to [3,5,6]; if row 5 is WILD, the
		/// two wilds sit in the middle of the four.
		/// </summary>
		bool __is4MatchCenter2Wild(MATCH_DIR dir)
		{
			if (fixPanel.param.color != Panel.COLOR.WILD)
				return false;
			
			List<Panel.Param> list = _getListByDir(dir);

			if (dir == MATCH_DIR.TOP || dir == MATCH_DIR.DOWN)
			{
				list.Sort(delegate(Panel.Param a, Panel.Param b) {
					return a.row_pos - b.row_pos;
				});
			}
			else
			{
				list.Sort(delegate(Panel.Param a, Panel.Param b) {
					return a.col_pos - b.col_pos;
				});
			}

			// Only the element at index 1 can satisfy the check.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].color == Panel.COLOR.WILD && i == 1)
				{
					is_4match_center_2wild_case = true;
					return true;
				}
			}	

			return false;
		}

		/// <summary>
		/// Removes panels of the given colour or colours from the axis list, clears their
		/// match_state and lowers that axis total by one per removal. If either colour is WILD,
		/// nothing is removed.
		/// </summary>
		void __removePanelFromMatchList(MATCH_DIR dir, Panel.COLOR color_a, Panel.COLOR color_b = Panel.COLOR.NONE)
		{
			if (color_a == Panel.COLOR.WILD || color_b == Panel.COLOR.WILD)
				return;

			List<Panel.Param> list = _getListByDir(dir);

			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].color == color_a)
				{
					list[i].match_state = Panel.MATCH_STATE.NONE;
					list.Remove(list[i]);

					switch (dir)
					{
					case MATCH_DIR.TOP:
					case MATCH_DIR.DOWN:
						vertical_match_total--;
						break;
					case MATCH_DIR.LEFT:
					case MATCH_DIR.RIGHT:
						horizontal_match_total--;
						break;
					}
				}

				// When only one colour is passed, the second comparison is skipped.
				if (color_b == Panel.COLOR.NONE)
					continue;

				if (list[i].color == color_b)
				{
					list[i].match_state = Panel.MATCH_STATE.NONE;
					list.Remove(list[i]);

					switch (dir)
					{
					case MATCH_DIR.TOP:
					case MATCH_DIR.DOWN:
						vertical_match_total--;
						break;
					case MATCH_DIR.LEFT:
					case MATCH_DIR.RIGHT:
						horizontal_match_total--;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Walks outward up to _getTryCount steps. Each step must match the fixed panel, and from
		/// the second step on it must also match the first panel found. The first empty cell or
		/// mismatch ends the walk. Accepted panels go into the axis list and totals, update the
		/// per-side count and colour, and pop.
		/// </summary>
		void _checkMatchByDir(MATCH_DIR dir, Panel.Param fixPanelParam)
		{
			int try_count = _getTryCount(dir, fixPanelParam);

			Panel secondPanel = null;

			for (int i = 1; i <= try_count; i++)
			{
				Panel matchedPanel = null;

				switch (dir)
				{
				case MATCH_DIR.TOP:
					matchedPanel = _findPanelByPosition(fixPanelParam.col_pos, fixPanelParam.row_pos + i);
					break;
				case MATCH_DIR.DOWN:
					matchedPanel = _findPanelByPosition(fixPanelParam.col_pos, fixPanelParam.row_pos - i);
					break;
				case MATCH_DIR.LEFT:
					matchedPanel = _findPanelByPosition(fixPanelParam.col_pos - i, fixPanelParam.row_pos);
					break;
				case MATCH_DIR.RIGHT:
					matchedPanel = _findPanelByPosition(fixPanelParam.col_pos + i, fixPanelParam.row_pos);
					break;
				}

				// _isMatchPanel returns false for null, so an empty cell ends the scan.
				if (_isMatchPanel(fixPanel, matchedPanel))
				{
					if (i == 1)
					{
						secondPanel = matchedPanel;
					}
					else if (secondPanel != null)
					{
						if (!_isMatchPanel(secondPanel, matchedPanel))	// preventing last card especia bug
						{
							break;
						}
					}

					switch (dir)
					{
					case MATCH_DIR.TOP:
					case MATCH_DIR.DOWN:
						vertical_match_total++;
						verticalMatchParamList.Add(matchedPanel.param);
						matchedPanel.changeMatchState(Panel.MATCH_STATE.VERTICAL);
						break;
					case MATCH_DIR.LEFT:
					case MATCH_DIR.RIGHT:
						horizontal_match_total++;
						horizontalMatchParamList.Add(matchedPanel.param);
						matchedPanel.changeMatchState(Panel.MATCH_STATE.HORIZONTAL);
						break;
					}

					// With two accepted panels, the farther one's countable colour overwrites the
					// nearer one's.
					Panel.COLOR color = matchedPanel.param.color;

					switch (dir)
					{
					case MATCH_DIR.TOP:
						top_match_total++;
						if (_isTotalMatchColorCountable(color))
							topMatchColor = color;
						break;
					case MATCH_DIR.DOWN:
						down_match_total++;
						if (_isTotalMatchColorCountable(color))
							downMatchColor = color;
						break;
					case MATCH_DIR.LEFT:
						left_match_total++;
						if (_isTotalMatchColorCountable(color))
							leftMatchColor = color;
						break;
					case MATCH_DIR.RIGHT:
						right_match_total++;
						if (_isTotalMatchColorCountable(color))
							rightMatchColor = color;
						break;
					}

					matchedPanel.preMatchPop();
				}
				else
				{
					break;
				}
			}
		}

		bool _isTotalMatchColorCountable(Panel.COLOR color)
		{
			return color != Panel.COLOR.NONE && color != Panel.COLOR.WILD;
		}

		/// <summary>
		/// Number of cells that exist in the given direction, clamped to 0 through 2. Example: if
		/// MAX_ROW were 5, max_row is 4, so row_pos 3 gives a TOP count of 1 and row_pos 0 gives a
		/// DOWN count of 0.
		/// </summary>
		int _getTryCount(MATCH_DIR dir, Panel.Param fixPanelParam)
		{
			int count = 0;
			int max_row = PositionManager.MAX_ROW - 1;
			int max_col = PositionManager.MAX_COL - 1;
			int min = 0;
			int max = 2;

			switch (dir)
			{
			case MATCH_DIR.TOP:
				count = Mathf.Clamp(max_row - fixPanelParam.row_pos, min, max);
				break;
			case MATCH_DIR.DOWN:
				count = Mathf.Clamp(fixPanelParam.row_pos, min, max);
				break;
			case MATCH_DIR.LEFT:
				count = Mathf.Clamp(fixPanelParam.col_pos, min, max);
				break;
			case MATCH_DIR.RIGHT:
				count = Mathf.Clamp(max_col - fixPanelParam.col_pos, min, max);
				break;
			}

			return count;
		}

		/// <summary>
		/// Linear search over the fixed panels; returns the first one at that cell, or null if the
		/// cell is empty.
		/// </summary>
		Panel _findPanelByPosition(int col_pos, int row_pos)
		{
			foreach (Transform t in fixedPanelList.transform)
			{
				Panel targetPanel = t.GetComponent<Panel>();

				if (targetPanel.param.row_pos == row_pos && targetPanel.param.col_pos == col_pos)
				{
					return targetPanel;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Waits total 0.6 s before _merge. Scoring uses match_total and the fixed panel's level
		/// before _merge changes the panel.
		/// </summary>
		IEnumerator _stackAction()
		{
			is_merging = true;

			yield return new WaitForSeconds(0.1f);

			fixPanel.transform.DOScale(0.9f, 0.1f);

			yield return new WaitForSeconds(0.05f);

			fixPanel.hover();

			yield return new WaitForSeconds(0.15f);

			GameService.changeAvalableState(false, true);
			common.ui.logoPunchLong();
			// Started without waiting, so the sounds overlap the rest of this sequence.
			StartCoroutine(matchSound());

			yield return new WaitForSeconds(0.2f);

			fixPanel.dent.transform.DOLocalMoveY(fixPanel.defaultDentLocalPos.y, 0.2f);

			int score = common.score.calcScore(fixPanel.param.level, match_total);
			common.score.gainScore(score);

			is_merging = false;

			yield return new WaitForSeconds(0.1f);

			// Merging happens before the score text is shown and the panel goes back to the hand.
			_merge();

			common.uipool.displayMergeScoreText(score, fixPanel.transform.position);

			fixPanel.backToHand(jalrara.position.convertHandPosition(fixPanel.param.hand_pos));
			fixPanel.dent.transform.DOLocalMoveY(fixPanel.defaultDentLocalPos.y, 0.2f);

			yield return null;
		}

		/// <summary>
		/// Counts normal and wild params in totalMatchParamList. choose_color is the colour of the
		/// last normal panel, or WILD if every panel is wild. A bonus turns hand panels wild;
		/// without a bonus, the fixed panel is upgraded.
		/// </summary>
		void _merge()
		{
			Panel.COLOR choose_color = Panel.COLOR.WILD;
			int wild_match_total = 0;	// wild of match = NUMBER
			int color_match_total = 0;	// common = COLOR

			foreach (Panel.Param param in totalMatchParamList)
			{
				// Example: a COLOR wild fixed panel plus two normal RED panels give 2 normal and 1
				// wild, and choose_color RED.
				if (param.wild_type == Panel.WILD_TYPE.NONE)	// Normal Type
				{
					color_match_total++;
					choose_color = param.color;
				}
				else
				{
					wild_match_total++;
				}
			}

			MERGE_BONUS merge_bonus = _getMergeBonus(wild_match_total);

			if (merge_bonus == MERGE_BONUS.SINGLE)
			{
				jalrara.deck.handPanelToWild(fixPanel, 1);
			}
			else if (merge_bonus == MERGE_BONUS.DOUBLE)
			{
				jalrara.deck.handPanelToWild(fixPanel, 1);
				jalrara.deck.handPanelToWild(fixPanel, 2);
			}
			else if (merge_bonus == MERGE_BONUS.TRIPLE)
			{
				jalrara.deck.handPanelToWild(fixPanel, 1);
				jalrara.deck.handPanelToWild(fixPanel, 2);
				jalrara.deck.handPanelToWild(fixPanel, 3);
			}
			else
			{
				fixPanel.makeNext(choose_color);
			}

			// Resets the mover before the deck moves the panel back to the hand.
			fixPanel.transform.GetComponent<PanelMover>().init();
			jalrara.deck.commonToHand(fixPanel);
		}

		/// <summary>
		/// The special 4-match case wins first, then thresholds are tested from highest to lowest,
		/// with match_total checked before wild_count within each tier. Example: match_total 5 with
		/// 3 wilds gives SINGLE through the match tutorial; match_total 6 with 5 wilds gives DOUBLE
		/// through the wild tutorial.
		/// </summary>
		MERGE_BONUS _getMergeBonus(int wild_count = 0)
		{
			if (is_4match_center_2wild_case)
			{
				_notfyTutorialMatch(4);
				return MERGE_BONUS.SINGLE;
			}

			if (match_total >= 9 || wild_count >= 7)
			{
				if (match_total >= 9)
					_notfyTutorialMatch(9);
				else
					_notfyTutorialWildMatch(7);

				return MERGE_BONUS.TRIPLE;
			}

			if (match_total >= 7 || wild_count >= 5)
			{
				if (match_total >= 7)
					_notfyTutorialMatch(7);
				else
					_notfyTutorialWildMatch(5);

				return MERGE_BONUS.DOUBLE;
			}

			if (match_total >= 5 || wild_count >= 3)
			{
				if (match_total >= 5)
					_notfyTutorialMatch(5);
				else
					_notfyTutorialWildMatch(3);

				return MERGE_BONUS.SINGLE;
			}

			return MERGE_BONUS.NONE;
		}
		
		IEnumerator matchSound()
		{
			// Plays one sound per panel in the match, 0.05 s apart.
			for (int i = 0; i < match_total; i++)
			{
				common.sound.matching();
				yield return new WaitForSeconds(0.05f);
			}
				
			yield return null;
		}

		//========= After Action =========
		public IEnumerator afterFixedMethods(bool is_increment_turn = true)
		{
			// _notMatch passes true, so a failed placement counts as a turn.
			if (is_increment_turn)
				common.game.incrementCurrentTurn();

			// Waits for foundation states to be rebuilt so the game-over check sees the current
			// board.
			yield return StartCoroutine(_refreshFlags());

			if (isGameOver())
			{
				common.game.gameover();
			}


			GameService.changeAvalableState(true, false);

			yield return null;
		}

		/// <summary>
		/// Game over when no foundation is EMPTY; an empty foundation list also gives true.
		/// </summary>
		public bool isGameOver()
		{
			bool is_gameover = true;

			foreach (Transform t in jalrara.foundation.foundationList.transform)
			{
				Foundation foundation = t.GetComponent<Foundation>();

				if (foundation.param.state == Foundation.STATE.EMPTY)
				{
					is_gameover = false;
				}
			}

			return is_gameover;
		}
	
		/// <summary>
		/// After a short delay, resets every foundation to EMPTY. Each fixed panel is then set to
		/// FIXED with its match state cleared, and the foundation at the same cell is marked FULL.
		/// The cost is fixed panels times foundations.
		/// </summary>
		IEnumerator _refreshFlags()
		{
			yield return new WaitForSeconds(0.03f);

			foreach (Transform t in jalrara.foundation.foundationList.transform)
			{
				Foundation foundation = t.GetComponent<Foundation>();
				foundation.changeState(Foundation.STATE.EMPTY);
			}

			int full_foundation_count = 0;

			foreach (Transform t in fixedPanelList.transform)
			{
				Panel panel = t.GetComponent<Panel>();
				panel.param.state = Panel.STATE.FIXED;
				panel.param.match_state = Panel.MATCH_STATE.NONE;

				foreach (Transform _t in jalrara.foundation.foundationList.transform)
				{
					Foundation foundation = _t.GetComponent<Foundation>();

					if (foundation.param.col_pos ==  panel.param.col_pos && foundation.param.row_pos == panel.param.row_pos)
					{
						foundation.changeState(Foundation.STATE.FULL);
						full_foundation_count++;
						break;
					}
				}
			}

			// At 20 or more full foundations, outside game over, the star appeal is shown;
			// otherwise it is hidden.
			if (full_foundation_count >= 20 && GameService.state != GameService.STATE.GAMEOVER)
				common.ui.switchStarAppeal(true);
			else
				common.ui.switchStarAppeal(false);

			yield return null;
		}

		/// <summary>
		/// Two panels match when their colour and level are equal, when either is a
		/// NUMBER_AND_COLOR wild, when colours are equal and either is a NUMBER wild, or when
		/// levels are equal and either is a COLOR wild. Example: RED 3 and BLUE 3 match only if one
		/// is a COLOR wild; initPanelData gives that panel the colour WILD, so only the level rule
		/// can apply.
		/// </summary>
		bool _isMatchPanel(Panel panel01, Panel panel02)
		{
			if (panel01 == null || panel02 == null)
				return false;

			if (panel01.param.color == panel02.param.color && panel01.param.level == panel02.param.level)
				return true;

			if (panel01.param.wild_type == Panel.WILD_TYPE.NUMBER_AND_COLOR || panel02.param.wild_type == Panel.WILD_TYPE.NUMBER_AND_COLOR)
				return true;

			if (panel01.param.color == panel02.param.color && panel01.param.wild_type == Panel.WILD_TYPE.NUMBER)
				return true;

			if (panel01.param.color == panel02.param.color && panel02.param.wild_type == Panel.WILD_TYPE.NUMBER)
				return true;

			if (panel01.param.level == panel02.param.level && panel01.param.wild_type == Panel.WILD_TYPE.COLOR)
				return true;

			if (panel01.param.level == panel02.param.level && panel02.param.wild_type == Panel.WILD_TYPE.COLOR)
				return true;

			return false;
		}

		bool _isAllMatchPanelMonotone()
		{
			return true;
		}

		void _notfyMatch(GameObject fixPanelObj, MATCH_ANGLE angle)
		{
			// Listeners read "gameObject" and "angle" from the notification data.
			Hashtable table = new Hashtable();

			table.Add("gameObject", fixPanelObj);
			table.Add("angle", angle);

			NotificationCenter.DefaultCenter.PostNotification(this, "onPanelMatch", table);
		}

		/// <summary>
		/// Public so other classes can ask for a foundation highlight through the notification
		/// center.
		/// </summary>
		public void notfyHighlight(GameObject o)
		{
			Hashtable table = new Hashtable();
			table.Add("gameObject", o);		
			NotificationCenter.DefaultCenter.PostNotification(this, "onFoundationHighlight", table);
		}

		void _notfyTutorialNewLevel(int level)
		{
			Hashtable table = new Hashtable();

			table.Add("type", TutorialManager.TYPE.WOW_NEW_LEVEL);
			table.Add("val", level);

			NotificationCenter.DefaultCenter.PostNotification(this, "onTutorial", table);
		}

		void _notfyTutorialMatch(int match_count)
		{
			Hashtable table = new Hashtable();

			// Only the special 4 case posts the SECRET4 type; every other count posts the normal
			// multi-match type.
			if (match_count == 4)
			{
				table.Add("type", TutorialManager.TYPE.WOW_MULTI_MATCH_BY_SECRET4);
			}
			else
			{
				table.Add("type", TutorialManager.TYPE.WOW_MULTI_MATCH_BY_NORMAL);
			}

			table.Add("val", match_count);

			NotificationCenter.DefaultCenter.PostNotification(this, "onTutorial", table);
		}
		
		void _notfyTutorialWildMatch(int match_count)
		{
			Hashtable table = new Hashtable();
			table.Add("type", TutorialManager.TYPE.WOW_MULTI_MATCH_BY_WILD);
			table.Add("val", match_count);

			NotificationCenter.DefaultCenter.PostNotification(this, "onTutorial", table);
		}

		//========= Event Handler =========
		void onPanelFix(NotificationCenter.Notification n)
		{
			// Requires a "gameObject" entry holding a Panel; fixPanel is then read by every match
			// method during this check.
			GameObject fixPanelObj = (GameObject)n.data["gameObject"];
			fixPanel = fixPanelObj.GetComponent<Panel>();
			_checkAllMatch();
		}

		//========= Debug =========
		public void debugPanel(Panel p)
		{
			// Logs the panel's parameters and sprite renderer name, one line per field.
			Debug.Log("-- Panel Debug --");
			Debug.Log("Name: " + p.gameObject.name);
			Debug.Log("State: " + p.param.state);
			Debug.Log("Level: " + p.param.level);
			Debug.Log("Color: " + p.param.color);
			Debug.Log("Wild Type: " + p.param.wild_type);
			Debug.Log("HandPos: " + p.param.hand_pos);
			Debug.Log("Row: " + p.param.row_pos + " Col: " + p.param.col_pos);
			Debug.Log("Sprite: " + p.spriteRenderer.name);
		}

		public void debugPanelParam(Panel.Param p)
		{
			// Logs only the colour and grid position of a param.
			Debug.Log("-- Panel.Param Debug --");
			Debug.Log("Color: " + p.color);
			Debug.Log("Row: " + p.row_pos + " Col: " + p.col_pos);
		}
	}
}
