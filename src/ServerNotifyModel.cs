/*
 * Reads the server notice for this app from the config JSON (notices[], matched by app_id) and
 * posts onServerNotifyModel with data["response"]; posts nothing when there is no notice.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class ServerNotifyModel : MonoBehaviour {
    public class Request {
        public string app_id;
        public string api_url;
    }

    public class Response {
        public int id;
        public int show_count;
        public string title;
        public string message;
        public DialogManager.BUTTON_TYPE ok_button;
        public DialogManager.BUTTON_TYPE cancel_button;
        public string url;
    }

    public void request(Request req) {
        // The callback gets the parsed config; a null root ends here, so nothing is posted.
        Tack.NetworkService.Instance.downloadJson(req.api_url, (JSONNode root) => {
            if (root == null) {
                return;
            }
            JSONNode notices = root["notices"];
            // Testing notices for null in the loop condition lets a config with no notices key
            // skip the loop.
            for (int i = 0; notices != null && i < notices.Count; i++) {
                JSONNode n = notices[i];
                // The match is an exact string compare. The return after posting stops the scan,
                // so only the first matching notice is used.
                if (n["app_id"].Value != req.app_id) {
                    continue;
                }
                Response res = new Response();
                res.id = n["id"].AsInt;
                res.show_count = n["show_count"].AsInt;
                res.title = n["title"].Value;
                res.message = n["message"].Value;
                // A name that is not a BUTTON_TYPE member falls back to the default given here: a
                // missing ok_button gives OK, and "CANCEL" there gives CANCEL.
                res.ok_button = _parseButton(n["ok_button"].Value, DialogManager.BUTTON_TYPE.OK);
                res.cancel_button = _parseButton(n["cancel_button"].Value, DialogManager.BUTTON_TYPE.CANCEL);
                res.url = n["url"].Value;

                Hashtable data = new Hashtable();
                data.Add("response", res);
                NotificationCenter.DefaultCenter.PostNotification(this, "onServerNotifyModel", data);
                return;
            }
        });
    }

    private DialogManager.BUTTON_TYPE _parseButton(string name, DialogManager.BUTTON_TYPE def) {
        DialogManager.BUTTON_TYPE type;
        // Enum.TryParse here is case-sensitive, so "ok" gives the default. A numeric string such
        // as "1" parses to that underlying value.
        return Enum.TryParse(name, out type) ? type : def;
    }
}
