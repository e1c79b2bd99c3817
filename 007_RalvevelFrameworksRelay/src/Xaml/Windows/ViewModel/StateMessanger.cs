/*
 * Shows a status message while an action runs on the UI dispatcher, through one shared bindable
 * message object.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Xaml;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel
{
    public class StateMessangerObject : NotificationBaseObject
    {
        string _Message;
        public string Message
        {
            get { return _Message; }
            set { SetProperty("Message", value, ref _Message); }
        }
    }

    public static class StateMessanger
    {
        public static void Evaluate(string message, Action action, bool isAsync = true)
        {
            // The synchronous path runs the action at once and never touches Message.
            if (!isAsync)
            {
                action();
                return;
            }

            var application = Application.Current;
            // The first open window's dispatcher is used; with no application or window, the
            // action runs immediately and shows no message.
            var window = application == null || application.Windows.Count == 0 ? null : application.Windows[0];

            if (window != null)
            {
                Message.Message = message;

                // Queuing at Background priority lets the newly set message render before the
                // action blocks the dispatcher.
                window.Dispatcher.BeginInvoke(new Action(delegate
                {
                    action();
                    window.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            // Clears the message only if no later Evaluate has replaced it, so a
                            // newer message is not wiped.
                            if (Message.Message == message)
                                Message.Message = null;
                        }), DispatcherPriority.Background);
                }),
                DispatcherPriority.Background);
            }
            else
            {
                action();
            }
        }

        public static readonly StateMessangerObject Message = new StateMessangerObject();
    }
}
