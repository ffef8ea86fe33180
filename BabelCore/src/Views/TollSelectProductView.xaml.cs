/*
 * Code-behind for a product selection page that binds to the action object and passes user input
 * on to it. Search text goes through a command to ExecuteSearch, and tapping a product frame picks
 * that product's first detail value before confirming. OK and Cancel delegate directly, and a
 * floating button shows or hides an animated search bar. The only state the view itself keeps is
 * the search bar visibility flag.
 */
using Vallalor.Babel.Util;
using Vallalor.Babel.Views;
using PellaLix.Action;
using PellaLix.Data;
using BabelGlobalInterface.Interface;
using System.Windows.Input;
using Prism.Events;
using System;
using System.Linq;

namespace Vallalor.Babel.Views;

public partial class TollSelectProductView : ABaseContentPage
{
    private readonly TollSelectProductAction action = null!;
    private bool isSearchBarVisible = false;

    [Inject]
    public TollSelectProductView(TollSelectProductAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        this.action = action;
        BindingContext = action;

        PerformSearchCommand = new Command<string>(param =>
        {
            action.ExecuteSearch(param);
        });

        // Setup frame tap command
        FrameTappedCommand = new Command<object>(param =>
        {
            OnFrameTapped(param);
        });
    }

    public ICommand FrameTappedCommand { get; }
    public ICommand PerformSearchCommand { get; }

    private void OnFrameTapped(object parameter)
    {
        // Execute the same logic as the list selection
        if (parameter is global::ProductList product && product.Details.Any())
        {
            // Set the selected material number
            var matNrValue = product.Details.First().Value;
            action.SelectedMatNr = matNrValue;

            // Execute OK action
            action.OkClicked();
        }
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
        action.CancelClicked();
    }


    private async void OnSearchFabClicked(object sender, EventArgs e)
    {
        if (isSearchBarVisible)
        {
            // Hide search bar
            await AnimationHelper.FadeOutAsync(SearchBarContainer, 300);
            SearchBarContainer.IsVisible = false;
            // Height 0 keeps the hidden container from taking layout space once the fade ends.
            SearchBarContainer.HeightRequest = 0;
        }
        else
        {
            // Show search bar
            SearchBarContainer.IsVisible = true;
            // In MAUI, -1 restores automatic height so the bar can size to its content again.
            SearchBarContainer.HeightRequest = -1;
            await AnimationHelper.SlideInFromRightAsync(SearchBarContainer, 200, 300);
        }
        // The flag flips only after the awaited animation has completed.
        isSearchBarVisible = !isSearchBarVisible;
    }
}
