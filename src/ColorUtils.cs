/*
 * Unpacks the low 24 bits of an integer into an opaque Unity Color.
 */
using UnityEngine;

public static class ColorUtils {
    // 0xRRGGBB -> opaque Color
    public static Color ToRGB(int hex) {
        return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
    }
}
