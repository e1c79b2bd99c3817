/*
 * Event arguments carrying one test container and an array of action containers, both fixed at
 * construction as read-only fields.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public class TestStateChangedArgs : EventArgs
    {
        public readonly ITestContainer Test;
        public readonly IActionContainer[] Actions;
        public TestStateChangedArgs(ITestContainer test, IActionContainer[] actions)
        {
            Test = test;
            Actions = actions;
        }
    }
}
