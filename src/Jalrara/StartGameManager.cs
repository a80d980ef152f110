/*
 * Saves and restores a game in progress. For a fresh start, save wipes the resume keys. Otherwise
 * it records the turn, every fixed grid panel, every hand panel, the deck, the score and the
 * points, then marks the game unfinished. For a new game, start deals through the deck; for a
 * load, it restores the turn and, after 0.05 s, rebuilds the hand and the grid from the saved
 * records. In both cases the state moves to PLAYING after 1 s. Each panel is saved as a seven-int
 * list: col, row, level, wild type, color, state, hand position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Jalrara
{
    public class StartGameManager : MonoBehaviour
    {
        CommonClasses common;
        JalraraClasses jalrara;

        void Awake()
        {
            // Both lookups run in Awake; save and start use these fields, so they depend on Awake
            // having run.
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
        }

        public void save(GameService.BOOT boot)
        {
            if (boot == GameService.BOOT.INIT)
            {
                Debug.Log("Reset Game");
                SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, 0);
                SaveWrapper.setInt(KeyDefine.LAST_CURRENT_TURN, 0);

                // With this flag false, nothing is recorded as a game to resume.
                SaveWrapper.setBool(KeyDefine.IS_GAME_UNFINISHED, false);
            }
            else
            {
                Debug.Log("Save Game");
                // Stored one below current_turn; _loadGame assigns the stored value back
                // unchanged.
                SaveWrapper.setInt(KeyDefine.LAST_CURRENT_TURN, GameService.current_turn - 1);
                _saveFixedPanelList();
				_saveHandPanelList();
                jalrara.deck.save();
                // Score and points receive the same non-INIT boot, so each writes its in-progress
                // value.
                common.score.save(boot);
                common.point.save(boot);

                SaveWrapper.setBool(KeyDefine.IS_GAME_UNFINISHED, true);
            }
        }

        public void start(GameService.BOOT boot)
        {
            _commonStartPrefix();

            if (boot == GameService.BOOT.INIT)
            {
                Debug.Log("Init Game");
                _initGame();
            }
            else
            {
                Debug.Log("Load Game");
                _loadGame();
            }

            _commonStartSuffix();
        }

        private void _initGame()
        {
            jalrara.deck.firstServe();
        }

        private void _loadGame()
        {
            GameService.current_turn = SaveWrapper.getInt(KeyDefine.LAST_CURRENT_TURN, 0);

			// Both loaders run together after 0.05 s; the hand loader is called first, but each
			// starts its own coroutine in the same frame.
			GameUtil.Instance.wait(0.05f, () =>
			{
                _loadHandPanelList();
                _loadFixedPanelList();
			});
        }

        private void _commonStartPrefix()
        {
        }

        private void _commonStartSuffix()
        {
            // Runs 1 s after start for both boots; on a load, the hand coroutine also sets LOADING
            // and PLAYING on its own timing.
            GameUtil.Instance.wait(1f, () =>
            {
                common.game.changeState(GameService.STATE.PLAYING);
            });
        }

        void _saveFixedPanelList()
        {
            List<int> tempList = new List<int>();

            // Every grid cell key is first overwritten with an empty list, so a cell whose panel
            // has gone keeps no old record.
            for (int i = 0; i < PositionManager.MAX_COL; i++)
            {
                for (int j = 0; j < PositionManager.MAX_ROW; j++)
                {
                    SaveWrapper.setList<int>(KeyDefine.SAVE_PANEL_ID_ + i + "_" + j, tempList);
                }
            }

            List<int> list = new List<int>();

            Panel.Param param = new Panel.Param();

            // Each fixed panel child becomes one record under its own col_row key, so two panels
            // on one cell would leave only the later one.
            foreach (Transform trans in jalrara.panel.fixedPanelList.transform)
            {
                list.Clear();

                param = trans.GetComponent<Panel>().param;

                list.Add(param.col_pos);
                list.Add(param.row_pos);
                list.Add(param.level);
                list.Add((int)param.wild_type);
                list.Add((int)param.color);
                list.Add((int)param.state);
                list.Add((int)param.hand_pos);

                SaveWrapper.setList<int>(KeyDefine.SAVE_PANEL_ID_ + param.col_pos + "_" + param.row_pos, list);
            }
        }

        void _saveHandPanelList()
        {
            List<int> tempList = new List<int>();

            for (int i = 0; i < DeckManager.MAX_HAND_COUNT; i++)
            {
                SaveWrapper.setList<int>(KeyDefine.SAVE_HAND_PANEL_ID_ + i, tempList);
            }

            List<int> list = new List<int>();

            Panel.Param param = new Panel.Param();

            foreach (Transform trans in jalrara.panel.handPanelList.transform)
            {
                list.Clear();

                param = trans.GetComponent<Panel>().param;

                list.Add(param.col_pos);
                list.Add(param.row_pos);
                list.Add(param.level);
                list.Add((int)param.wild_type);
                list.Add((int)param.color);
                list.Add((int)param.state);
                list.Add((int)param.hand_pos);

                // Hand slot keys start at 0, so hand_pos 1 is stored under slot 0.
                int index = (int)param.hand_pos - 1;

                SaveWrapper.setList<int>(KeyDefine.SAVE_HAND_PANEL_ID_ + index, list);
            }
        }

        void _loadFixedPanelList()
        {
            List<List<int>> postedList = new List<List<int>>();

            List<int> tempList = new List<int>();

            // Scanned column by column; empty lists mark cells with no panel and are skipped.
            for (int i = 0; i < PositionManager.MAX_COL; i++)
            {
                for (int j = 0; j < PositionManager.MAX_ROW; j++)
                {
                    tempList = SaveWrapper.getList<int>(KeyDefine.SAVE_PANEL_ID_ + i + "_" + j);

                    if (tempList.Count != 0)
                    {
                        postedList.Add(tempList);
                    }
                }
            }

            StartCoroutine(_postLoadedPanel(postedList));
        }
		
        void _loadHandPanelList()
        {
            List<List<int>> postedList = new List<List<int>>();

            List<int> tempList = new List<int>();

            for (int i = 0; i < DeckManager.MAX_HAND_COUNT; i++)
            {
                tempList = SaveWrapper.getList<int>(KeyDefine.SAVE_HAND_PANEL_ID_ + i);

                if (tempList.Count != 0)
                {
                    postedList.Add(tempList);
                }
            }

            // With no saved hand records, the serve coroutine is not started, so its indicator
            // stop and its PLAYING change do not happen on this path.
            if (postedList.Count != 0)
            {
                StartCoroutine(_serveLoadedPanel(postedList));
            }
        }

        IEnumerator _serveLoadedPanel(List<List<int>> postedList)
        {
            common.game.changeState(GameService.STATE.LOADING);

			// Example: three hand records take 0.1 + 3 × 0.2 = 0.7 s before PLAYING is set, and
			// each is dealt with a matching sound.
			yield return new WaitForSeconds (0.1f);
            foreach (List<int> postedData in postedList)
            {
                yield return new WaitForSeconds(0.2f);
                common.sound.matching();

                // Record indexes map as hand_pos 6, level 2, color 4 and wild type 3; the saved
                // col, row and state are not used for hand panels.
                jalrara.deck.serve(
                    (Panel.HAND_POS)postedData[6], postedData[2],
                    (Panel.COLOR)postedData[4],
                    (Panel.WILD_TYPE)postedData[3],
                    true
                );
            }
            common.indicator.stop();
            GameService.changeAvalableState(true, false);

            common.game.changeState(GameService.STATE.PLAYING);
            jalrara.deck.loadNextPanelColor();
        }

        IEnumerator _postLoadedPanel(List<List<int>> postedList)
        {
            foreach (List<int> postedData in postedList)
            {
                // Skips empty records; the load scan has already dropped those, so this only
                // guards other callers.
                if (postedData.Count == 0) { continue; }

                Panel.Param param = new Panel.Param();

                param.col_pos = postedData[0];
                param.row_pos = postedData[1];
                param.level = postedData[2];
                param.wild_type = (Panel.WILD_TYPE)postedData[3];
                param.color = (Panel.COLOR)postedData[4];
                param.state = (Panel.STATE)postedData[5];
                param.hand_pos = (Panel.HAND_POS)postedData[6];

                // All panels are placed within one frame; only after that does the coroutine wait
                // for afterFixedMethods(true).
                _placeLoadedPanel(param);
            }

            yield return StartCoroutine(jalrara.panel.afterFixedMethods(true));

            yield return null;
        }
		
        void _placeLoadedPanel(Panel.Param param)
        {
            Vector3 pos = jalrara.position.convertPosition(param.col_pos, param.row_pos);

            GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/jalrara/Panel"), pos, Quaternion.identity);

            // Rebuilt through initPanelData from the saved values; then the grid position is
            // restored and the state is forced to FIXED with no pending match, whatever state was
            // saved.
            Panel.Param loadedParam = jalrara.panel.initPanelData(param.hand_pos, param.level, param.color, param.wild_type, param.state);
            loadedParam.col_pos = param.col_pos;
            loadedParam.row_pos = param.row_pos;
            loadedParam.match_state = Panel.MATCH_STATE.NONE;
            loadedParam.state = Panel.STATE.FIXED;
            loadedParam.is_loaded = true;
            go.transform.GetComponent<Panel>().param = loadedParam;

            go.transform.DOScale( new Vector3(1f, 1f, 1f),0.5f);

            _fixLoadedPanel(go.transform.GetComponent<Panel>());
        }

        void _fixLoadedPanel(Panel targetPanelClass)
        {
            // Zero duration, so the shadow fade and the offsets take effect without animating:
            // shadow 0.03 below and dent 0.08 above the default dent height.
            float duration = 0f;

            targetPanelClass.shadow.DOFade(0f, duration);
            targetPanelClass.shadow.transform.DOLocalMoveY(targetPanelClass.defaultDentLocalPos.y - 0.03f, duration);
            targetPanelClass.dent.transform.DOLocalMoveY(targetPanelClass.defaultDentLocalPos.y + 0.08f, duration);

            // Parenting under fixedPanelList is what makes _saveFixedPanelList include this panel
            // on the next save.
            targetPanelClass.transform.parent = jalrara.panel.fixedPanelList.transform;
            // The name shows column, row and color in the hierarchy, such as "Panel col:2 row: 3 "
            // followed by the color.
            targetPanelClass.name = "Panel col:" +
                                          targetPanelClass.param.col_pos +
                                          " row: " +
                                          targetPanelClass.param.row_pos +
                                          " " +
                                          targetPanelClass.param.color;
        }
    }
}
