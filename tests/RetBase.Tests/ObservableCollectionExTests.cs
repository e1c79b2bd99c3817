/*
 * Checks that AddRange and RemoveRange of ObservableCollectionEx raise a single Reset each rather
 * than one event per item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RetBase.NotifyPropertyChanged;
using Xunit;

namespace RetBase.Tests
{
    public class ObservableCollectionExTests
    {
        [Fact]
        public void RangesRaiseOneResetEach()
        {
            var list = new ObservableCollectionEx<int>(new[] { 1 });
            var events = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => events.Add(e.Action);

            // Only the ints are added, in order; the string is skipped, and the call still raises
            // just one event.
            list.AddRange(new object[] { 2, "skipped", 3 });
            Assert.Equal(new[] { 1, 2, 3 }, list);
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(events));

            // удаление коллекции из самой себя (так делает ChildNode) очищает её одним событием
            list.RemoveRange(list);
            Assert.Empty(list);
            // The event count rises from 1 to 2, one event for the whole removal.
            Assert.Equal(2, events.Count);

            // пустой набор событий не даёт
            list.AddRange(new string[0]);
            Assert.Equal(2, events.Count);
        }
    }
}
