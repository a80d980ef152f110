using UnityEngine;
using Tack;

namespace Jalrara {
    // Downloads the app config and keeps it under KeyDefine.NETWORK_CONFIG.
    public class NetworkManager : MonoBehaviour {
        public void refreshConfig() {
            NetworkService.Instance.downloadJson (Define.NETWORK_CONFIG_URL, (config) => {
                if (config != null) {
                    SaveWrapper.setString (KeyDefine.NETWORK_CONFIG, config.ToString ());
                }
            });
        }
    }
}
