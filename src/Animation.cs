/*
 * Watches an Animator on this object or a child. When the current state of layer 0 has played
 * through once, it marks the animation finished and destroys the object if AUTO_DESTROY is set. It
 * also drives an optional shake: Shake creates a Wiggler on first use and restarts it with the
 * configured settings, and LateUpdate advances it every frame after that.
 */
using UnityEngine;
using System.Collections;
using Fie.Utility;

public class Animation : MonoBehaviour
{
    public bool AUTO_DESTROY = true;
    private bool isAnimationEnd = false;
    private Animator animator;

    /// <summary>
    /// シェイク
    /// </summary>
    public float shakeTotalTime = 0.5f;
    public int shakeTotalWiggleCount = 10;
    public Vector3 shakeWiggleRange = new Vector3(0.1f, 0.1f, 0f);
    private bool isWigglerInited = false;
    private Wiggler wiggler;

	void Start() {
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        StartCoroutine(CheckAnimationEnd());
    }

    void LateUpdate() {
        if (isWigglerInited) wiggler.UpdateWiggler(Time.deltaTime);
    }

    public bool IsAnimationEnd()
    {
        return isAnimationEnd;
    }

    private void DestroyObject()
    {
        Destroy(gameObject);
    }

    IEnumerator CheckAnimationEnd()
    {
        while (true) {
            // normalizedTime counts whole plays of the state, so a value of 1 means one full play;
            // for example, a 2 s clip reaches 1 after 2 s.
            float t = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

            if (t >= 1)
            {
                isAnimationEnd = true;

                if (AUTO_DESTROY)
                {
                    DestroyObject();
                }
                // The coroutine ends after the first completion, so IsAnimationEnd stays true even
                // if the state loops or changes.
                break;
            }
            yield return null;
        }
    }

    /*
        SE再生
    */
    private void PlaySe(string fileName)
    {
        AudioManager.Instance.PlaySe(fileName, 1.0f);
    }

    /*
        シェイクする
    */
    // シェイクの初期化
    private void Shake()
    {
        if (!isWigglerInited)
        {
            wiggler = new Wiggler(transform);
            isWigglerInited = true;
        }

        // The settings are read at call time, so the Set methods must run before Shake to take
        // effect; calling Shake again restarts the shake.
        wiggler.Initialize(shakeTotalTime, shakeTotalWiggleCount, shakeWiggleRange);
    }

    // 振動時間の設定
    private void SetShakeTotalTime(float t)
    {
        shakeTotalTime = t;
    }

    // 振動回数の設定
    private void SetShakeTotalWiggleCount(int c)
    {
        shakeTotalWiggleCount = c;
    }

    // 振動幅
    private void SetShakeWiggleRange(float r)
    {
        // The same range is used for x and y, with no movement on z; for example, 0.2 gives (0.2,
        // 0.2, 0).
        shakeWiggleRange = new Vector3(r, r, 0f);
    }

    // シェイクの停止
    private void ShakeStop()
    {
        // Zero time, count and range stop the shake; the wiggler only exists after Shake has run
        // once.
        wiggler.Initialize(0f, 0, Vector3.zero);
    }

    public void SetAnimationIndex(int num)
    {
        // The Animator controller must have an integer parameter named index.
        animator.SetInteger("index", num);
    }
}
