/*
 * Pool of UI pieces under uiPoolList (Canvases/UICanvas/UIPoolList, set in the scene): a few "+N" merge score texts and three
 * star balloons, cloned once from their prefabs and used in turn, plus the StarUntapArea that
 * closes the balloons when tapped beside them.
 */
using UnityEngine;

namespace Jalrara {
    public class UIPoolManager : MonoBehaviour {
        public GameObject uiPoolList;

        /// <summary>
        /// These are the most merge texts and balloons that can show at once; a new request reuses
        /// the oldest clone.
        /// </summary>
        private readonly int MERGE_SCORE_TEXT_COUNT = 5;
        private readonly int POINT_BALLOON_COUNT = 3;

        private GameObject starUntapArea;
        private MergeScoreText[] mergeScoreTexts;
        private PointBalloon[] pointBalloons;
        private int merge_index = 0;
        private int balloon_index = 0;

        /// <summary>
        /// Start needs uiPoolList set beforehand and a StarUntapArea child under it. The untap area
        /// stays hidden until balloons open.
        /// </summary>
        private void Start() {
            starUntapArea = uiPoolList.transform.FindChild ("StarUntapArea").gameObject;
            switchStarUntapArea (false);

            mergeScoreTexts = new MergeScoreText[MERGE_SCORE_TEXT_COUNT];
            for (int i = 0; i < MERGE_SCORE_TEXT_COUNT; i++) {
                mergeScoreTexts[i] = _create ("MergeScoreText").GetComponent<MergeScoreText> ();
                // Merge texts start at scale zero, so they are invisible until display shows them.
                mergeScoreTexts[i].transform.localScale = Vector3.zero;
            }
            pointBalloons = new PointBalloon[POINT_BALLOON_COUNT];
            for (int i = 0; i < POINT_BALLOON_COUNT; i++) {
                pointBalloons[i] = _create ("PointBalloon").GetComponent<PointBalloon> ();
            }
        }

        private GameObject _create(string name) {
            GameObject go = Instantiate (Resources.Load<GameObject> ("Prefab/UIs/" + name));
            go.name = name;
            go.transform.SetParent (uiPoolList.transform, false);
            return go;
        }

        /// <summary>
        /// Round robin: with merge_index at 4, the fifth text shows and the index wraps to (4 + 1)
        /// % 5 = 0, so the next score reuses the first text.
        /// </summary>
        public void displayMergeScoreText(int score, Vector3 pos) {
            mergeScoreTexts[merge_index].display (score, pos);
            merge_index = (merge_index + 1) % MERGE_SCORE_TEXT_COUNT;
        }

        /// <summary>
        /// The index moves on before display. The balloon is then bound to the Panel component of
        /// panelObj, which must have one.
        /// </summary>
        public void displayPointBalloons(int point, Vector3 pos, GameObject panelObj) {
            PointBalloon balloon = pointBalloons[balloon_index];
            balloon_index = (balloon_index + 1) % POINT_BALLOON_COUNT;

            balloon.targetPanel = panelObj.GetComponent<Panel> ();
            balloon.display (point, pos);
        }

        public void switchStarUntapArea(bool is_on) {
            starUntapArea.SetActive (is_on);
        }
    }
}
