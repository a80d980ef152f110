/*
 * Pops a "+N" label in above a merge point, lifts it with overshoot, then shrinks and fades it
 * out, using the Text cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalrara
{
    public class MergeScoreText : MonoBehaviour
    {
        Text text;

        public MergeScoreText()
        {

        }

        void Awake()
        {
            text = gameObject.GetComponent<Text>();
        }

        public void display(int score, Vector3 firstPos)
        {
            text.transform.DOScale(0.3f, 0f);
            // Raises the start 0.5 world units, so y 2.0 becomes 2.5.
            firstPos = new Vector3(firstPos.x, firstPos.y + 0.5f, firstPos.z);
            text.rectTransform.position = firstPos;
            text.text = "+" + score.ToString();
            text.DOFade(1, 0.05f);
            // Read after placing, so the 30-unit rise starts from the new spot.
            float nowY = text.rectTransform.anchoredPosition.y;
            text.rectTransform.DOAnchorPosY(nowY + 30f, 1.0f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                text.transform.DOScale(0, 0.2f);
                text.DOFade(0, 0.2f);
            });
        }
    }
}
