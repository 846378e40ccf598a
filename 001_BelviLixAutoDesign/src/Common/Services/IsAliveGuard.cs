/*
 * Polls an IAlive object on a thread-pool timer and raises Deceased while the object reports that
 * it is not alive.
 */
using System;
using System.Threading;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services.Internal;

namespace BelviLix.AutoDesign.Common.Services
{
    internal class IsAliveGuard : IDisposable
    {
        private IAlive       aliveObj;
        private Timer        timer;
        private readonly int timerInterval;

        private static IModuleServices ModuleServices = DIContainer.Instance.Resolve<IModuleServices>();

        /// <summary>
        /// checkInterval is in milliseconds and sets both the first delay and the period; with the
        /// default of 5000, the first check runs five seconds after construction.
        /// </summary>
        public IsAliveGuard(IAlive alive, int checkInterval = 5000)
        {
            if (alive == null)
            {
                throw new ArgumentNullException(nameof(alive));
            }

            timerInterval = checkInterval;
            aliveObj      = alive;
            timer         = new Timer(TimerProc);
            StartAliveMonitoring();
        }

        public event EventHandler Deceased;

        #region Implementation of Dispose

        public void Dispose()
        {
            timer.Dispose();
            aliveObj = null;
        }

        #endregion Implementation of Dispose



        #region Private Methods

        private void StartAliveMonitoring()
        {
            timer.Change(timerInterval, timerInterval);
        }

        private void TimerProc(object state)
        {
            // Comparing to false means that a null aliveObj, as after Dispose, yields null and
            // raises nothing. Deceased fires on every tick while IsAlive stays false, not just
            // once.
            if (aliveObj?.IsAlive == false)
            {
                Deceased?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Private Methods
    }
}
