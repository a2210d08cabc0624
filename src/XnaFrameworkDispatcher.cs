/*
 * An application service that calls XNA's FrameworkDispatcher.Update once when it is created. It
 * then calls Update again on every tick of a DispatcherTimer at the given interval. The timer runs
 * only between StartService and StopService, which follow the application's lifetime.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MyDrummer
{
    public class XnaFrameworkDispatcher : IApplicationService
    {
        DispatcherTimer _frameworkDispatcherTimer;

        public XnaFrameworkDispatcher(TimeSpan dispatchInterval)
        {
            Microsoft.Xna.Framework.FrameworkDispatcher.Update();
            _frameworkDispatcherTimer = new DispatcherTimer();
            _frameworkDispatcherTimer.Tick +=
                new EventHandler(frameworkDispatcherTimer_Tick);
            _frameworkDispatcherTimer.Interval = dispatchInterval;
        }

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            _frameworkDispatcherTimer.Start();
        }

        void IApplicationService.StopService()
        {
            _frameworkDispatcherTimer.Stop();
        }

        private void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            Microsoft.Xna.Framework.FrameworkDispatcher.Update();
        }
    }
}
