/*
 * Holds the player's star balance in a static field clamped to MIN_VAL..MAX_VAL. Every change is
 * written to saved data and announced with onPointChange. Start loads the saved balance, and
 * gainPoint and usePoint both go through setCurrentPoint.
 */
using UnityEngine;
using Tack;

namespace Jalrara
{
    public class PointModel : SingletonMonoBehaviour<PointModel>
    {



        /// <summary>
        /// Never assigned, so the balance floors at 0, and spending more than is held leaves 0.
        /// </summary>
        public readonly int MIN_VAL;


        CommonClasses common;
        public readonly int MAX_VAL = 999999;


        public static int current_point = 0;


        void Start()
        {
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();

            init();
        }


        public void init()
        {
            setCurrentPoint(SaveWrapper.getInt(KeyDefine.CURRENT_POINT, 0));
            _pointNotification();
        }

        /// <summary>
        /// An INIT boot writes 0 instead of the current balance.
        /// </summary>
        public void save(GameService.BOOT boot)
        {
            if (boot == GameService.BOOT.INIT)
            {
                SaveWrapper.setInt(KeyDefine.CURRENT_POINT, 0);
            }
            else
            {
                SaveWrapper.setInt(KeyDefine.CURRENT_POINT, current_point);
            }
        }




        public void gainPoint(int val)
        {
            setCurrentPoint(current_point + val);

        }

        public bool isPointEnough(int val)
        {
            return current_point - val >= 0;
        }

        public void usePoint(int val)
        {
            setCurrentPoint(current_point - val);
        }

        /// <summary>
        /// Rejects a purchase that would reach or pass the cap: with 999000 stars, adding 999 gives
        /// 999999 and returns false.
        /// </summary>
        public bool canPurchase(int purchase_val)
        {
            Debug.Log(MAX_VAL);
            Debug.Log(current_point + purchase_val);
            if (MAX_VAL <= current_point + purchase_val)
            {
                return false;
            }

            return true;
        }

        public void setCurrentPoint(int val)
        {

            val = Mathf.Min(val, MAX_VAL);
            val = Mathf.Max(val, MIN_VAL);

            current_point = val;
            SaveWrapper.setInt(KeyDefine.CURRENT_POINT, current_point);

            _pointNotification();
        }



        void _pointNotification()
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "onPointChange");
        }



    }
}
