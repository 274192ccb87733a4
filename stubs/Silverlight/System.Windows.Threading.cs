// A stand-in for the Silverlight runtime's dispatcher: queued actions and due timer ticks run when the host pumps it, on the one thread.
using System;
using System.Collections.Generic;
using System.Windows;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly Queue<Action> actions = new Queue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        /// <summary>
        /// Returns nothing here, where Silverlight returns a DispatcherOperation; the action runs
        /// only on a later Pump.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            actions.Enqueue(a);
        }

        internal void Pump()
        {
            foreach (DispatcherTimer timer in Timers.ToArray())
            {
                if (DateTime.Now - timer.LastTick >= timer.Interval)
                {
                    timer.LastTick = DateTime.Now;
                    timer.RaiseTick();
                }
            }
            while (actions.Count > 0)
                actions.Dequeue()();
        }
    }

    public class DispatcherTimer
    {
        internal DateTime LastTick;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            LastTick = DateTime.Now;
            if (!Deployment.Current.Dispatcher.Timers.Contains(this))
                Deployment.Current.Dispatcher.Timers.Add(this);
        }

        public void Stop()
        {
            Deployment.Current.Dispatcher.Timers.Remove(this);
        }
    }
}
