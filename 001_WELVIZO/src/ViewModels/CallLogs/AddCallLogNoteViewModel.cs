/*
 * Keeps a running seconds count while a note is added to a call log. Prepare seeds the count from
 * the navigation data's duration, and each timer tick adds one to it. The start and pause commands
 * run or stop a one-second timer and announce the new IsTimerRunning state, while ToggleTimer
 * picks between them from the current state. Sending is handed to a command built from this view
 * model and the rest service.
 */
using System;
using WELVIZO.Commands;
using WELVIZO.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Timer;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.CallLogs
{
    public class AddCallLogNoteViewModel : AddNoteViewModel<CallIdNavigationData>
    {
        private readonly ITimer _timer;
        private int _durationInSeconds;
        public AddCallLogNoteViewModel(IRestService restService, ITimer timer) : base(restService)
        {
            _timer = timer;
            // Each Tick adds one second, so counting carries on from the duration set in Prepare.
            _timer.Tick += TimerOnTick;
        }

        private void TimerOnTick()
        {
            DurationInSeconds += 1;
        }

        public override void Prepare(CallIdNavigationData parameter)
        {
            base.Prepare(parameter);
            // The cast drops fractional seconds, so a duration of 90.7 seconds becomes 90.
            DurationInSeconds = (int) parameter.Duration.TotalSeconds;
        }

        public int DurationInSeconds
        {
            get => _durationInSeconds;
            set => SetProperty(ref _durationInSeconds, value);
        }

        /// <summary>
        /// This is read live from the timer and not stored, so the start and pause commands must
        /// raise its change notification themselves.
        /// </summary>
        public bool IsTimerRunning => _timer.IsRunning;

        public MvxCommand ToggleTimer => new MvxExceptionGuardedCommand(() =>
        {
            if (IsTimerRunning)
            {
                PauseTimer.Execute();
            }
            else
            {
                StartTimer.Execute();
            }
        });

        public MvxCommand StartTimer => new MvxExceptionGuardedCommand(() =>
        {
            // A one-second period matches the one-second step in TimerOnTick.
            _timer.Start(TimeSpan.FromSeconds(1));
            RaisePropertyChanged(nameof(IsTimerRunning));
        });
        
        public MvxCommand PauseTimer => new MvxExceptionGuardedCommand(() =>
        {
            _timer.Stop();
            RaisePropertyChanged(nameof(IsTimerRunning));
        });

        /// <summary>
        /// A new command is built on every get, from this view model and the base class's
        /// RestService.
        /// </summary>
        public override MvxCommand SendNoteCommand => new Commands.CallLogDetailsVM.AddCallLogNoteCommandBuilder(this, RestService).BuildCommand();
    }
}
