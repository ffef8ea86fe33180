using System.Collections.Generic;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    public interface INavigator
    {
        /// <summary>
        /// Only Call, NavigateToModalView and CloseModalView are awaitable. The other navigation
        /// steps return void.
        /// </summary>
        Task Call(string nextView, IDictionary<string, object> parameters = null);
        void HistoryStepBack();
        void SetMark();
        bool HasReturnMark();
        void BackToLastMark();
        void FirstCall();
        Task NavigateToModalView(object view);
        Task CloseModalView(bool closeSpinner = false);
        void ExitApplication();
        void OnBackButtonPressed();

        /// <summary>
        /// Safely sends back button pressed to CurrentView if it exists and not broken
        /// Centralizes null checking and error handling
        /// </summary>
        void SendBackButtonPressed();

        /// <summary>
        /// Set-only: callers can mark the session broken, but this interface gives no way to read
        /// it back.
        /// </summary>
        bool SessionBroken { set; }

        /// <summary>
        /// Checks if a dialog is currently active in the navigation for the current view
        /// </summary>
        /// <returns>True if a dialog is active, false otherwise</returns>
        bool IsDialogInNavigationActive();

        /// <summary>
        /// Gets the string representation of the current navigation view
        /// </summary>
        /// <returns>The type name of the current view as a string</returns>
        string GetCurrentView();

        int GetStackCount();

        object CurrentView { get; }

        /// <summary>
        /// Check if a view exists anywhere in the navigation stack
        /// </summary>
        /// <param name="viewName">Name of the view to check for</param>
        /// <returns>True if view exists in the navigation stack, false otherwise</returns>
        bool IsInNavigationStack(string viewName);
    }
}
