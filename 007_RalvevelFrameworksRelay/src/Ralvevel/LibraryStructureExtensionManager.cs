using System;
using System.IO;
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
        /// Loads a function by export name from a library in the application directory using a delegate type built for
        /// int, then invokes it with no arguments.
        /// </summary>
        public void SomeMethod()
        {
            Type t = AssemblyHelper.CreateDelegateType(typeof(int));
            Delegate d = AssemblyHelper.LoadFunction(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Rt_Algoritms.dll"), "AddNumbers", t);
            d.DynamicInvoke();
        }
        #endregion
    }
}
