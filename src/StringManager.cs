/*
 * Texts of the game in every language, read from Resources/Master/strings (key + one column per
 * language code) by MasterTableBase. get returns the text in GameUtil.getLang()'s language, with
 * {0}, {1}... filled from args; an unknown key comes back as it is.
 */
using System.Collections.Generic;

public class StringMaster : MasterBase {
    public string key { get; set; }
    public string ja { get; set; }
    public string en { get; set; }
    public string zh_Hans { get; set; }
    public string zh_Hant { get; set; }
    public string kr { get; set; }
    public string de { get; set; }
}

public class StringManager {
    private static StringManager instance;
    private Dictionary<string, StringMaster> table = new Dictionary<string, StringMaster>();

    public static StringManager Instance {
        get {
            if (instance == null) {
                instance = new StringManager();
            }
            return instance;
        }
    }

    private StringManager() {
        var master = new MasterTableBase<StringMaster>();
        master.Load("Master/strings");
        foreach (var row in master.All) {
            table[row.key] = row;
        }
    }

    // 言語変更後、次のgetから新しい言語で読み直す
    public static void refreshLang() {
        instance = null;
    }

    public string get(string key, params string[] args) {
        StringMaster row;
        if (key == null || !table.TryGetValue(key, out row)) {
            return key;
        }
        var property = typeof(StringMaster).GetProperty(GameUtil.getLang());
        string text = property != null ? (string)property.GetValue(row, null) : null;
        if (string.IsNullOrEmpty(text)) {
            text = row.en;
        }
        text = text.Replace("\\n", "\n");
        for (int i = 0; args != null && i < args.Length; i++) {
            text = text.Replace("{" + i + "}", args[i]);
        }
        return text;
    }
}
