/*
 * Saves DateTimes through SaveWrapper as their ToBinary number, and converts hours, minutes and
 * elapsed time into whole seconds.
 */
using System;
using UnityEngine;

namespace Sick {
public static class TimeClass {
    public static void saveDateTime(string key, DateTime dt) {
        SaveWrapper.setString(key, dt.ToBinary().ToString());
    }

    public static DateTime loadDateTime(string key) {
        long bin;
        if (long.TryParse(SaveWrapper.getString(key), out bin)) {
            return DateTime.FromBinary(bin);
        }
        // A missing or unparsable key loads as now, so its elapsed time reads as 0.
        return DateTime.Now;
    }

    // now - t
    public static int getPassedSeconds(DateTime t) {
        return getPassedSeconds(DateTime.Now, t);
    }

    // a - b
    public static int getPassedSeconds(DateTime a, DateTime b) {
        // The cast truncates, so 90.9 s gives 90. A later b gives a negative count, which
        // getSafeSec turns into 0.
        return (int)(a - b).TotalSeconds;
    }

    public static int getSecondsByHours(int hours) {
        return hours * 3600;
    }

    public static int getSecondsByMinutes(int minutes) {
        return minutes * 60;
    }

    public static int getSafeSec(int sec) {
        return Mathf.Max(sec, 0);
    }
}
}
