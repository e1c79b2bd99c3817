/*
 * Drives ADC capture for the working devices from a thread. Run hooks one handler to the ADC event
 * of each non-null device, sends the ADC settings command with true on the first pass, sleeps for
 * UpdateTime seconds, then waits until some device reports a non-empty COMTRADE file name. Outside
 * Immediately mode the handler also sends the command with false, and Run ends after one pass; in
 * Immediately mode the pass repeats. Run returns at once if RetomInfo, its commands or its config
 * is null.
 */
using System;
using System.Threading;
using QuaneDor.Threading;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Osilloscope;
using QuaneDor.Driver;

namespace RetOscilloscope.Base
{
    class OscilloscopeThread : RetomThread
    {
        internal Info RetomInfo { get; set; }
        public OscilloscopeModeEnum Mode { get; set; }
        public OscilloscopeTriggeringEnum Triggering { get; set; }

        public OscilloscopeThread()
        {
            // The stop command ignores its argument and sends the ADC settings command with false,
            // the same call the handler makes after a one-shot capture.
            StopCommand = (p)
                =>
                {
                    RetomInfo.RetomCommands.SendADCSettingsCommand(false);
                };
        }

        public override void Run()
        {
            // Never reset, so once a capture has set it, WaitOne returns at once in later passes
            // and only the sleep paces the loop.
            ManualResetEvent ADCEventFired = new ManualResetEvent(false);

            EventHandler<RetomADCEventArgs> ADCEventHandler = (s, e) =>
            {
                if (!string.IsNullOrEmpty(e.ComtradeFile))
                {
                    if (RetomInfo.OscillConfig.Mode != OscilloscopeModeEnum.Immediately)
                    {
                        RetomInfo.RetomCommands.SendADCSettingsCommand(false);
                    }
                    ADCEventFired.Set();
                }
            };
            // Stays false until the first pass has sent the command with true, so later passes in
            // Immediately mode don't send it again.
            bool IsFirstIteration = false;
            do
            {
                if (RetomInfo == null || RetomInfo.RetomCommands == null || RetomInfo.OscillConfig == null)
                {
                    return;
                }

                foreach (Retom retom in RetomInfo.WorkingRetoms)
                {
                    if (retom != null)
                    {
                        retom.RetomADCEvent += ADCEventHandler;
                    }
                }
                if (!IsFirstIteration)
                {
                    RetomInfo.RetomCommands.SendADCSettingsCommand(true);
                    IsFirstIteration = true;
                }
                // UpdateTime is taken in seconds: 0.25 becomes 250 ms, and a fraction of a
                // millisecond is dropped, so 0.0015 gives 1 ms.
                Thread.Sleep(Convert.ToInt32(Math.Truncate(RetomInfo.OscillConfig.UpdateTime * 1000)));//Обновлять не быстрее UpdateTime - в мс
                ADCEventFired.WaitOne();

                // Unsubscribing after each wait keeps subscriptions from piling up, since the next
                // pass subscribes again.
                foreach (Retom retom in RetomInfo.WorkingRetoms)
                {
                    if (retom != null)
                    {
                        retom.RetomADCEvent -= ADCEventHandler;
                    }
                }
            }
            while (RetomInfo.OscillConfig.Mode == OscilloscopeModeEnum.Immediately);
        }
    }
}
