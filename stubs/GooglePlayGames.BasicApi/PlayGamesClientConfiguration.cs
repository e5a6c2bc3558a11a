// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi): the client configuration, holding nothing.

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Empty result; the plugin's Builder also takes options.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
