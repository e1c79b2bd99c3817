using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Model
{
    /// <summary>
    /// Ведет списки групп модели по плоским спискам каналов: группа (родитель канала) входит в
    /// список групп, пока в плоском списке есть хоть один ее канал.
    /// </summary>
    public static class InfoModelGroupsExtension
    {
        public static void Groups(this IList<AnalogOutputInfo> chanels, InfoModel model)
        {
            Track(chanels, model.VirtualAnalogOutputGroups);
        }

        public static void Groups(this IList<AnalogInputInfo> chanels, InfoModel model)
        {
            Track(chanels, model.VirtualAnalogInputGroups);
        }

        public static void Groups(this IList<DigitalOutputInfo> chanels, InfoModel model)
        {
            Track(chanels, model.VirtualDigitalOutputGroups);
        }

        public static void Groups(this IList<DigitalInputInfo> chanels, InfoModel model)
        {
            Track(chanels, model.VirtualDigitalInputGroups);
        }

        private static void Track<TChanel, TGroup>(IList<TChanel> chanels, IList<TGroup> groups)
            where TChanel : ChildNode
            where TGroup : class
        {
            if (chanels == null || groups == null)
                return;
            Update(chanels, groups);
            var notify = chanels as INotifyCollectionChanged;
            if (notify != null)
                notify.CollectionChanged += (s, e) => Update(chanels, groups,
                    e.Action == NotifyCollectionChangedAction.Reset ? null : (e.OldItems ?? new TChanel[0]));
        }

        /// <summary>
        /// removed == null (start, Reset) drops every group without channels; otherwise only the groups
        /// of the removed channels are dropped, so groups read from XML before their channels are put
        /// back into the flat list stay. A group coming back takes its place in flat-list order.
        /// </summary>
        private static void Update<TChanel, TGroup>(IList<TChanel> chanels, IList<TGroup> groups, IList removed = null)
            where TChanel : ChildNode
            where TGroup : class
        {
            var present = chanels.Where(c => c != null).Select(c => c.Parent as TGroup).Where(g => g != null).Distinct().ToList();
            foreach (var group in groups.Where(g => !present.Contains(g)
                && (removed == null || removed.OfType<TChanel>().Any(c => c.Parent == g))).ToList())
                groups.Remove(group);
            foreach (var group in present.Where(g => !groups.Contains(g)).ToList())
                groups.Insert(System.Math.Min(present.IndexOf(group), groups.Count), group);
        }
    }
}
