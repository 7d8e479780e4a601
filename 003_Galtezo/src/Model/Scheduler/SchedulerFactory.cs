/*
 * Repeats the settings view model's update check every 24 hours through Quartz, first firing a day
 * after scheduling rather than at once. Schedule starts the default scheduler and registers the
 * job with its trigger, and UpdateCheckJob moves each run onto the WPF UI thread. Failures in
 * either place are logged rather than thrown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Galtezo.ViewModel;
using Quartz;
using Quartz.Impl;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.Scheduler
{
    /// <summary>
    /// Repeats the update check that the engine start runs once: every 24 hours while the
    /// program stays open, so an optional update the agent chose to see later is offered again.
    /// </summary>
    public class SchedulerFactory
    {
        /// <summary>
        /// As async void, callers cannot await this or see its errors, so the catch below is the
        /// only handler.
        /// </summary>
        public async void Schedule()
        {
            try
            {
                IScheduler scheduler = await new StdSchedulerFactory().GetScheduler();
                await scheduler.Start();
                IJobDetail job = JobBuilder.Create<UpdateCheckJob>().WithIdentity("UpdateCheck").Build();
                // The first run waits a full interval because the check already happens once at
                // startup.
                ITrigger trigger = TriggerBuilder.Create()
                    .StartAt(DateTimeOffset.Now.AddHours(24))
                    .WithSimpleSchedule(x => x.WithIntervalInHours(24).RepeatForever())
                    .Build();
                await scheduler.ScheduleJob(job, trigger);
                log4galtezo.Info("Güncelleme kontrolü zamanlandı.");
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Güncelleme kontrolü zamanlanırken hata oldu. " + ex);
            }
        }
    }

    public class UpdateCheckJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Quartz runs jobs on a worker thread; Invoke blocks that thread until the check
                // finishes on the UI dispatcher.
                Application.Current.Dispatcher.Invoke(() => new ViewModelLocator().SettingsViewModel.CheckForUpdates());
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Zamanlanmış güncelleme kontrolünde hata oldu. " + ex);
            }
            return Task.CompletedTask;
        }
    }
}
