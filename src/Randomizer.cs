using UnityEngine;
using System.Collections;

/// <summary>
/// Picks an int key from a Hashtable of key → int weight, with a chance proportional to its weight.
/// </summary>
public static class Randomizer {
    public static int makeRandomWithWeight(Hashtable picks) {
        int sum = 0;
        foreach (DictionaryEntry kv in picks) {
            sum +=(int) kv.Value;
        }
        // rand lies in 1..sum. If the total weight is zero or empty, Range(1,1) returns 1, no key
        // matches, and the code falls through to the error log.
        int rand = UnityEngine.Random.Range(1, sum + 1);
        foreach (DictionaryEntry kv in picks) {
            sum -=(int) kv.Value;
            // Example with {0:1, 1:3} visited as 0 then 1, so sum=4: rand=4 returns key 0
            // (remaining 3<4), and rand 1–3 return key 1, a 1:3 split.
            if (sum < rand) {
                return (int) kv.Key;    
            }
        }
        // ここにきたらえらー
        Debug.LogError("sum: " + sum + " | rand: " + rand);
        // This fallback key is returned only when no entry matched.
        return 1;
    }
    
    // 動作チェック
    private static void _checkRandomWithWeight(int exec_count, Hashtable picks) {
        Hashtable result = new Hashtable();
        // Counts are pre-seeded for keys 0–4 only.
        for (int i = 0; i < 5; i++) {
            result[i] = 0;
        }
        for (int i = 0; i < exec_count; i++) {
            int index = makeRandomWithWeight(picks);
            result[index] = (int) result[index] + 1;
        }
        foreach (DictionaryEntry kv in result) {
            Debug.Log(kv.Key + " : " + kv.Value);
        }
    }
}
