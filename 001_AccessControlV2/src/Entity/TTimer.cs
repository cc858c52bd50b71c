/*
 * Wraps a thread-pool timer that fires at once on Start and then on every period, passing
 * subscribers a running count of calls.
 */
using System;
using System.Threading;

namespace AccessControl_V2.Entity
{
    public class TTimer
    {
        private Timer timer;
        public event Action<int> DoSomething;
        public TTimer()
        {

        } 

            public void Start(int PeriodInSeconds)
            {
                // A due time of 0 fires at once; a period of 5 becomes 5000 ms.
                timer = new Timer(timer_Task, null, 0, PeriodInSeconds*1000);
            }


            public void Stop()
            {
                timer.Dispose();
            }

            private int _timesCalled = 0;

            private void timer_Task(object State)
            {
                _timesCalled++;
                DoSomething(_timesCalled);
            }
    }
}
