using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using System.Globalization;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class MasterTableBase<T> where T : MasterBase, new() {
    protected List<T> masters;

    public List<T> All {
        get {
            return masters;
        }
    }

    #region method
    public int getRowCount() {
        return All.Count;
    }
    #endregion

    #region load
    public void Load(string filePath) {
        var file = Resources.Load(filePath, typeof(TextAsset));
        var text = ((TextAsset)file).text;

        text = text.Trim().Replace("\r", string.Empty) + "\n";

        var lineList = text.Split('\n').ToList();

        //ヘッダ情報
        var headerString = lineList[0];
        lineList.RemoveAt(0);

        var headerElements = headerString.Split(',');

        //マスタ項目群を追加して作る
        masters = new List<T>();
        foreach (var line in lineList) {
            ParseLine(line, headerElements);
        }
    }

    private void ParseLine(string line, string[] headerElements) {
        var elements = line.Split(',');
        if (elements.Length == 1) {
            return;
        }
        if (elements.Length != headerElements.Length) {
            Debug.LogWarning(string.Format("can't load: {0}", line));
            return;
        }

        //パース用に、ヘッダ情報と要素を対応させたDictionaryを作る
        var dic = new Dictionary<string, string>();

        for (var i = 0; i < elements.Length; i++) {
            dic.Add(headerElements[i], elements[i]);
        }

        //パースする
        var master = new T();
        master.Load(dic);
        masters.Add(master);
    }
    #endregion
}

public class MasterBase {
    public void Load(Dictionary<string, string> param) {
        foreach (var key in param.Keys) {
            SetField(key, param[key]);
        }
    }

    private void SetField(string key, string value) {
        var property = GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (property == null) {
            return;
        }

        //空欄は数値型なら0として扱う
        if (value == string.Empty && property.PropertyType != typeof(string)) {
            value = "0";
        }

        if (property.PropertyType == typeof(int)) {
            property.SetValue(this, int.Parse(value), null);
        }
        else if (property.PropertyType == typeof(string)) {
            property.SetValue(this, value, null);
        }
        else if (property.PropertyType == typeof(double)) {
            property.SetValue(this, double.Parse(value, CultureInfo.InvariantCulture), null);
        }
        else if (property.PropertyType == typeof(float)) {
            property.SetValue(this, float.Parse(value, CultureInfo.InvariantCulture), null);
        }
        else if (property.PropertyType == typeof(decimal)) {
            property.SetValue(this, decimal.Parse(value, CultureInfo.InvariantCulture), null);
        }
    }
}
