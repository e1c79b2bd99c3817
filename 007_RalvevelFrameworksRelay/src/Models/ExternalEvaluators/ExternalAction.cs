/*
 * Holds the chosen kind of external action and hands out one engine per kind. Engines are created
 * on first use and cached, so switching the kind away and back returns the same engine with its
 * settings intact.
 */
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.ExternalEvaluators
{
    public class ExternalAction : NotificationBaseStructure
    {
        private ExternalActionEnum _TargetType;
        /// <summary>
        /// One entry per kind requested so far; it lives as long as this object.
        /// </summary>
        private readonly Dictionary<ExternalActionEnum, IExternalActionEngine> _TargetEngine = new Dictionary<ExternalActionEnum, IExternalActionEngine>();

        public ExternalActionEnum TargetType
        {
            get
            {
                return this._TargetType;
            }
            set
            {
                if (this._TargetType != value)
                {
                    this._TargetType = value;
                    this.OnPropertyChanged("TargetType");
                    // TargetEngine depends on TargetType, so a change to the kind is also reported
                    // for the engine.
                    this.OnPropertyChanged("TargetEngine");
                    this.OnStructureChanged();
                }
            }
        }

        public IExternalActionEngine TargetEngine
        {
            get
            {
                IExternalActionEngine result = null;
                // None yields null and is never cached. Any other kind missing from the cache is
                // created and stored, even when creation returns null, so an unsupported kind is
                // stored once and returns null from then on.
                if ((this._TargetType != ExternalActionEnum.None) && !this._TargetEngine.TryGetValue(this._TargetType, out result))
                {
                    result = this.GetExternalActionEngineInstance(this._TargetType);
                    this._TargetEngine.Add(this._TargetType, result);
                }
                return result;
            }
        }

        private IExternalActionEngine GetExternalActionEngineInstance(ExternalActionEnum type)
        {
            switch (type)
            {
                case ExternalActionEnum.Process:
                    // Process is the only kind that gets an engine; every other value falls to
                    // null.
                    return new ExternalActionEngine_Process();
                default:
                    return null;
            }
        }
    }
}
