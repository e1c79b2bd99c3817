/*
 * Rebuilds an IInfo object's channel collections from an XML tree while keeping existing child
 * objects wherever the XML still describes them, so their references stay valid. Each loader finds
 * one container element under rootXml and walks its children in document order. A child whose GUID
 * matches an existing item refreshes that item through FromXElement and moves it into place. Any
 * other child is built with ChildNode.XDeserialize and inserted, and leftover items past the last
 * written position are removed. The group loaders then regenerate a flat per-channel list from the
 * reconciled groups, so they must run after the groups are loaded.
 */
namespace QuaneDor.Info.Extensions
{
    using QuaneDor.Info.Base;
    using System;
    using System.Linq;
    using System.Xml.Linq;
    /// <summary>
    /// Extension methods on IInfo; each method only reads rootXml and mutates the collections
    /// exposed by the parent.
    /// </summary>
    public static class InfoXElementExtension
    {
        /// <summary>
        /// Loads the retom from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadRetomFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // A null parent or XML tree leaves the parent untouched rather than throwing.
            if (parent == null || rootXml == null)
            {
                return;
            }
            // NA stays the value whenever the InfoChangeType attribute is absent, which later
            // selects the full rebuild path.
            InfoChangeEventEnum infoChangeType = InfoChangeEventEnum.NA;
            XAttribute tmpXAttribute = rootXml.Attribute("InfoChangeType");
            if (tmpXAttribute != null)
            {
                // The parse result is ignored; the attribute is treated as a flags value, tested
                // below with bitwise AND and HasFlag.
                Enum.TryParse(tmpXAttribute.Value, out infoChangeType);
            }
            XElement tmpXElement = rootXml.Element("WorkingRetoms");
            // Without a WorkingRetoms element or a target list there is nothing to reconcile, so
            // the method stops before touching any Retom.
            if (tmpXElement == null || parent.WorkingRetoms == null)
            {
                return;
            }
            // Value-only path: taken when ValueChange is set but WorkingRetomsCollectionChange is
            // not, meaning the XML claims the list shape is unchanged.
            if ((infoChangeType & InfoChangeEventEnum.ValueChange) > 0 && !infoChangeType.HasFlag(InfoChangeEventEnum.WorkingRetomsCollectionChange) )
            {
                var chanels = tmpXElement.Elements(XName.Get("Retom"));
                // In-place updates pair the list and the XML by position, which is only sound when
                // both have the same length.
                if (parent.WorkingRetoms.Count == chanels.Count())
                {
                    for( int i = 0; i < parent.WorkingRetoms.Count; i++ )
                    {
                        Retom Retom = parent.WorkingRetoms[i];
                        // ElementAt walks the lazy sequence from the start on every call, so the
                        // cost grows with the square of the Retom count.
                        Retom.FromXElement(chanels.ElementAt(i));
                    }
                }
                else
                {
                    // A count mismatch overrides the claimed change type, so the collection
                    // rebuild below runs instead. For example, with 3 Retoms in the list and 4 in
                    // the XML, nothing is updated here and the second block handles all 4.
                    infoChangeType = InfoChangeEventEnum.WorkingRetomsCollectionChange;
                }
            }
            // Rebuild path: runs for NA (no attribute) or whenever the collection flag is set,
            // including when the branch above just set it.
            if (infoChangeType == InfoChangeEventEnum.NA || (infoChangeType & InfoChangeEventEnum.WorkingRetomsCollectionChange) > 0)
            {
                // Materialized to a list so the loop can index it and compare its Count while the
                // target list changes size.
                var chanels = tmpXElement.Elements("Retom").ToList();
                for (int i = 0; i < parent.WorkingRetoms.Count; i++)
                {
                    Retom Retom = parent.WorkingRetoms[i];
                    // Surplus Retoms are dropped one at a time. Decrementing i keeps the index on
                    // the same slot, and because the list shrinks, the loop ends once its count
                    // reaches the XML count. Example: 3 Retoms and 2 elements, so at i=2 the third
                    // is removed and the loop stops.
                    if (i >= chanels.Count)
                    {
                        parent.WorkingRetoms.RemoveAt(i);
                        -- i;
                        continue;
                    }
                    // Defaults used when an identity element or attribute is missing: SN -1, type
                    // Auto, empty GUID. A TryParse failure also leaves the out value at the type's
                    // default.
                    int RetomSN = -1; RetomTypeEnum RetomType = RetomTypeEnum.Auto; Guid RetomGUID = Guid.Empty;
                    // tmpXElement is reused here for the child lookups; the container was already
                    // read into chanels, so overwriting it does not affect the iteration.
                    if ((tmpXElement = chanels[i].Element("RetomSN")) != null)
                    {
                        int.TryParse(tmpXElement.Value, out RetomSN);
                    }
                    if ((tmpXElement = chanels[i].Element("Type")) != null)
                    {
                        Enum.TryParse<RetomTypeEnum>(tmpXElement.Value, out RetomType);
                    }
                    if ((tmpXAttribute = chanels[i].Attribute("GUID")) != null)
                    {
                        Guid.TryParse(tmpXAttribute.Value, out RetomGUID);
                    }
                    // A Retom is kept only when type, serial number and GUID all match the XML
                    // entry at the same position; any difference replaces it with a fresh object.
                    if (Retom.Type == RetomType && Retom.RetomSN == RetomSN && Retom.GUID == RetomGUID)
                    {
                        Retom.FromXElement(chanels[i]);
                    }
                    else
                    {
                        parent.WorkingRetoms.RemoveAt(i);
                        // The replacement is deserialized with the parent as its owner and placed
                        // at the same index, so later positions are unaffected.
                        parent.WorkingRetoms.Insert(i, (Retom)ChildNode.XDeserialize(chanels[i], parent, null));
                    }
                }
                // After the loop the list is never longer than the XML, so this only appends
                // entries the list did not yet have, starting at its current end.
                if (chanels.Count > parent.WorkingRetoms.Count)
                {
                    for (int i = parent.WorkingRetoms.Count; i < chanels.Count; ++i)
                    {
                        parent.WorkingRetoms.Insert(i, (Retom)ChildNode.XDeserialize(chanels[i], parent, null));
                    }
                }
            }
        }
        /// <summary>
        /// Loads the analog outputs from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadAnalogOutputsFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // No null guard on parent or rootXml here, unlike the Retom loader; a missing
            // container element or group list leaves the groups and flat channel list unchanged.
            XElement tmpXElement = rootXml.Element("AnalogOutputGroups");
            if (tmpXElement != null && parent.VirtualAnalogOutputGroups != null)
            {
                // groupIndex is the next target position in the group list. Every XML child
                // advances it by one, so the final list order follows document order.
                int groupIndex = 0;
                var chanels = tmpXElement.Elements();
                foreach (var item in chanels)
                {
                    XAttribute tmpXAttribute = item.Attribute("GUID");
                    // Reuse is attempted only while groupIndex is inside the current list; past
                    // its end every existing group has already been placed, so remaining elements
                    // are always deserialized.
                    if (tmpXAttribute != null && !string.IsNullOrEmpty(tmpXAttribute.Value) && groupIndex < parent.VirtualAnalogOutputGroups.Count)
                    {
                        Guid chanel_guid = Guid.Empty;
                        if (Guid.TryParse(tmpXAttribute.Value, out chanel_guid))
                        {
                            try
                            {
                                // Single throws when no group or more than one group has this
                                // GUID. The empty catch turns that into the fall-through below, so
                                // an unknown GUID creates a new group.
                                var virtualAnalogOutlutGroup = parent.VirtualAnalogOutputGroups.Single(p => p.GUID == chanel_guid);
                                if (virtualAnalogOutlutGroup != null)
                                {
                                    virtualAnalogOutlutGroup.FromXElement(item);
                                    // Example: groups [A,B,C] and XML order B,D,A. B is found at 1
                                    // and moved to 0, giving [B,A,C]. D has no match and is
                                    // inserted at 1, giving [B,D,A,C]. A is already at 2. The
                                    // trailing loop then removes C, leaving [B,D,A].
                                    if (parent.VirtualAnalogOutputGroups.IndexOf(virtualAnalogOutlutGroup) != groupIndex)
                                    {
                                        parent.VirtualAnalogOutputGroups.Remove(virtualAnalogOutlutGroup);
                                        parent.VirtualAnalogOutputGroups.Insert(groupIndex, virtualAnalogOutlutGroup);
                                    }
                                    ++groupIndex;
                                    // Skips the deserialize step, because the existing group was
                                    // refreshed and placed.
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }
                    // Reached for elements without a usable GUID attribute, with an unparsable
                    // GUID, with no single match, or once groupIndex has passed the list end.
                    VirtualAnalogOutputInfo tmpAnalogOutput =  (VirtualAnalogOutputInfo)ChildNode.XDeserialize(item, parent, null);
                    if (tmpAnalogOutput != null)
                    {
                        parent.VirtualAnalogOutputGroups.Insert(groupIndex, tmpAnalogOutput);
                    }
                    ++groupIndex;
                }
                // Removes every group after the last position written from the XML, which drops
                // groups the XML no longer lists.
                while (groupIndex < parent.VirtualAnalogOutputGroups.Count)
                {
                    parent.VirtualAnalogOutputGroups.RemoveAt(groupIndex);
                }
                // Second pass: flattens the groups, which are indexable with Count, into
                // VirtualAnalogOutputChanels in group order then member order. Example: groups of
                // 2 and 1 members fill positions 0-2, and any stale entries from position 3 on are
                // trimmed.
                int chanelIndex = 0;
                for (int i = 0; i < parent.VirtualAnalogOutputGroups.Count; ++i)
                {
                    var p = parent.VirtualAnalogOutputGroups[i];
                    for (int j = 0; j < p.Count; ++j)
                    {
                        // Direct cast, so a member that is not an AnalogOutputInfo throws
                        // InvalidCastException instead of being skipped.
                        var item = (AnalogOutputInfo)p[j];
                        // Appends when the flat list is shorter than the running channel position.
                        if (parent.VirtualAnalogOutputChanels.Count <= chanelIndex)
                        {
                            parent.VirtualAnalogOutputChanels.Insert(chanelIndex, item);
                        }
                        else if (parent.VirtualAnalogOutputChanels[chanelIndex] != item || parent.VirtualAnalogOutputChanels[chanelIndex].GUID != item.GUID)
                        {
                            parent.VirtualAnalogOutputChanels.RemoveAt(chanelIndex);
                            parent.VirtualAnalogOutputChanels.Insert(chanelIndex, item);
                        }
                        ++chanelIndex;
                    }
                }
                // Trims channels beyond the total member count of all groups.
                while (chanelIndex < parent.VirtualAnalogOutputChanels.Count)
                {
                    parent.VirtualAnalogOutputChanels.RemoveAt(chanelIndex);
                }
            }
        }
        /// <summary>
        /// Loads the analog inputs from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadAnalogInputsFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // Same group reconciliation as the analog outputs, applied to AnalogInputGroups and
            // VirtualAnalogInputGroups.
            XElement tmpXElement = rootXml.Element("AnalogInputGroups");
            if (tmpXElement != null && parent.VirtualAnalogInputGroups != null)
            {
                int groupIndex = 0;
                var chanels = tmpXElement.Elements();
                foreach (var item in chanels)
                {
                    XAttribute tmpXAttribute = item.Attribute("GUID");
                    // Existing groups are only matched while groupIndex is inside the current
                    // list; otherwise the element is deserialized as a new group.
                    if (tmpXAttribute != null && !string.IsNullOrEmpty(tmpXAttribute.Value) && groupIndex < parent.VirtualAnalogInputGroups.Count)
                    {
                        Guid chanel_guid = Guid.Empty;
                        if (Guid.TryParse(tmpXAttribute.Value, out chanel_guid))
                        {
                            try
                            {
                                // Single throws on a missing or duplicated GUID, and the empty
                                // catch sends such elements to deserialization.
                                var virtualAnalogInputGroup = parent.VirtualAnalogInputGroups.Single(p => p.GUID == chanel_guid);
                                if (virtualAnalogInputGroup != null)
                                {
                                    virtualAnalogInputGroup.FromXElement(item);
                                    if (parent.VirtualAnalogInputGroups.IndexOf(virtualAnalogInputGroup) != groupIndex)
                                    {
                                        // Moves the matched group to the position its element
                                        // holds in the XML, shifting the groups in between by one.
                                        parent.VirtualAnalogInputGroups.Remove(virtualAnalogInputGroup);
                                        parent.VirtualAnalogInputGroups.Insert(groupIndex, virtualAnalogInputGroup);
                                    }
                                    ++groupIndex;
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }
                    // New groups are created with the parent as owner and inserted at groupIndex.
                    var tmpAnalogInput = (VirtualAnalogInputInfo)ChildNode.XDeserialize(item, parent, null);
                    if (tmpAnalogInput != null)
                    {
                        parent.VirtualAnalogInputGroups.Insert(groupIndex, tmpAnalogInput);
                    }
                    ++groupIndex;
                }
                // Drops groups the XML no longer lists, which are everything after the last
                // written position.
                while (groupIndex < parent.VirtualAnalogInputGroups.Count)
                {
                    parent.VirtualAnalogInputGroups.RemoveAt(groupIndex);
                }
                // Rebuilds VirtualAnalogInputChanels from the groups' members in order, matching
                // slots by reference and GUID.
                int chanelIndex = 0;
                for (int i = 0; i < parent.VirtualAnalogInputGroups.Count; ++i)
                {
                    var p = parent.VirtualAnalogInputGroups[i];
                    for (int j = 0; j < p.Count; ++j)
                    {
                        // Uses as rather than a direct cast, so a member of another type becomes
                        // null instead of throwing at this line.
                        var item = p[j] as VirtualAnalogInputInfo;
                        if (parent.VirtualAnalogInputChanels.Count <= chanelIndex)
                        {
                            parent.VirtualAnalogInputChanels.Insert(chanelIndex, item);
                        }
                        else if (parent.VirtualAnalogInputChanels[chanelIndex] != item || parent.VirtualAnalogInputChanels[chanelIndex].GUID != item.GUID)
                        {
                            parent.VirtualAnalogInputChanels.RemoveAt(chanelIndex);
                            parent.VirtualAnalogInputChanels.Insert(chanelIndex, item);
                        }
                        ++chanelIndex;
                    }
                }
                // Removes flat entries beyond the total number of group members.
                while (chanelIndex < parent.VirtualAnalogInputChanels.Count)
                {
                    parent.VirtualAnalogInputChanels.RemoveAt(chanelIndex);
                }
            }
        }
        /// <summary>
        /// Loads the digital outputs from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadDigitalOutputsFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // Same reconciliation for DigitalOutputGroups into VirtualDigitalOutputGroups, then a
            // flatten into VirtualDigitalOutputs.
            XElement tmpXElement = rootXml.Element("DigitalOutputGroups");
            if (tmpXElement != null && parent.VirtualDigitalOutputGroups != null)
            {
                int groupIndex = 0;
                var chanels = tmpXElement.Elements();
                foreach (var item in chanels)
                {
                    XAttribute tmpXAttribute = item.Attribute("GUID");
                    // An element reuses an existing group only when its GUID attribute is
                    // non-empty, parses as a GUID, and groupIndex is still inside the list.
                    if (tmpXAttribute != null && !string.IsNullOrEmpty(tmpXAttribute.Value) && groupIndex < parent.VirtualDigitalOutputGroups.Count)
                    {
                        Guid chanel_guid = Guid.Empty;
                        if (Guid.TryParse(tmpXAttribute.Value, out chanel_guid))
                        {
                            try
                            {
                                // A GUID that matches no group, or more than one group, throws
                                // inside Single and is absorbed by the catch, so the element is
                                // deserialized instead.
                                var virtualDigitalOutputGroup = parent.VirtualDigitalOutputGroups.Single(p => p.GUID == chanel_guid);
                                if (virtualDigitalOutputGroup != null)
                                {
                                    virtualDigitalOutputGroup.FromXElement(item);
                                    if (parent.VirtualDigitalOutputGroups.IndexOf(virtualDigitalOutputGroup) != groupIndex)
                                    {
                                        // Remove followed by Insert relocates the existing object
                                        // rather than copying it, so references held elsewhere
                                        // stay valid.
                                        parent.VirtualDigitalOutputGroups.Remove(virtualDigitalOutputGroup);
                                        parent.VirtualDigitalOutputGroups.Insert(groupIndex, virtualDigitalOutputGroup);
                                    }
                                    ++groupIndex;
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }
                    // The deserialized object is cast to VirtualDigitalOutputInfo before insertion
                    // into the group list.
                    var tmpDigitalOutputGroup = (VirtualDigitalOutputInfo)ChildNode.XDeserialize(item, parent, null);
                    if (tmpDigitalOutputGroup != null)
                    {
                        parent.VirtualDigitalOutputGroups.Insert(groupIndex, tmpDigitalOutputGroup);
                    }
                    ++groupIndex;
                }
                // Groups past the last XML-driven position are removed.
                while (groupIndex < parent.VirtualDigitalOutputGroups.Count)
                {
                    parent.VirtualDigitalOutputGroups.RemoveAt(groupIndex);
                }
                // The flat VirtualDigitalOutputs list is rebuilt from group members in order, so
                // its indices line up with the group layout.
                int chanelIndex = 0;
                for (int i = 0; i < parent.VirtualDigitalOutputGroups.Count; ++i)
                {
                    var p = parent.VirtualDigitalOutputGroups[i];
                    for (int j = 0; j < p.Count; ++j)
                    {
                        var item = p[j] as VirtualDigitalOutputInfo;
                        if (parent.VirtualDigitalOutputs.Count <= chanelIndex)
                        {
                            parent.VirtualDigitalOutputs.Insert(chanelIndex, item);
                        }
                        else if (parent.VirtualDigitalOutputs[chanelIndex] != item || parent.VirtualDigitalOutputs[chanelIndex].GUID != item.GUID)
                        {
                            parent.VirtualDigitalOutputs.RemoveAt(chanelIndex);
                            parent.VirtualDigitalOutputs.Insert(chanelIndex, item);
                        }
                        ++chanelIndex;
                    }
                }
                // Trims flat outputs beyond the total number of group members.
                while (chanelIndex < parent.VirtualDigitalOutputs.Count)
                {
                    parent.VirtualDigitalOutputs.RemoveAt(chanelIndex);
                }
            }
        }
        /// <summary>
        /// Loads the digital inputs from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadDigitalInputsFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // Same reconciliation for DigitalInputGroups into VirtualDigitalInputGroups, then a
            // flatten into VirtualDigitalInputs.
            XElement tmpXElement = rootXml.Element("DigitalInputGroups");
            if (tmpXElement != null && parent.VirtualDigitalInputGroups != null)
            {
                int groupIndex = 0;
                var chanels = tmpXElement.Elements();
                foreach (var item in chanels)
                {
                    XAttribute tmpXAttribute = item.Attribute("GUID");
                    // GUID-based reuse applies only while groupIndex is inside the current group
                    // list.
                    if (tmpXAttribute != null && !string.IsNullOrEmpty(tmpXAttribute.Value) && groupIndex < parent.VirtualDigitalInputGroups.Count)
                    {
                        Guid chanel_guid = Guid.Empty;
                        if (Guid.TryParse(tmpXAttribute.Value, out chanel_guid))
                        {
                            try
                            {
                                // A missing or duplicated GUID throws here; the catch turns that
                                // into creation of a new group.
                                var virtualDigitalInputGroup = parent.VirtualDigitalInputGroups.Single(p => p.GUID == chanel_guid);
                                if (virtualDigitalInputGroup != null)
                                {
                                    virtualDigitalInputGroup.FromXElement(item);
                                    if (parent.VirtualDigitalInputGroups.IndexOf(virtualDigitalInputGroup) != groupIndex)
                                    {
                                        // Reorders the existing group to match XML order without
                                        // recreating it.
                                        parent.VirtualDigitalInputGroups.Remove(virtualDigitalInputGroup);
                                        parent.VirtualDigitalInputGroups.Insert(groupIndex, virtualDigitalInputGroup);
                                    }
                                    ++groupIndex;
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }
                    // Elements that could not be matched are deserialized with the parent as
                    // owner.
                    var tmpDigitalInputGroup = (VirtualDigitalInputInfo)ChildNode.XDeserialize(item, parent, null);
                    if (tmpDigitalInputGroup != null)
                    {
                        parent.VirtualDigitalInputGroups.Insert(groupIndex, tmpDigitalInputGroup);
                    }
                    ++groupIndex;
                }
                // Removes groups the XML no longer contains, which all sit after the last written
                // position.
                while (groupIndex < parent.VirtualDigitalInputGroups.Count)
                {
                    parent.VirtualDigitalInputGroups.RemoveAt(groupIndex);
                }
                // Flattens the groups' members into VirtualDigitalInputs in group order, so
                // channel positions follow the group layout.
                int chanelIndex = 0;
                for (int i = 0; i < parent.VirtualDigitalInputGroups.Count; ++i)
                {
                    var p = parent.VirtualDigitalInputGroups[i];
                    for (int j = 0; j < p.Count; ++j)
                    {
                        var item = p[j] as VirtualDigitalInputInfo;
                        if (parent.VirtualDigitalInputs.Count <= chanelIndex)
                        {
                            parent.VirtualDigitalInputs.Insert(chanelIndex, item);
                        }
                        else if (parent.VirtualDigitalInputs[chanelIndex] != item || parent.VirtualDigitalInputs[chanelIndex].GUID != item.GUID)
                        {
                            parent.VirtualDigitalInputs.RemoveAt(chanelIndex);
                            parent.VirtualDigitalInputs.Insert(chanelIndex, item);
                        }
                        ++chanelIndex;
                    }
                }
                // Trims flat inputs beyond the total number of group members.
                while (chanelIndex < parent.VirtualDigitalInputs.Count)
                {
                    parent.VirtualDigitalInputs.RemoveAt(chanelIndex);
                }
            }
        }
        /// <summary>
        /// Loads the aux dc from XML.
        /// </summary>
        /// <param name="parent">IInfo Class caller.</param>
        /// <param name="rootXml">XElement contained XML tree nodes.</param>
        /// <param name="loadValue">loadValue data contained in XElement.</param>
        public static void LoadAuxDCFromXML(this IInfo parent, XElement rootXml, bool loadValue = false)
        {
            // Single-level version of the same reconciliation for AuxDCChanels: the items are
            // channels themselves, so there is no second flattening pass.
            XElement tmpXElement = rootXml.Element("AuxDCChanels");
            if (tmpXElement != null && parent.VirtualAuxDCChanels != null)
            {
                int groupIndex = 0;
                var chanels = tmpXElement.Elements();
                foreach (var item in chanels)
                {
                    XAttribute tmpXAttribute = item.Attribute("GUID");
                    // Reuse needs a non-empty, parseable GUID attribute and a position still
                    // inside VirtualAuxDCChanels.
                    if (tmpXAttribute != null && !string.IsNullOrEmpty(tmpXAttribute.Value) && groupIndex < parent.VirtualAuxDCChanels.Count)
                    {
                        Guid chanel_guid = Guid.Empty;
                        if (Guid.TryParse(tmpXAttribute.Value, out chanel_guid))
                        {
                            try
                            {
                                // Single throws for an unknown or duplicated GUID, and the catch
                                // routes the element to deserialization.
                                var virtualAuxDCChanel = parent.VirtualAuxDCChanels.Single(p => p.GUID == chanel_guid);
                                if (virtualAuxDCChanel != null)
                                {
                                    virtualAuxDCChanel.FromXElement(item);
                                    if (parent.VirtualAuxDCChanels.IndexOf(virtualAuxDCChanel) != groupIndex)
                                    {
                                        // Moves the refreshed channel to its XML position without
                                        // recreating it.
                                        parent.VirtualAuxDCChanels.Remove(virtualAuxDCChanel);
                                        parent.VirtualAuxDCChanels.Insert(groupIndex, virtualAuxDCChanel);
                                    }
                                    ++groupIndex;
                                    continue;
                                }
                            }
                            catch { }
                        }
                    }
                    // New AuxDC channels are deserialized and cast as VirtualAnalogOutputInfo
                    // objects.
                    var tmpAuxDCChanel = (VirtualAnalogOutputInfo)ChildNode.XDeserialize(item, parent, null);
                    if (tmpAuxDCChanel != null)
                    {
                        parent.VirtualAuxDCChanels.Insert(groupIndex, tmpAuxDCChanel);
                    }
                    ++groupIndex;
                }
                // Channels after the last XML-driven position are removed, so the list ends up
                // mirroring the XML's children.
                while (groupIndex < parent.VirtualAuxDCChanels.Count)
                {
                    parent.VirtualAuxDCChanels.RemoveAt(groupIndex);
                }
            }
        }
    }
}
