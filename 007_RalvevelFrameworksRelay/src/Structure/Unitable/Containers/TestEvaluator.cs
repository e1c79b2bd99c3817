/*
 * Runs a sequence of test containers one after another against a driver, moving forward through
 * callbacks rather than blocking. Start sends "BeginTest" to the driver, and its callback runs the
 * first test. Each test is executed a set number of times, with OnDataReady passed as the
 * continuation that stores each result and triggers the next call. When a test's count is reached,
 * its results are handed back and the next test is taken from one shared enumerator. When no tests
 * remain, or after Stop, the run finishes and "FinishTest" is sent.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    using QuaneDor.Driver;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    public class TestEvaluator
    {
        private readonly IDriver _Driver;
        private readonly TaskScheduler _Sheduler;
        private readonly IEnumerable<ITestContainer> _Tests;
        /// <summary>
        /// Created once in the constructor and never reset, so an evaluator can step through its
        /// tests only a single time.
        /// </summary>
        private readonly IEnumerator<ITestContainer> _TestEnumerator;
        private ITestContainer _CurrentTest;
        private object _CurrentData;
        private Int32 _CurrentCount;
        /// <summary>
        /// Starts at -1 before each test, so the first OnDataReady(null) call stores nothing and
        /// only moves the index to 0.
        /// </summary>
        private Int32 _CurrentIndex;
        private Object[] _CurrentResults;
        public TestEvaluator(IDriver driver, IEnumerable<ITestContainer> tests)
        {
            _Driver = driver;
            _Tests = tests;
            _TestEnumerator = tests.GetEnumerator();
            try
            {
                // This throws when the constructing thread has no synchronization context, so
                // steps then run on the thread pool instead.
                _Sheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch
            {
                _Sheduler = TaskScheduler.Default;
            }
        }

        public IEnumerable<ITestContainer> Tests
        {
            get
            {
                return _Tests ?? (new ITestContainer[] { });
            }
        }

        public ITestContainer ActiveTest
        {
            get
            {
                return _CurrentTest;
            }
        }

        public IDriver Driver
        {
            get
            {
                return _Driver;
            }
        }

        public Boolean IsStarted
        {
            get;
            private set;
        }

        public Boolean IsStopped
        {
            get;
            private set;
        }

        public void Start()
        {
            // IsStarted is never cleared, so calling Start again does nothing.
            if (!IsStarted)
            {
                IsStarted = true;
                OnBegin();
            }
        }

        public void Stop()
        {
            // Only sets a flag: the running Execute call completes, OnDataReady then closes the
            // current test, and OnRunTest finishes the run.
            IsStopped = true;
        }

        public Boolean IsLastTest()
        {
            // Compares references; with no tests and no active test both sides are null, so this
            // returns true.
            return Tests.LastOrDefault() == ActiveTest;
        }

        private void OnBegin()
        {
            var ev = Begin;
            if (ev != null)
            {
                ev(this, new TestStateChangedArgs(null, new IActionContainer[0]));
            }
            // Removed again in OnFinish, so driver state is forwarded only while a run is active.
            _Driver.StateRetom += Driver_StateRetom;
            _Tests.ForEach(x => x.ClearResult());
            _Driver.SendTestObject("BeginTest", x =>
            {
                OnRunTest();
            });
        }
        private void OnRunTest()
        {
            new TaskFactory(_Sheduler).StartNew(() =>
            {
                var prevtest = _CurrentTest;
                var finishing = false;
                try
                {
                    if (!IsStopped && _TestEnumerator.MoveNext())
                    {
                        _CurrentTest = _TestEnumerator.Current;
                        _CurrentData = _CurrentTest.GetTestData();
                        _CurrentCount = _CurrentTest.GetTestCount();
                        _CurrentResults = new Object[_CurrentCount];
                        // For a count of 3, results fill slots 0, 1 and 2; when the index reaches
                        // 3 it equals the count and the test is closed.
                        _CurrentIndex = -1;
                        OnBeginTest(prevtest, _CurrentTest);
                        OnDataReady(null);
                    }
                    else
                    {
                        finishing = true;
                        _CurrentTest = null;
                        OnFinish(prevtest);
                    }
                }
                catch
                {
                    // Guards against calling OnFinish a second time if OnFinish itself threw.
                    if (!finishing)
                    {
                        _CurrentTest = null;
                        OnFinish(prevtest);
                    }
                    // Rethrown inside the task, so the exception is stored on that task rather
                    // than reaching Start's caller.
                    throw;
                }
            });
        }
        private void OnDataReady(Object result = null)
        {
            new TaskFactory(_Sheduler).StartNew(() =>
            {
                try
                {
                    if (_CurrentIndex >= 0)
                    {
                        _CurrentResults[_CurrentIndex] = result;
                    }
                    _CurrentIndex++;
                    if (_CurrentIndex < _CurrentCount && !IsStopped)
                    {
                        _TestEnumerator.Current.Execute(_Driver, _CurrentData, OnDataReady);
                    }
                    else
                    {
                        _TestEnumerator.Current.SetTestData(_CurrentResults);
                        OnFinishTest(_TestEnumerator.Current);
                        OnRunTest();
                    }
                }
                catch
                {
                    // After a failure, stopping first makes OnRunTest take the finish branch
                    // instead of starting the next test.
                    Stop();
                    OnRunTest();
                    throw;
                }
            });
        }
        private void OnBeginTest(ITestContainer previousTest, ITestContainer currentTest)
        {
            var ev = BeginTest;
            if (ev != null)
            {
                ev(this, new TestStateChangedArgs(currentTest, TestActionHelper.GetBeginActions(previousTest, currentTest)));
            }
        }
        private void OnFinishTest(ITestContainer currentTest)
        {
            var ev = FinishTest;
            if (ev != null)
            {
                ev(this, new TestStateChangedArgs(currentTest, TestActionHelper.GetFinishActions(currentTest, false)));
            }
        }
        private void OnFinish(ITestContainer currentTest)
        {   
            // Set here too, so a run that ran out of tests also reports as stopped.
            IsStopped = true;
            _Driver.StateRetom -= Driver_StateRetom;
            _Driver.SendTestObject("FinishTest", x =>
            {

            });
            var ev = Finish;
            if (ev != null)
            {
                ev(this, new TestStateChangedArgs(currentTest, TestActionHelper.GetFinishActions(currentTest, true)));
            }
        }

        /// <summary>
        /// Passes on the driver's own sender rather than this evaluator.
        /// </summary>
        private void Driver_StateRetom(Object sender, RetomStateArgs e)
        {
            var ev = StateRetom;
            if (ev != null)
            {
                ev(sender, e);
            }
        }
        public event EventHandler<TestStateChangedArgs> Begin;
        public event EventHandler<TestStateChangedArgs> BeginTest;
        public event EventHandler<TestStateChangedArgs> FinishTest;
        public event EventHandler<TestStateChangedArgs> Finish;
        public event EventHandler<RetomStateArgs> StateRetom;
    }
}
