// Stands in for the video ads network: an ad is always available, plays for Length seconds of game
// time (the caller waits) and is reported watched. Only a test's own code sets TestUnavailable
// (no ad to show) or TestCancels (the viewer closes the ad early).
namespace Services
{
    public static class AdsService
    {
        public static bool TestUnavailable;
        public static bool TestCancels;

        public const float Length = 1f;

        public static bool IsAvailable => !TestUnavailable;

        /// <summary>Whether the ad that just played was watched to its end.</summary>
        public static bool Watched => !TestCancels;
    }
}
