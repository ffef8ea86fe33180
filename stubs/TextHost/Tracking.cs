using System.Diagnostics;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TextHost;

/// <summary>
/// Focus as a platform keeps it: one focused element at a time. The app asks for focus with
/// Focus()/Unfocus(); the host grants it, as a native control would, through IView.IsFocused,
/// which raises the element's Focused/Unfocused.
/// </summary>
public sealed class FocusTracker
{
	public VisualElement Focused { get; private set; }

	public void Attach(Application app)
	{
		app.DescendantAdded += (_, e) =>
		{
			if (e.Element is InputView or Picker or Button or ImageButton or CheckBox or Microsoft.Maui.Controls.Switch or RadioButton or DatePicker or TimePicker)
			{
				var element = (VisualElement)e.Element;
				element.FocusChangeRequested -= OnFocusChangeRequested;
				element.FocusChangeRequested += OnFocusChangeRequested;
			}
		};
	}

	private void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
	{
		var element = (VisualElement)sender;
		if (args.Focus)
		{
			if (!element.IsEnabled || !element.IsVisible)
			{
				args.Result = false;
				return;
			}
			if (Focused != null && Focused != element)
			{
				((IView)Focused).IsFocused = false;
			}
			Focused = element;
			((IView)element).IsFocused = true;
		}
		else
		{
			((IView)element).IsFocused = false;
			if (Focused == element)
			{
				Focused = null;
			}
		}
		args.Result = true;
	}
}

/// <summary>
/// Appearing and disappearing of the page in front: after every piece of UI work, a change of the
/// page in front (navigation push/pop, modal push/pop, a new window page) sends Disappearing to
/// the page that left and Appearing to the new one. MAUI's navigation sends the same on its own;
/// both guard against sending twice.
/// </summary>
public sealed class PageLifecycle
{
	private readonly Window window;
	private Page front;

	public PageLifecycle(Window window) => this.window = window;

	public void Check()
	{
		Page now = window.Navigation.ModalStack.Count > 0
			? Screen.CurrentPage(window.Navigation.ModalStack[^1])
			: window.Page == null ? null : Screen.CurrentPage(window.Page);
		if (now == front)
		{
			return;
		}
		Page old = front;
		front = now;
		if (old != null)
		{
			((IPageController)old).SendDisappearing();
		}
		if (now != null)
		{
			((IPageController)now).SendAppearing();
		}
	}
}

/// <summary>Counts the HTTP requests in flight (HttpClient's diagnostic events).</summary>
public sealed class HttpActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
	private int inFlight;

	public int InFlight => Volatile.Read(ref inFlight);

	public static HttpActivity Start()
	{
		var activity = new HttpActivity();
		DiagnosticListener.AllListeners.Subscribe(activity);
		return activity;
	}

	public void OnNext(DiagnosticListener listener)
	{
		if (listener.Name == "HttpHandlerDiagnosticListener")
		{
			listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
		}
	}

	public void OnNext(KeyValuePair<string, object> value)
	{
		if (value.Key == "System.Net.Http.HttpRequestOut.Start")
		{
			Interlocked.Increment(ref inFlight);
		}
		else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
		{
			Interlocked.Decrement(ref inFlight);
		}
	}

	public void OnCompleted() { }

	public void OnError(Exception error) { }
}
