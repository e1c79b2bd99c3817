/*
 * A testable container that runs its test through a driver, passing data and a callback for ready
 * data, and reports whether it is running. It also clears results directly or by command, sets and
 * reads test data, counts tests and reports a nullable validity.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using QuaneDor.Driver;
using System;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public interface ITestContainer : ITestableContainer
    {
        bool IsRunning { get; }
        bool? IsValid();
        ICommand ClearResultCommand { get; }
        void Execute(IDriver driver, object data, Action<object> onDataReady);
        void ClearResult();
        void SetTestData(object[] result);
        object GetTestData();
        int GetTestCount();
    }
}
