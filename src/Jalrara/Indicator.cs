using UnityEngine;

namespace Jalrara {
    // Shows and hides the loading indicator (the scene object named Indicator).
    public class Indicator : MonoBehaviour {
        private GameObject indicatorObj;

        private void Awake() {
            indicatorObj = GameObject.Find ("Indicator");
        }

        public void start() {
            indicatorObj.SetActive (true);
        }

        public void stop() {
            indicatorObj.SetActive (false);
        }
    }
}
