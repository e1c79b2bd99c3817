/*
 * Collection of tests that reports ITestContainer as its nodes' base type and always counts as
 * advanced. By default it allows switching and editing of content, and it uses a localized
 * test-collection description when none is given.
 */
using System;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    public class TestCollectionContainer : UniversalContainer
    {
        public TestCollectionContainer(string id = "Tests", LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = true, Type[] nodesType = null)
            : base(id, description ?? BaseLocalization.Containers.TestCollection(), descriptionExtended, canSwitchContent, isEditableContent, false, nodesType, null)
        {
            _IsDescriptionCompactPart = false;
        }

        public override bool IsAdvanced
        {
            get { return true; }
        }

        protected override Type GetNodesBaseType()
        {
            return typeof(ITestContainer);
        }
    }
}
