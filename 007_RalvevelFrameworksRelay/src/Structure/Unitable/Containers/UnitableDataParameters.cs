/*
 * A notifying object holding an ActiveTest string; the setter passes the new value through the
 * base SetProperty helper.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    public class UnitableDataParameters : NotificationBaseObject
    {
        private string _ActiveTest;
        public string ActiveTest
        {
            get { return _ActiveTest; }
            set { SetProperty(() => ActiveTest, value, ref _ActiveTest); }
        }
    }
}
