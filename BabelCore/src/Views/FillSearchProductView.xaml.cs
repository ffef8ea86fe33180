using BabelCore.Controls;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

/// <summary>
/// View for searching and selecting a product from the grouped product list.
/// </summary>
public partial class FillSearchProductView : ABaseContentPage
{
    private FillSearchProductAction action;
    private bool isSearchBarVisible = false;

    [Inject]
    public FillSearchProductView(FillSearchProductAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();

        // Set BindingContext FIRST before using it for commands
        this.BindingContext = action;
        this.action = action;

        // Command to handle product selection from tap
        FrameTappedCommand = new Command<IProductItem>(OnFrameTapped);
    }

    /// <summary>
    /// Command to handle product frame tap - auto-confirms selection
    /// </summary>
    public ICommand FrameTappedCommand { get; }

    /// <summary>
    /// Handles product frame tap - updates ViewModel and navigates back immediately
    /// </summary>
    private void OnFrameTapped(IProductItem productItem)
    {
        // A null item carries no number, so the tap is ignored and the page stays open.
        if (productItem != null)
        {
            // Take over the material number of the tapped product
            action.ProductNumber = productItem.DisplayedMaterialNumber;

            // Navigate back immediately (auto-confirm on tap)
            action.OkClicked();
        }
    }

    /// <summary>
    /// Handles Ok button click - confirms selection and returns value to FillSearchProductAction.
    /// </summary>
    private void OnOkClicked(object sender, EventArgs e)
    {
        // The Ok button is hidden in XAML, so taps are the usual way to confirm.
        action.OkClicked();
    }

    /// <summary>
    /// Handles search FAB click - toggles search bar visibility with animation
    /// </summary>
    private async void OnSearchFabClicked(object sender, EventArgs e)
    {
        if (isSearchBarVisible)
        {
            // Animate out - always use fade since we're toggling visibility changes
            await Util.AnimationHelper.FadeOutAsync(SearchBarContainer);
            // Hiding after the fade lets the fade show; zero height then frees row 0, which is
            // Auto-sized.
            SearchBarContainer.IsVisible = false;
            SearchBarContainer.HeightRequest = 0;
        }
        else
        {
            // Show SearchBar with initial animation
            SearchBarContainer.IsVisible = true;
            // -1 clears the zero height set on hide and the XAML default, so the container sizes
            // to the SearchBar again; it must be visible and sized before the slide-in animation
            // runs.
            SearchBarContainer.HeightRequest = -1; // Auto height

            // Animate from right side sliding in (300ms duration)
            await Util.AnimationHelper.SlideInFromRightAsync(SearchBarContainer, distance: 200, duration: 300);
        }

        // The flag flips only after the animation is awaited, so a second tap during an animation
        // still sees the old state and repeats the same branch.
        isSearchBarVisible = !isSearchBarVisible;
    }
}
