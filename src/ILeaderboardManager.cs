/*
 * Declares a leaderboard source that loads ranked lists and the user's own entry for per-level
 * scores and times and for gauntlet and marathon hunt records. It exposes the loaded list, the
 * user's entry and a loading flag for each.
 */
using System.Collections.Generic;

public interface ILeaderboardManager
{
    List<Entry> Entries { get; set; }
    Entry UserEntry { get; set; }

    bool IsLoadingList { get; set; }
    bool IsLoadingUser { get; set; }

    string LastEntry { get; set; }

    /// <summary>
    /// Per-level loaders take world and level, and every loader takes isGlobal to choose the
    /// board's scope.
    /// </summary>
    void LoadTopScores(int world, int level, uint next, bool isGlobal);
    void LoadUserScore(int world, int level, bool isGlobal);

    void LoadBestTimes(int world, int level, uint next, bool isGlobal);
    void LoadUserTime(int world, int level, bool isGlobal);

    void LoadTopGauntletLives(uint next, bool isGlobal);
    void LoadUserGauntletLives(bool isGlobal);

    void LoadGauntletTimes(uint next, bool isGlobal);
    void LoadUserGauntletTime(bool isGlobal);

    void LoadTopMarathonHuntScores(uint next, bool isGlobal);
    void LoadUserMarathonHuntScore(bool isGlobal);

    void LoadTopMarathonHuntCombos(uint next, bool isGlobal);
    void LoadUserMarathonHuntCombos(bool isGlobal);
}
