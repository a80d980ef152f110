/// <summary>
/// Saves a score under the given key through SaveWrapper.
/// </summary>
public static class BackupClass {
    public static void saveVersionBestScore(string key, int score) {
        SaveWrapper.setInt(key, score);
    }
}
