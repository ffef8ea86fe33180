/*
 * Asks a user to replace an initial password. It shows the labels, passes both entries to the
 * ChangePasswd workflow, and on success opens the application selection view. Checking that the
 * two entries match, and the password rules, is left to the workflow, which reports problems as
 * the exceptions caught in OkClicked.
 */
using System.Threading.Tasks;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;

namespace PellaLix.Action
{
	public class GlChangePasswdAction : AAction
	{
		private string message1LabelText;
		private string message2LabelText;
		private string newPasswd;
		private string okButtonText;
		private string passwdLabelText;
		private string reenteredPasswd;
        private string reenterPasswdLabelText;

        [Inject]
		public GlChangePasswdAction(ActionConfig actionConfig) : base(actionConfig)
		{
		}

        public override void Perform()
        {
            NavigationActionText = manager.GetString("USERLOGIN");
            Message1LabelText = manager.GetString("CHANGEPASSWD_INITIAL_PASSWD");
            Message2LabelText = manager.GetString("CHANGEPASSWD_CHANGE_PASSWD");
            PasswdLabelText = manager.GetString("CHANGEPASSWD_NEW_PASSWD");
            ReenterPasswdLabelText = manager.GetString("CHANGEPASSWD_REENTER_PASSWD");
            OkButtonText = manager.GetString("OK");
        }

		/// <summary>
		/// Berührungspunkt zur GUI
		/// </summary>
		public async void OkClicked()
		{
		    if (session.User == null || string.IsNullOrEmpty(NewPasswd) || string.IsNullOrEmpty(ReenteredPasswd))
		    {
                return;
		    }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    var operation = new ChangePasswd(
                        new ChangePasswdOperation(manager, dialog, session, sessionService),
                        session.User.UserId,
                        NewPasswd,
                        ReenteredPasswd);
                    var controller = new WorkflowController(operation);
                    // The fields are cleared after the operation has taken the values but before
                    // it runs, so they are empty again even when the change is rejected.
                    NewPasswd = string.Empty;
                    ReenteredPasswd = string.Empty;
                    controller.Process();
                }
                catch (PasswordNotMatchingException ex)
                {
                    return;
                }
                catch (EmptyPasswdException ex)
                {
                    return;
                }
                catch (InitialPasswdException ex)
                {
                    return;
                }
                catch (BadPasswordException ex)
                {
                    return;
                }
                // Reached only when Process throws none of the caught exceptions.
                Navigate("glSelectApplicationView");
                await Task.CompletedTask;
            });
		}

		public string Message1LabelText
		{
			get { return message1LabelText; }
			set
			{
				message1LabelText = value;
				OnPropertyChanged("Message1LabelText");
			}
		}

		public string Message2LabelText
		{
			get { return message2LabelText; }
			set
			{
				message2LabelText = value;
				OnPropertyChanged("Message2LabelText");
			}
		}

		public string NewPasswd
		{
			get { return newPasswd; }
			set
			{
				newPasswd = value;
				OnPropertyChanged("NewPasswd");
			}
		}

		public string OkButtonText
		{
			get { return okButtonText; }
			set
			{
				okButtonText = value;
				OnPropertyChanged("OkButtonText");
			}
		}

		public string PasswdLabelText
		{
			get { return passwdLabelText; }
			set
			{
				passwdLabelText = value;
				OnPropertyChanged("PasswdLabelText");
			}
		}

		public string ReenteredPasswd
		{
			get { return reenteredPasswd; }
			set
			{
				reenteredPasswd = value;
				OnPropertyChanged("ReenteredPasswd");
			}
		}

		public string ReenterPasswdLabelText
		{
			get { return reenterPasswdLabelText; }
			set
			{
				reenterPasswdLabelText = value;
				OnPropertyChanged("ReenterPasswdLabelText");
			}
		}

	}
}
