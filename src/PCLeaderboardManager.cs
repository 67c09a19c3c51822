/*
 * Supplies leaderboard data without any network or storage: each Load method builds fixed sample
 * entries in memory and returns. List methods replace Entries with a new list of up to ten rows
 * for the page that starts at next, and user methods replace UserEntry with one fixed row. The
 * loading flags are set true and back to false within the same call, so they are already false
 * when the call returns. The world, level and isGlobal arguments are not used.
 */
using System;
using System.Collections.Generic;

public class PCLeaderboardManager
    : ILeaderboardManager
{
    #region Properties
    public List<Entry> Entries { get; set; }
    public Entry UserEntry { get; set; }

    public Boolean IsLoadingList { get; set; }
    public Boolean IsLoadingUser { get; set; }
    public String LastEntry { get; set; }
    #endregion

    #region Methods
    public void LoadTopScores(int world, int level, uint next, bool isGlobal)
    {
        IsLoadingList = true;

        Entries = new List<Entry>();

        // With next = 0, the loop gives positions "1" to "10" and scores 1000 to 10000 as
        // eight-digit strings, "00001000" to "00010000". Reverse puts position 10 first, and the
        // sort by numeric position puts position 1 back at the top, so the lowest position holds
        // the lowest score.
        for (uint i = next; i < next + 10; i++)
        {
            Entries.Add(new Entry("@SAMPLEPLAYER", (i + 1).ToString(), ((Entries.Count + 1) * 1000).ToString("00000000")));
        }

        Entries.Reverse();

        Entries.Sort(delegate(Entry x, Entry y)
            {
                // Positions are compared as integers rather than strings, so "10" sorts after "9";
                // Convert.ToInt32 throws on a position that is not numeric.
                return Convert.ToInt32(x.Position).CompareTo(Convert.ToInt32(y.Position));
            });

        IsLoadingList = false;
    }

    public void LoadUserScore(int world, int level, bool isGlobal)
    {
        IsLoadingUser = true;

        UserEntry = new Entry("INSOMNIA 2015 DEMO", "10", "00001000");

        IsLoadingUser = false;
    }
    #endregion

    public void LoadBestTimes(int world, int level, uint next, bool isGlobal)
    {

        IsLoadingList = true;

        Entries = new List<Entry>();

        for (uint i = next; i < next + 10; i++)
        {
            // This list is not sorted: rows are added in ascending position, with times "00:00:01"
            // to "00:00:10" for a page of ten.
            Entries.Add(new Entry("GEAR GAUNTLET" + (i + 1), (i + 1).ToString(), "00:00:" + ((Entries.Count + 1) * 1).ToString("00")));
        }

        IsLoadingList = false;
    }

    public void LoadUserTime(int world, int level, bool isGlobal)
    {

        IsLoadingUser = true;

        UserEntry = new Entry("DEMOPLAYER", "1", "00:00:01");

        IsLoadingUser = false;
    }

    public void LoadTopGauntletLives(uint next, bool isGlobal)
    {
        IsLoadingList = true;

        Entries = new List<Entry>();

        for (uint i = next; i < next + 10; i++)
        {
            // Rows past index 25 are skipped, so next = 20 gives six rows (i = 20 to 25) and next
            // = 26 or more gives an empty list. The "000" format only sets a minimum of three
            // digits, so the first row's value is "1000".
            if (i > 25)
                continue;
            Entries.Add(new Entry("GEAR GAUNTLET" + (i + 1), (i + 1).ToString(), ((Entries.Count + 1) * 1000).ToString("000")));
        }

        Entries.Reverse();
        Entries.Sort(delegate(Entry x, Entry y)
        {
            return Convert.ToInt32(x.Position).CompareTo(Convert.ToInt32(y.Position));
        });

        IsLoadingList = false;
    }

    public void LoadUserGauntletLives(bool isGlobal)
    {

        IsLoadingUser = true;

        UserEntry = new Entry("GAUNTLETMODE", "10", "067");

        IsLoadingUser = false;
    }

    public void LoadGauntletTimes(uint next, bool isGlobal)
    {
        IsLoadingList = true;

        Entries = new List<Entry>();

        for (uint i = next; i < next + 10; i++)
        {
            if (i > 25)
                continue;
            // Unlike the other lists, the name and position use i rather than i + 1, so next = 0
            // gives a row at position "0". Times use three digits, starting at "00:00:001".
            Entries.Add(new Entry("GEAR GAUNTLET" + (i), i.ToString(), "00:00:" + ((Entries.Count + 1) * 1).ToString("000")));
        }

        IsLoadingList = false;
    }

    public void LoadUserGauntletTime(bool isGlobal)
    {

        IsLoadingUser = true;

        UserEntry = new Entry("GAUNTLETTIME", "1", "00:00:012");

        IsLoadingUser = false;
    }

    public void LoadTopMarathonHuntScores(uint next, bool isGlobal)
    {
        IsLoadingList = true;

        Entries = new List<Entry>();
        uint converter = 0;
        for (uint i = next; i < next + 10; i++)
        {
            // Positions run next + 9 down to next, so page 1 (next = 1) shows 10 down to 1. After
            // the sort, position next comes first and holds the largest score, "00010000".
            converter = next + 9 - (i - next); //We want the reverse of our desired list
            Entries.Add(new Entry("GEAR GAUNTLET" + (i + 1), converter.ToString(), ((Entries.Count + 1) * 1000).ToString("00000000")));
        }

        // Reverse turns the positions back to ascending order, so the sort that follows leaves the
        // order unchanged.
        Entries.Reverse();
        Entries.Sort(delegate(Entry x, Entry y)
        {
            return Convert.ToInt32(x.Position).CompareTo(Convert.ToInt32(y.Position));
        });

        IsLoadingList = false;
    }

    public void LoadUserMarathonHuntScore(bool isGlobal)
    {

        IsLoadingUser = true;

        UserEntry = new Entry("MARATHONMODE", "10", "00001000");

        IsLoadingUser = false;
    }

    public void LoadTopMarathonHuntCombos(uint next, bool isGlobal)
    {
        IsLoadingList = true;

        Entries = new List<Entry>();

        uint converter = 0;
        for (uint i = next; i < next + 10; i++)
        {
            // Same reversal as the hunt scores: position next ends up first with score
            // "00010000".
            converter = next + 9 - (i - next); //We want the reverse of our desired list
            Entries.Add(new Entry("GEAR GAUNTLET" + (i + 1), converter.ToString(), ((Entries.Count + 1) * 1000).ToString("00000000")));
        }

        Entries.Reverse();
        Entries.Sort(delegate(Entry x, Entry y)
        {
            return Convert.ToInt32(x.Position).CompareTo(Convert.ToInt32(y.Position));
        });

        IsLoadingList = false;
    }

    public void LoadUserMarathonHuntCombos(bool isGlobal)
    {

        IsLoadingUser = true;

        UserEntry = new Entry("MARATHONCOMBO", "10", "00001000");

        IsLoadingUser = false;
    }
}
