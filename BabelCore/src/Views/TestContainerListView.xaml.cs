/*
 * Code-behind for a page whose bindings resolve against a TestContainerListAction and whose UI
 * events are passed to that action: item taps, completing, loading more and changing the search
 * criteria. It also shows and hides a search bar with animations, and a private flag remembers
 * which state the bar is in.
 */
using System.Windows.Input;
using PellaLix.Action;
using PellaLix.Action.Abstract;
using PellaLix.BO;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Util;
using Prism.Events;
using BabelCore.Controls;

namespace Vallalor.Babel.Views
{
    public partial class TestContainerListView : ABaseContentPage
    {
        /// <summary>
        /// The same instance becomes the BindingContext; it is kept typed so the handlers can call
        /// it.
        /// </summary>
        private TestContainerListAction action;
        private bool isSearchBarVisible = false;

        [Inject]
        public TestContainerListView(TestContainerListAction action,
            IKeyboardHelper keyboardHelper,
            IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            BindingContext = action;

            // Store the action
            this.action = action;

            // Initialize the tap command
            FrameTappedCommand = new Command<object>(OnFrameTapped);
        }

        public ICommand FrameTappedCommand { get; }

        /// <summary>
        /// Parameters that are not a HeaderGroupViewModel, or whose ContainerId is null or empty,
        /// are ignored without any action.
        /// </summary>
        private void OnFrameTapped(object parameter)
        {
            // Handle tap on an item Border - the parameter is the item's HeaderGroupViewModel
            if (parameter is PellaLix.Action.TestContainerListAction.HeaderGroupViewModel groupVm)
            {
                // Call OKClickedByContainerId with the container ID
                if (!string.IsNullOrEmpty(groupVm.ContainerId))
                {
                    action.OKClickedByContainerId(groupVm.ContainerId);
                }
            }
        }

        /// <summary>
        /// The Complete button reuses the action's back-button handling.
        /// </summary>
        private async void OnCompleteClicked(object sender, EventArgs e)
        {
            await action.OnBackButtonPressed();
        }

        private async void OnLoadMoreClicked(object sender, EventArgs e)
        {
            // Call OnLoadClicked
            await action.OnLoadClicked();
        }

        private void OnSearchCriteriaChanged(object sender, EventArgs e)
        {
            // Call SortByPickerSelectionAsync when the search criteria picker selection changes
            action.SortByPickerSelectionAsync();
        }

        private async void OnSearchFabClicked(object sender, EventArgs e)
        {
            // The flag is read before the animation and flipped only after it finishes, so a tap
            // during the animation still sees the old state.
            if (isSearchBarVisible)
            {
                // Hide the search bar
                await AnimationHelper.FadeOutAsync(SearchBarContainer, duration: 300);
                // The bar is hidden only after the fade, so the fade stays visible; the zero
                // height then removes the space it took up.
                SearchBarContainer.IsVisible = false;
                SearchBarContainer.HeightRequest = 0;
            }
            else
            {
                // Show the search bar
                SearchBarContainer.IsVisible = true;
                // A height request of -1 restores automatic sizing before the slide-in starts.
                SearchBarContainer.HeightRequest = -1;
                await AnimationHelper.SlideInFromRightAsync(SearchBarContainer, distance: 200, duration: 300);
            }
            
            isSearchBarVisible = !isSearchBarVisible;
        }
    }
}
