using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Base
{
    public interface IBaseApplicationViewModel : IDisposable
    {
        /// <summary>
        /// Shows the view model.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <typeparam name="TInitializationParam">The type of the intialization param.</typeparam>
        /// <param name="param">The parameter.</param>
        void ShowViewModel<TViewModel, TInitializationParam>(TInitializationParam param)
            where TViewModel : IMvxViewModel<TInitializationParam>
            where TInitializationParam : class;

        /// <summary>
        /// Shows the view model.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        void ShowViewModel<TViewModel>()
            where TViewModel : IMvxViewModel;

        /// <summary>
        /// Command that closes this view model.
        /// </summary>
        MvxCommand CloseCommand { get; }

        /// <summary>
        /// Called when app changes visibility
        /// </summary>
        /// <param name="hint">Hint showing the action</param>
        /// <returns>True indicating that action has proceeded</returns>
        Task<bool> PresentationChange(MvxPresentationHint hint);

        /// <summary>
        /// Resumes application view model
        /// </summary>
        void Resumed();

        /// <summary>
        /// Stops application view model
        /// </summary>
        void Paused();

        /// <summary>
        /// Called on app start
        /// </summary>
        Task Load();

        /// <summary>
        /// Paused state as set by Resumed and Paused.
        /// </summary>
        bool IsPaused { get; }

        /// <summary>
        /// Foreground and background changes are reported apart from Resumed and Paused.
        /// </summary>
        void OnAppGoesForeground();

        void OnAppGoesBackground();

        bool IsAppInBackground { get; }
    }
}
