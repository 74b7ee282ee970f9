// Stand-in for Google Play Games services: PlayGamesPlatform and its events client (event counts are kept).
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly EventsClient Events = new EventsClient();
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public class EventsClient
    {
        // Count per event id; the host prints them, Social.Reset() clears them.
        public readonly Dictionary<string, ulong> counts = new Dictionary<string, ulong>();

        public void IncrementEvent(string eventId, uint steps)
        {
            counts.TryGetValue(eventId, out ulong c);
            counts[eventId] = c + steps;
        }
    }
}
