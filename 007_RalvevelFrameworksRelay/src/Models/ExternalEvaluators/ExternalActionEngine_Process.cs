/*
 * Stores the executable path and the parameter string for the Process kind of external action, as
 * properties of a notifying structure node.
 */
using System.IO;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.ExternalEvaluators
{
    public class ExternalActionEngine_Process : NotificationBaseStructure, IExternalActionEngine
    {
        private string _Path;
        private string _Parameters;

        public ExternalActionEngine_Process()
        {
        }

        public string Path
        {
            get
            {
                return this._Path;
            }
            set
            {
                // Passes the property name and the backing field by reference, so
                // SetStructureProperty assigns the field itself; Parameters below follows the same
                // pattern.
                this.SetStructureProperty("Path", value, ref this._Path);
            }
        }

        public string Parameters
        {
            get
            {
                return this._Parameters;
            }
            set
            {
                this.SetStructureProperty("Parameters", value, ref this._Parameters);
            }
        }
    }
}
