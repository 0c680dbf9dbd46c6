// Stands in for Game Center (Prime31 GameCenter): records the reported scores and achievements,
// has no friends, and opening the leaderboards prints it.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class GameCenterService
    {
        public static readonly List<int> Scores = new List<int>();
        public static readonly List<string> Achievements = new List<string>();

        public static void ReportScore(int score) => Scores.Add(score);

        public static void ReportAchievement(string achievementId) => Achievements.Add(achievementId);

        public static void ShowLeaderboards() => Console.WriteLine("Game Center: leaderboards opened");

        public static void LoadFriends(Action<List<string>> answer) => answer(new List<string>());
    }
}
