/*
 * Checks that an aggregator event delivers published payloads only to the subscribers whose filter
 * accepts them, and stops delivering once the subscription token is disposed.
 */
using System.Collections.Generic;
using Dalledor.Events;
using Xunit;

namespace Recar2.Tests.DalledorCore
{
    // Job: application events published through the event aggregator to their subscribers.
    public class EventsTests
    {
        public sealed class PlateRecognized : EventBase<string>
        {
        }

        [Fact]
        public void PublishedEventsReachTheFilteredSubscribersUntilTheyUnsubscribe()
        {
            var aggregator = new EventAggregator();
            var seen = new List<string>();

            var token = aggregator.GetEvent<PlateRecognized>()
                .Subscribe(seen.Add, plate => plate.StartsWith("A"), keepSubscriberRefrenceAlive: true);

            aggregator.GetEvent<PlateRecognized>().Publish("A123BC");
            aggregator.GetEvent<PlateRecognized>().Publish("B456DE");
            token.Dispose();
            aggregator.GetEvent<PlateRecognized>().Publish("A789FG");

            // B456DE fails the starts-with-A filter and A789FG comes after the token was disposed,
            // so A123BC is the only entry.
            Assert.Equal(new[] { "A123BC" }, seen);
            Assert.False(token.IsSubscribed);
        }
    }
}
