/*
 * Gives each subclass one shared instance. On first access, Instance creates a GameObject named
 * after the type, unless a scene-placed component already registered itself in Awake. Types whose
 * full name contains Service after the first character, as in Tack.NetworkService, are kept across
 * scene loads.
 */
using UnityEngine;

namespace Tack {
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
	    public static T Instance {
		    get {
			    if (instance == null) {
				    var obj = new GameObject (typeof(T).ToString ());
				    instance = obj.AddComponent<T >();

				    // "Service"がクラス名に含まれていればDontDestoryするサービスクラスとして扱う
				    if ( typeof(T).ToString().IndexOf("Service") > 0) {
					    DontDestroyOnLoad (instance);
				    }
			    }
			    return instance;
		    }
	    }
	
	    protected static T instance;
	
	    protected virtual void Awake ()
	    {
		    // A later copy leaves the static field pointing at the first instance.
		    if (instance == null) {
			    instance = (T)this;

			    // "Service" がクラス名に含まれていたら、DontDestoryするクラスとして扱う
			    if ( typeof(T).ToString().IndexOf("Service") > 0) {
				    DontDestroyOnLoad (instance);
			    }
		    }
	    }
    }
}
