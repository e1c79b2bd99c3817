/*
 * NotifyCollection.Remove of an absent item must return false, raise no CollectionChanged event
 * and leave the contents 1, 2 in order.
 */
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class NotifyCollectionTests
    {
        [Fact]
        public void RemovingAnAbsentItemChangesNothing()
        {
            var collection = new NotifyCollection<int> { 1, 2 };
            var raised = 0;
            collection.CollectionChanged += (s, e) => raised++;

            Assert.False(collection.Remove(5));
            Assert.Equal(0, raised);
            Assert.Equal(new[] { 1, 2 }, collection);
        }
    }
}
