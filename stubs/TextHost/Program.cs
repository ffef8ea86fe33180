// Stand-in for the MAUI platform (a renderer and an input device), since no MAUI platform runs on
// Linux. It starts the app as a platform would (MauiProgram.CreateMauiApp, the App's window) and
// gives MAUI what a platform gives: the UI thread's dispatcher, preference storage, focus, page
// appearing/disappearing, the back button and the Enter/Esc keys. It shows the page in front as
// numbered text and takes typed commands; taps go through the controls' own Clicked/Command, so
// the app's handlers run. Nothing of the app's logic lives here.
// Usage: TextHost [--prefs FILE] [--pref key=value]... [--wait SECONDS] [--culture NAME] [--console-log FILE]
//   --prefs FILE       the preference file (default $BABEL_PREFS, else <temp>/babel-prefs.json)
//   --pref key=value   sets a preference when the file does not hold it yet
//   --wait SECONDS     the longest wait for the app to settle after a command (default 30)
//   --culture NAME     the user's culture (default: the environment's, LANG; where that names
//                      none, en-US, as a desktop always has one)
//   --console-log FILE where the app's own console output goes, as a desktop window app's
//                      console output goes nowhere on screen (default <temp>/babel-console.log)
//   TEXTHOST_TRACE=1   (environment) also prints every page appearing/disappearing
using System.Diagnostics;
using System.Globalization;
using Autofac;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using TextHost;

const string Help = "commands: type N TEXT | tap N | pick N I | check N | enter [N] | back | esc | show | wait | help | quit   (N = number shown in [ ], I = item number)";

string prefsPath = Environment.GetEnvironmentVariable("BABEL_PREFS") is { Length: > 0 } envPath ? envPath : Path.Combine(Path.GetTempPath(), "babel-prefs.json");
var seeds = new List<(string Key, string Value)>();
double waitCap = 30;
string consoleLog = Path.Combine(Path.GetTempPath(), "babel-console.log");
string cultureName = null;
for (int i = 0; i < args.Length; i++)
{
	string next = i + 1 < args.Length ? args[i + 1] : null;
	switch (args[i])
	{
		case "--prefs" when next != null:
			prefsPath = next;
			i++;
			break;
		case "--pref" when next != null && next.Contains('='):
			seeds.Add((next[..next.IndexOf('=')], next[(next.IndexOf('=') + 1)..]));
			i++;
			break;
		case "--wait" when next != null && double.TryParse(next, System.Globalization.CultureInfo.InvariantCulture, out double seconds):
			waitCap = seconds;
			i++;
			break;
		case "--culture" when next != null:
			cultureName = next;
			i++;
			break;
		case "--console-log" when next != null:
			consoleLog = next;
			i++;
			break;
		default:
			Console.Error.WriteLine("TextHost [--prefs FILE] [--pref key=value]... [--wait SECONDS] [--culture NAME] [--console-log FILE]");
			return 2;
	}
}

if (cultureName != null || string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name))
{
	var culture = new CultureInfo(cultureName ?? "en-US");
	CultureInfo.DefaultThreadCurrentCulture = culture;
	CultureInfo.DefaultThreadCurrentUICulture = culture;
	CultureInfo.CurrentCulture = culture;
	CultureInfo.CurrentUICulture = culture;
}

// The app keeps its database, logs and files in the user's Documents folder, which a desktop
// always has (.NET names none where the folder is missing).
string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
if (!string.IsNullOrEmpty(documents))
{
	Directory.CreateDirectory(documents);
}

var preferences = new FilePreferences(prefsPath);
foreach (var (key, value) in seeds)
{
	if (!preferences.ContainsKey(key))
	{
		preferences.Set(key, value);
	}
}

// The screen is the terminal; what the app itself writes to the console goes to the log.
TextWriter terminal = Console.Out;
var appConsole = TextWriter.Synchronized(new StreamWriter(consoleLog, false));
Console.SetOut(appConsole);
Console.SetError(appConsole);

var ui = new UiThread();
ui.OnError = ex => terminal.WriteLine("! app error: " + ex);
HostPlatform.InstallServices(ui, preferences, typeof(Vallalor.Babel.MauiProgram).Assembly);
HttpActivity http = HttpActivity.Start();
var quit = new CancellationTokenSource();
var screen = new Screen();
var focus = new FocusTracker();
Window window = null;
PageLifecycle lifecycle = null;

ui.Invoke(() =>
{
	// What a platform does at start: build the app, give the application its handler and
	// context, and open the window the App creates.
	var mauiApp = Vallalor.Babel.MauiProgram.CreateMauiApp();
	var app = (Application)mauiApp.Services.GetService(typeof(IApplication));
	// Quit from the app closes the window and ends the process, as on a desktop.
	MauiContext context = HostPlatform.AttachApplication(app, mauiApp.Services, ui, () =>
	{
		quit.Cancel();
		((IWindow)window).Destroying();
		appConsole.Flush();
		terminal.WriteLine("(the app closed)");
		terminal.Flush();
		Environment.Exit(0);
	});
	focus.Attach(app);
	if (Environment.GetEnvironmentVariable("TEXTHOST_TRACE") == "1")
	{
		app.PageAppearing += (_, page) => terminal.WriteLine("(trace) appearing " + page.GetType().Name);
		app.PageDisappearing += (_, page) => terminal.WriteLine("(trace) disappearing " + page.GetType().Name);
	}
	window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
	((IWindow)window).Created();
	((IWindow)window).Activated();
	lifecycle = new PageLifecycle(window);
	ui.AfterWork += lifecycle.Check;
	ui.Post(lifecycle.Check);
});

terminal.WriteLine($"Babel text host (preferences: {preferences.Path}, documents: {documents}, app console: {consoleLog})");
terminal.WriteLine(Help);
List<Target> targets = Show();
bool echo = Console.IsInputRedirected;
VisualElement lastTyped = null;

while (!quit.IsCancellationRequested)
{
	terminal.Write("> ");
	string line = Console.ReadLine();
	if (line == null)
	{
		terminal.WriteLine();
		break;
	}
	if (echo)
	{
		terminal.WriteLine(line);
	}
	line = line.Trim();
	if (line.Length == 0 || line.StartsWith('#'))
	{
		continue;
	}

	string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	string command = words[0].ToLowerInvariant();
	if (command is "quit" or "exit" or "q")
	{
		break;
	}
	if (command is "help" or "?")
	{
		terminal.WriteLine(Help);
		continue;
	}

	string error = null;
	try
	{
		if (!ui.TryInvoke(() => Run(command, words, line), TimeSpan.FromSeconds(waitCap), out error))
		{
			error = $"the UI thread does not answer (it runs {ui.Busy}); the command runs when it is free";
		}
	}
	catch (Exception ex)
	{
		error = "app error: " + ex;
	}
	if (error != null)
	{
		terminal.WriteLine("! " + error);
		if (error.StartsWith("app error", StringComparison.Ordinal) == false)
		{
			continue;
		}
	}
	targets = Show(command == "wait" ? 2 : 1);
}

// The window closes as on a desktop (the app finishes its work in Destroying), then the process
// ends, whatever threads the app still runs.
ui.TryInvoke(() =>
{
	((IWindow)window).Destroying();
	return 0;
}, TimeSpan.FromSeconds(10), out _);
appConsole.Flush();
terminal.Flush();
Environment.Exit(0);
return 0;

// Runs one command on the UI thread; returns an error text, or null.
string Run(string command, string[] words, string line)
{
	Target Get(int index, params TargetKind[] kinds)
	{
		if (words.Length <= index || !int.TryParse(words[index], out int number) || number < 1 || number > targets.Count)
		{
			throw new CommandException("no element " + (words.Length > index ? words[index] : "(missing number)"));
		}
		Target target = targets[number - 1];
		if (kinds.Length > 0 && !kinds.Contains(target.Kind))
		{
			throw new CommandException($"[{number}] is a {target.Kind.ToString().ToLowerInvariant()}, not a {string.Join(" or ", kinds.Select(k => k.ToString().ToLowerInvariant()))}");
		}
		if (target.Element is VisualElement { IsEnabled: false })
		{
			throw new CommandException($"[{number}] is disabled");
		}
		return target;
	}

	try
	{
		switch (command)
		{
			case "show":
			case "wait":
				return null;
			case "type":
			{
				Target target = Get(1, TargetKind.Entry);
				// The text is everything after the number, spaces kept.
				string rest = line.Substring(line.IndexOf(words[1], words[0].Length, StringComparison.Ordinal) + words[1].Length);
				string typed = rest.Length > 0 && rest[0] == ' ' ? rest[1..] : rest;
				return Commands.Type((InputView)target.Element, typed, ref lastTyped);
			}
			case "tap":
				return Commands.Tap(Get(1));
			case "pick":
			{
				Target target = Get(1, TargetKind.Picker, TargetKind.List);
				if (words.Length < 3 || !int.TryParse(words[2].Trim(), out int item))
				{
					return "pick N I: the item number I is missing";
				}
				return Commands.Pick(target, item);
			}
			case "check":
				return Commands.Toggle(Get(1, TargetKind.Check, TargetKind.Switch, TargetKind.Radio));
			case "enter":
			{
				VisualElement entry = words.Length > 1 ? Get(1, TargetKind.Entry).Element as VisualElement : focus.Focused as InputView ?? lastTyped;
				return Commands.Enter(entry);
			}
			case "back":
				return ((IWindow)window).BackButtonClicked() ? null : "back was not handled by the app";
			case "esc":
				return Commands.InvokeKeyHook("esc") ? null : "no Esc listener is registered";
			default:
				return "unknown command; " + Help;
		}
	}
	catch (CommandException ex)
	{
		return ex.Message;
	}
}

// A job the app runs behind its spinner may work a while without the UI or SAP (the local
// database); it has settled when the job and its spinner end, or a dialog waits for an answer.
bool JobRunning()
{
	var container = BabelGlobalUtil.DIRegistration.Container;
	var dialogs = container.Resolve<BabelGlobalInterface.Interface.ISpinnerUI>();
	bool working = container.Resolve<BabelGlobalInterface.Interface.ISpinnerTaskService>() is BabelGlobalUtil.Dialog.SpinnerTaskService jobs && jobs.HasPendingOperations();
	return (working || dialogs.IsSpinnerActive) && !Vallalor.Babel.Util.GlobalOverlay.IsDialogDisplayed;
}

// Waits for the app to settle, then prints the screen and returns its numbered elements.
List<Target> Show(int factor = 1)
{
	const int QuietMs = 300;
	var clock = Stopwatch.StartNew();
	string last = null;
	long stableSince = 0;
	bool settled = false;
	while (clock.Elapsed.TotalSeconds < waitCap * factor && !quit.IsCancellationRequested)
	{
		Thread.Sleep(50);
		if (ui.Pending > 0 || ui.MillisecondsSinceAppWork < QuietMs || http.InFlight > 0 || !ui.TryInvoke(JobRunning, TimeSpan.FromSeconds(1), out bool running) || running)
		{
			last = null;
			continue;
		}
		if (!ui.TryInvoke(() => screen.Render(window).Text, TimeSpan.FromSeconds(1), out string now))
		{
			last = null;
			continue;
		}
		if (now != last)
		{
			last = now;
			stableSince = clock.ElapsedMilliseconds;
			continue;
		}
		if (clock.ElapsedMilliseconds - stableSince >= QuietMs)
		{
			settled = true;
			break;
		}
	}
	string busy = ui.Busy;
	if (!ui.TryInvoke(() => screen.Render(window), TimeSpan.FromSeconds(5), out var shown))
	{
		terminal.WriteLine($"(the UI thread does not answer: it runs {busy ?? ui.Busy}; 'show' looks again)");
		appConsole.Flush();
		return new List<Target>();
	}
	appConsole.Flush();
	terminal.Write(shown.Text);
	if (!settled && !quit.IsCancellationRequested)
	{
		terminal.WriteLine($"(the app is still busy after {waitCap * factor:0} s{(busy != null ? ", the UI thread runs " + busy : "")}; 'wait' or 'show' looks again)");
	}
	return shown.Targets;
}
