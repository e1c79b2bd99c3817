using System;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel
{
    public class LibraryStructureExtensionManager : NotificationBaseObject, IStructureExtensionManager
    {
        #region Methods

        /// <summary>
        /// Loads a function by export name from a fixed file path using a delegate type built for
        /// int, then invokes it with no arguments.
        /// </summary>
        public void SomeMethod()
        {
            Type t = AssemblyHelper.CreateDelegateType(typeof(int));
            Delegate d = AssemblyHelper.LoadFunction("C:\\Temp\\Rt_Algoritms.dll", "AddNumbers", t);
            d.DynamicInvoke();
        }
        #endregion
    }
}
