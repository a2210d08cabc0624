/*
 * Runs queued actions on the dispatcher thread, one per 500 ms tick; once the stack is empty, the
 * timer stops and ActionsCompleted is raised.
 */
using System;
using System.Windows.Threading;
using System.Collections.Generic;
namespace MyDrummer.Model
{
    public class Loader
    {
        public Stack<Action> Actions = new Stack<Action>();
        /// <summary>
        /// Null until Start and again after Stop; when onTick stops the timer itself, this field
        /// stays set.
        /// </summary>
        DispatcherTimer timer;
        public event EventHandler<EventArgs> ActionsCompleted;

        public DispatcherTimer CreateTimer()
        {
            return new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        }

        public void Start()
        {
            timer = CreateTimer();
            timer.Tick += (s, arg) => onTick(s);
            timer.Start();
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        void onTick(object sender)
        {
            if (Actions.Count == 0)
            {
                (sender as DispatcherTimer).Stop();
                if (ActionsCompleted != null)
                    ActionsCompleted(this, EventArgs.Empty);
            }
            else
            {
                // Stack order applies: pushing A then B runs B on the first tick and A on the
                // second, and completion fires on the third tick.
                var a = Actions.Pop();
                a();
            }
        }
    }
}
