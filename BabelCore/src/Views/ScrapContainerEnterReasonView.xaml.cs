/*
 * A page whose bindings and OK handling both come from one injected
 * ScrapContainerEnterReasonAction, which is also passed to the base page together with the
 * keyboard and event services.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;

using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class ScrapContainerEnterReasonView : ABaseContentPage {
  #region Members

  private ScrapContainerEnterReasonAction action;

  #endregion Members
  #region Constructors

  [Inject]
  public ScrapContainerEnterReasonView ( ScrapContainerEnterReasonAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener,
                             IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator ) :
    base( action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator ) {
    InitializeComponent();
    // XAML bindings resolve against the same action that later receives the OK click.
    BindingContext = action;
    this.action = action;
  }

  /// <summary>
  /// Passes the OK click on to the action unchanged; the page holds no logic of its own.
  /// </summary>
  private void OnOkClicked ( object sender, EventArgs e ) {
    action.OkClicked();
  }

  #endregion Constructors
}
