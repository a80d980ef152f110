/*
 * Wraps a GoogleAnalyticsForApps tracker. init creates the tracker once and reports a /boot/
 * screen; after that, each screen view and each event is sent inside its own session start and
 * end.
 */
using UnityEngine;

namespace Tack {
    public class GoogleAnalyticsService : SingletonMonoBehaviour<GoogleAnalyticsService>
    {
        private GoogleAnalyticsForApps m_ga;

        public static GoogleAnalyticsService instance;

        public string profileId = Define.GOOGLE_ANALYTICS_ID;
        public string appname = "Levels";
        private string appversion = Define.BUNDLE_VERSION;
        public bool autoConnect = true;

        /// <summary>
        /// Must run before SendScreenTitle or SendEvent, because m_ga is only assigned in Connect.
        /// </summary>
        public void init()
        {
            Connect();
        }

        //画面遷移を記録する
        public void SendScreenTitle(string screenTitle)
        {
            m_ga.TrackSession(true);
            m_ga.TrackAppview(screenTitle);
            m_ga.TrackSession(false);
        }

        //イベントを記録する
        public void SendEvent(string eventName)
        {
            string label = "label";
            string action = "action";
            // Every event carries the fixed label and action strings and a value of 1; only the
            // name varies.
            int value = 1;
            m_ga.TrackSession(true);
            m_ga.TrackEvent(eventName, label, action, value);
            m_ga.TrackSession(false);
        }

        private void Connect()
        {
            Debug.Log("Analytics");
            Debug.Log(m_ga);
            // The null check means repeated init calls send /boot/ only once.
            if (m_ga == null)
            {
                m_ga = new GoogleAnalyticsForApps(profileId, appname, appversion, this);
                SendScreenTitle("/boot/");
            }
        }

    }
}
