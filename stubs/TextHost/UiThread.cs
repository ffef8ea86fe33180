using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace TextHost;

/// <summary>
/// The one UI thread a platform gives the app: a loop that runs queued work in order. Its
/// SynchronizationContext posts back to the loop, so awaits on the UI thread resume there.
/// </summary>
public sealed class UiThread
{
	private readonly BlockingCollection<WorkItem> queue = new();
	private readonly Thread thread;
	private int pending;
	private long lastAppWorkTicks = Environment.TickCount64;

	public UiThread()
	{
		thread = new Thread(Run) { IsBackground = true, Name = "UI" };
		Context = new UiSynchronizationContext(this);
		thread.Start();
	}

	public SynchronizationContext Context { get; }

	public bool IsCurrent => Thread.CurrentThread == thread;

	/// <summary>Work items queued or running.</summary>
	public int Pending => Volatile.Read(ref pending);

	/// <summary>Milliseconds since app work (anything but the host's own reads) last ran.</summary>
	public long MillisecondsSinceAppWork => Environment.TickCount64 - Interlocked.Read(ref lastAppWorkTicks);

	/// <summary>Raised on the UI thread after every work item, so page changes are noticed.</summary>
	public event Action AfterWork;

	/// <summary>Called with every exception a work item lets out.</summary>
	public Action<Exception> OnError { get; set; } = ex => Console.Error.WriteLine("[ui] " + ex);

	public void Post(Action action, WorkKind kind = WorkKind.App, string name = null)
	{
		Interlocked.Increment(ref pending);
		queue.Add(new WorkItem(action, kind, name));
	}

	/// <summary>Runs a function on the UI thread and waits for its result.</summary>
	public T Invoke<T>(Func<T> func)
	{
		if (IsCurrent)
		{
			return func();
		}
		var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
		Post(() =>
		{
			try { done.SetResult(func()); }
			catch (Exception ex) { done.SetException(ex); }
		}, WorkKind.Host);
		return done.Task.GetAwaiter().GetResult();
	}

	public void Invoke(Action action) => Invoke(() => { action(); return 0; });

	/// <summary>Like Invoke, but gives up after the timeout when the UI thread stays busy.</summary>
	public bool TryInvoke<T>(Func<T> func, TimeSpan timeout, out T result)
	{
		var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
		Post(() =>
		{
			try { done.SetResult(func()); }
			catch (Exception ex) { done.SetException(ex); }
		}, WorkKind.Host);
		if (done.Task.Wait(timeout))
		{
			result = done.Task.Result;
			return true;
		}
		result = default;
		return false;
	}

	/// <summary>What the UI thread runs now and for how long (for a UI thread that stays busy).</summary>
	public string Busy
	{
		get
		{
			var (what, since) = running;
			return what == null ? null : $"{what} for {(Environment.TickCount64 - since) / 1000.0:0.0} s";
		}
	}

	private (string What, long Since) running;

	/// <summary>Names the code behind a work item: the async method it resumes, or the delegate's method.</summary>
	internal static string Describe(Delegate work, object state = null)
	{
		object target = state is Delegate inner ? inner.Target : state ?? work.Target;
		Type type = target?.GetType();
		if (type is { IsGenericType: true } && type.Name.StartsWith("AsyncStateMachineBox", StringComparison.Ordinal))
		{
			Type machine = type.GetGenericArguments().FirstOrDefault(t => t.Name.StartsWith("<", StringComparison.Ordinal));
			if (machine != null)
			{
				return machine.DeclaringType?.Name + "." + machine.Name;
			}
		}
		Delegate shown = state as Delegate ?? work;
		return shown.Method.DeclaringType?.Name + "." + shown.Method.Name;
	}

	private void Run()
	{
		SynchronizationContext.SetSynchronizationContext(Context);
		foreach (WorkItem item in queue.GetConsumingEnumerable())
		{
			running = (item.Kind == WorkKind.App ? item.Name ?? Describe(item.Action) : null, Environment.TickCount64);
			try
			{
				item.Action();
			}
			catch (Exception ex)
			{
				OnError(ex);
			}
			if (item.Kind != WorkKind.Host)
			{
				if (item.Kind == WorkKind.App)
				{
					Interlocked.Exchange(ref lastAppWorkTicks, Environment.TickCount64);
				}
				try { AfterWork?.Invoke(); }
				catch (Exception ex) { OnError(ex); }
			}
			running = (null, 0);
			Interlocked.Decrement(ref pending);
		}
	}

	public void MarkActivity() => Interlocked.Exchange(ref lastAppWorkTicks, Environment.TickCount64);

	private readonly record struct WorkItem(Action Action, WorkKind Kind, string Name);
}

/// <summary>App work, a timer tick (not counted as activity, it may tick forever) or the host's own reads.</summary>
public enum WorkKind { App, Timer, Host }

internal sealed class UiSynchronizationContext : SynchronizationContext
{
	private readonly UiThread ui;

	public UiSynchronizationContext(UiThread ui) => this.ui = ui;

	public override void Post(SendOrPostCallback d, object state) => ui.Post(() => d(state), WorkKind.App, UiThread.Describe(d, state));

	public override void Send(SendOrPostCallback d, object state) => ui.Invoke(() => d(state));

	public override SynchronizationContext CreateCopy() => this;
}

/// <summary>
/// The platform's dispatcher: every thread gets the one UI dispatcher (without a handler tree,
/// elements find their dispatcher through the current thread).
/// </summary>
public sealed class HostDispatcherProvider : IDispatcherProvider
{
	private readonly HostDispatcher dispatcher;

	public HostDispatcherProvider(UiThread ui) => dispatcher = new HostDispatcher(ui);

	public IDispatcher GetForCurrentThread() => dispatcher;
}

public sealed class HostDispatcher : IDispatcher
{
	private readonly UiThread ui;

	public HostDispatcher(UiThread ui) => this.ui = ui;

	public bool IsDispatchRequired => !ui.IsCurrent;

	public bool Dispatch(Action action)
	{
		ui.Post(action);
		return true;
	}

	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		_ = Task.Delay(delay).ContinueWith(_ => ui.Post(action), TaskScheduler.Default);
		return true;
	}

	public IDispatcherTimer CreateTimer() => new HostDispatcherTimer(ui);
}

public sealed class HostDispatcherTimer : IDispatcherTimer
{
	private readonly UiThread ui;
	private Timer timer;

	public HostDispatcherTimer(UiThread ui) => this.ui = ui;

	public TimeSpan Interval { get; set; }

	public bool IsRepeating { get; set; } = true;

	public bool IsRunning { get; private set; }

	public event EventHandler Tick;

	public void Start()
	{
		if (IsRunning)
		{
			return;
		}
		IsRunning = true;
		timer = new Timer(_ => ui.Post(OnTick, WorkKind.Timer), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
	}

	public void Stop()
	{
		IsRunning = false;
		timer?.Dispose();
		timer = null;
	}

	private void OnTick()
	{
		if (!IsRunning)
		{
			return;
		}
		if (!IsRepeating)
		{
			Stop();
		}
		Tick?.Invoke(this, EventArgs.Empty);
	}
}
