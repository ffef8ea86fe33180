using System.Reflection;
using Autofac;
using BabelGlobalInterface.Interface;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TextHost;

public sealed class CommandException : Exception
{
	public CommandException(string message) : base(message) { }
}

/// <summary>
/// The input device: each command acts on a control the way the platform's input does, through the
/// control's own events and commands (all run on the UI thread).
/// </summary>
public static class Commands
{
	private static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

	/// <summary>Typing into an entry: it takes the focus, then gets the text (as a paste does, cut at MaxLength).</summary>
	public static string Type(InputView input, string text, ref VisualElement lastTyped)
	{
		if (input.IsReadOnly)
		{
			return "the entry is read-only";
		}
		input.Focus();
		if (input.MaxLength >= 0 && text.Length > input.MaxLength)
		{
			text = text[..input.MaxLength];
		}
		input.Text = text;
		lastTyped = input;
		return null;
	}

	public static string Tap(Target target)
	{
		switch (target.Kind)
		{
			case TargetKind.Button:
			case TargetKind.ImageButton:
				// A click on the desktop moves the focus to the button first.
				var view = (VisualElement)target.Element;
				view.Focus();
				var controller = (IButtonController)view;
				controller.SendPressed();
				controller.SendReleased();
				controller.SendClicked();
				return null;
			case TargetKind.Tap:
				SendTap(target.Tap, (View)target.Element);
				return null;
			case TargetKind.ToolbarItem:
				((IMenuItemController)target.Element).Activate();
				return null;
			case TargetKind.Check:
			case TargetKind.Switch:
			case TargetKind.Radio:
				return Toggle(target);
			default:
				return $"[{target.Number}] can't be tapped; use " + (target.Kind == TargetKind.Entry ? "type" : "pick");
		}
	}

	public static string Toggle(Target target)
	{
		switch (target.Element)
		{
			case CheckBox checkBox:
				checkBox.IsChecked = !checkBox.IsChecked;
				break;
			case Switch toggle:
				toggle.IsToggled = !toggle.IsToggled;
				break;
			case RadioButton radio:
				radio.IsChecked = true;
				break;
		}
		return null;
	}

	public static string Pick(Target target, int index)
	{
		if (target.Element is Picker picker)
		{
			if (index < 0 || index >= picker.Items.Count)
			{
				return $"picker [{target.Number}] has no item {index}";
			}
			picker.Focus();
			picker.SelectedIndex = index;
			return null;
		}

		if (index < 0 || index >= target.Items.Count)
		{
			return $"list [{target.Number}] has no item {index}";
		}
		var (item, view) = target.Items[index];
		if (target.Element is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
		{
			if (selectable.SelectionMode == SelectionMode.Single)
			{
				selectable.SelectedItem = item;
			}
			else if (selectable.SelectedItems.Contains(item))
			{
				selectable.SelectedItems.Remove(item);
			}
			else
			{
				selectable.SelectedItems.Add(item);
			}
			return null;
		}

		// Lists without selection take the tap in the item itself.
		if (view != null && FindTap(view) is (TapGestureRecognizer tap, View tapped))
		{
			SendTap(tap, tapped);
			return null;
		}
		return $"list [{target.Number}] selects nothing and its items take no tap; use the numbers inside the item";
	}

	/// <summary>
	/// The Enter key: the entry's Completed (as the scan wedge's Enter does), then the Enter
	/// listener the app registered on the window (IKeyListener).
	/// </summary>
	public static string Enter(VisualElement element)
	{
		switch (element)
		{
			case SearchBar searchBar:
				((ISearchBarController)searchBar).OnSearchButtonPressed();
				break;
			case Entry entry:
				((IEntryController)entry).SendCompleted();
				break;
		}
		bool hooked = InvokeKeyHook("enter");
		return element == null && !hooked ? "no entry has the focus and no Enter listener is registered" : null;
	}

	/// <summary>
	/// A key reaches the app the way the window's key hook delivers it: the callback the app gave
	/// its IKeyListener (the Windows listener keeps it and, on this platform, has no native window
	/// to hook it to).
	/// </summary>
	public static bool InvokeKeyHook(string key)
	{
		var listener = BabelGlobalUtil.DIRegistration.Container?.ResolveOptional<IKeyListener>();
		FieldInfo field = listener?.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
			.FirstOrDefault(f => f.FieldType == typeof(System.Action) && f.Name.Equals("on" + key, StringComparison.OrdinalIgnoreCase));
		if (field?.GetValue(listener) is System.Action callback)
		{
			callback();
			return true;
		}
		return false;
	}

	private static void SendTap(TapGestureRecognizer tap, View view)
	{
		var parameters = sendTapped.GetParameters();
		var args = new object[parameters.Length];
		args[0] = view;
		sendTapped.Invoke(tap, args);
	}

	private static (TapGestureRecognizer, View)? FindTap(View view)
	{
		if (!view.IsVisible)
		{
			return null;
		}
		if (Screen.Tapper(view) is TapGestureRecognizer tap)
		{
			return (tap, view);
		}
		foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<View>())
		{
			if (FindTap(child) is { } found)
			{
				return found;
			}
		}
		return null;
	}
}
