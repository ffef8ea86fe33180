namespace PellaLix.Action;

using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Backs the electronic signature screen. It implements INavigationAware so the page can hand over
/// a result callback through the "callbackId" navigation parameter.
/// </summary>
public class DeliveryESignAction : AAction, INavigationAware
{
  // Field di scrittura callback destinato alla Page
  private ICallbackRegistry callback;

  // Delegato concreto da invocare dopo Finish(), fornito dalla Page
  private Action<bool> updatePage;

  private string completeButtonText;
  private string resetSignatureButtonText;
  private bool isResetChecked;

  [Inject]
  public DeliveryESignAction(ActionConfig actionConfig, IImageManager imageManager, ICallbackRegistry callback) : base(actionConfig)
  {
    this.callback = callback; // iniezione del registry condiviso

  }

  // Action method to set ESignPage when the action performs
  public override void Perform()
  {
    // Without an ESign in the session, nothing is set up and the button texts stay unset.
    if (this.session.ESign == null)
    {
      return;
    }

    NavigationActionText = this.manager.GetString("ESIGN");
    SetESignPage(this.session.ESign);
    CompleteButtonText = this.manager.GetString("COMPLETE");
    ResetSignatureButtonText = this.manager.GetString("CLEAR_SIGNATURE");
  }

  // Action method to handle OK button click
  public async void OkClicked()
  {
    await ExecuteProtected("CompleteESign", async () =>
    {
      if (this.session.Delivery4Printing == null || this.session.ESign == null)
      {
        return;
      }
      // Starts false, and only the OK callback sets it, so updatePage receives false unless
      // FinishAsync has run.
      bool eSignStatus = false;

      await this.dialog.QueueDialog(
        IDialogService.DialogType.INFO,
        IDialogService.DialogButtons.OK_CANCEL,
        null,
        this.manager.GetString("DIALOG_COMPLETE_ESIGN"),
        new Func<Task>[]
        {
          // Primary callback - OK button
          async () =>
          {
            // Navigation below happens whatever FinishAsync returns; the result only reaches
            // updatePage.
            eSignStatus = await this.session.ESign.FinishAsync();

            // A delivery without parent goes back, otherwise redirect to the claimed containers page
            if (this.session.Delivery4Printing.ParentNumber.Equals(string.Empty))
            {
              this.navigator.HistoryStepBack();
            }
            else
            {
              Navigate("deliveryClaimedContainersView");
            }
            await Task.CompletedTask;
          },

          // Secondary callback - CANCEL button
          async () =>
          {
            await Task.CompletedTask;
          }
        },
        false,
        "pda_pen_icon");

      // updatePage is null unless OnNavigatedTo consumed a callback, so then nothing is notified.
      this.updatePage?.Invoke(eSignStatus);
    });
  }

  // Set up ESignPage with provided eSign
  private void SetESignPage(IESign eSign)
  {
    if (eSign == null)
    {
      return;
    }

    AndroidESign = eSign;

    NotifyView?.Invoke();
  }

  // Action method for handling clear signature click
  public void ResetSignatureClicked()
  {
    // Clearing works only while the reset option is checked, and unchecking it afterwards means
    // each clear needs a fresh check.
    if (!this.isResetChecked)
    {
      return;
    }

    if (AndroidESign != null)
    {
      AndroidESign?.ClearSignature();
      this.IsResetChecked = false;
    }
  }
  /// <summary>
  /// updatePage is replaced only when callbackId is a string and TryConsume succeeds; otherwise the
  /// previous delegate is kept.
  /// </summary>
  public void OnNavigatedTo(IDictionary<string, object> parameters)
  {
    if (parameters.TryGetValue("callbackId", out var obj))
    {
      var id = obj as string;
      if (id != null && callback.TryConsume<bool>(id, out var action))
      {
        updatePage = action; // usa la callback consumata per aggiornare la Page
      }

    }
  }


  // Callback to notify the view that the eSign page has been set
  public Action NotifyView { get; set; }

  // Property for persisting android eSign state between navigation
  public IESign AndroidESign { get; set; }

  // Property to pass IsEsignDisplayed from ESign.xaml to PagePDA
  public bool IsEsignDisplayed { get; set; }

  #region TranslationsProperties
  public string CompleteButtonText
  {
    get
    {
      return this.completeButtonText;
    }

    set
    {
      this.completeButtonText = value;
      OnPropertyChanged(nameof(CompleteButtonText));
    }
  }

  public string ResetSignatureButtonText
  {
    get
    {
      return this.resetSignatureButtonText;
    }

    set
    {
      this.resetSignatureButtonText = value;
      OnPropertyChanged(nameof(ResetSignatureButtonText));
    }
  }

  public bool IsResetChecked
  {
    get
    {
      return this.isResetChecked;
    }

    set
    {
      this.isResetChecked = value;
      OnPropertyChanged(nameof(IsResetChecked));
    }
  }
  #endregion
}
