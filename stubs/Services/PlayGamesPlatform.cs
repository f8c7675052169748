// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): no service is reachable;
// Activate does nothing more, and Social.localUser stays the engine stand-in's signed-out user.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform: stand-in activated (no Google Play Games service)");
            return instance;
        }
    }
}
