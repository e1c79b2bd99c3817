/*
 * Carries the outcome of a command through the threading layer: the command as an enum, an
 * optional XML query, a numeric result parsed from text, and two flags. The properties can be set
 * only by the constructors, so an instance cannot be changed once built.
 */
using System;
using RetBase.Threading;
using RetBase.Threading.PipePool;
using System.Xml.Linq;

namespace DranoVan.Threading.Communication.Base
{
    public class BaseCommandEventArgs : EventArgsHandled, ICommandEventArgs
    {
        public BaseCommandEventArgs() { }

        /// <summary>
        /// Result is set only when the text parses as an integer. "42" gives 42, while "ok", an
        /// empty string or null leave Result at its default of 0. Query stays null in this form.
        /// </summary>
        public BaseCommandEventArgs(Enum command, string result)
        {
            Command = command;

            int val = -1;
            if (int.TryParse(result, out val)) Result = val;
        }

        public BaseCommandEventArgs(Enum command, string result, XElement query)
        {
            Command = command;
            Query = query;

            int val = -1;
            if (int.TryParse(result, out val)) Result = val;
        }

        /// <summary>
        /// Chains to the full constructor, with IsCommandResive false.
        /// </summary>
        public BaseCommandEventArgs(Enum command, string result, XElement query, bool isPostAction)
            : this(command, result, query, isPostAction, false)
        {
        }

        public BaseCommandEventArgs(Enum command, string result, XElement query, bool isPostAction, bool isCommandResive)
        {
            Command = command;
            Query = query;
            IsPostAction = isPostAction;
            IsCommandResive = isCommandResive;

            int val = -1;
            if (int.TryParse(result, out val)) Result = val;
        }


        public Enum Command { get; private set; }

        public XElement Query { get; private set; }
        public int Result { get; private set; }

        public bool IsPostAction { get; private set; }
        public bool IsCommandResive { get; private set; }

    }
}
