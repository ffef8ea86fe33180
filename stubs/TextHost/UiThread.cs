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

	public void Post(Action action, WorkKind kind = WorkKind.App)
	{
		Interlocked.Increment(ref pending);
		queue.Add(new WorkItem(action, kind));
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

	private void Run()
	{
		SynchronizationContext.SetSynchronizationContext(Context);
		foreach (WorkItem item in queue.GetConsumingEnumerable())
		{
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
			Interlocked.Decrement(ref pending);
		}
	}

	public void MarkActivity() => Interlocked.Exchange(ref lastAppWorkTicks, Environment.TickCount64);

	private readonly record struct WorkItem(Action Action, WorkKind Kind);
}

/// <summary>App work, a timer tick (not counted as activity, it may tick forever) or the host's own reads.</summary>
public enum WorkKind { App, Timer, Host }

internal sealed class UiSynchronizationContext : SynchronizationContext
{
	private readonly UiThread ui;

	public UiSynchronizationContext(UiThread ui) => this.ui = ui;

	public override void Post(SendOrPostCallback d, object state) => ui.Post(() => d(state));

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
