/*
 * Leaderboards through UnityEngine.Social: sign in, report the saved total and best scores once
 * signed in, and show the board.
 */
using UnityEngine;

public static class RankingUtility {
    public static void Auth() {
        Social.localUser.Authenticate((bool success) => {
            Debug.Log("ranking auth: " + success);
        });
    }

    public static void totalScore() {
        _report(SaveWrapper.getInt(KeyDefine.TOTAL_SCORE), Define.LEADERBOARD_ID_TOTAL);
    }

    public static void bestScore() {
        _report(SaveWrapper.getInt(KeyDefine.BEST_SCORE), Define.LEADERBOARD_ID_BEST);
    }

    public static void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    private static void _report(long score, string board) {
        if (!Social.localUser.authenticated) {
            return;
        }
        Social.ReportScore(score, board, (bool success) => {
            Debug.Log("ranking report " + board + ": " + score + " " + success);
        });
    }
}
