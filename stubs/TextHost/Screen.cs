/*
 * Renders a MAUI window as text and numbers the controls a command can act on. Render clears the
 * shared text buffer and target list on each call, so a target's number is its 1-based place in
 * the returned list. Pages inside navigation, flyout, tab or shell containers are unwrapped to the
 * page in front. Each list's line is inserted at its saved position only after its items are
 * walked, because the item count is known only then. Views made from item templates are created
 * once per item, keyed by reference, and removed from the list when the item leaves it. An item
 * with nothing numbered inside it is collapsed to one line joined with " | ".
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TextHost;

public enum TargetKind { Entry, Button, ImageButton, Picker, Check, Switch, Radio, List, Tap, ToolbarItem }

/// <summary>One numbered thing on the screen that a command can act on.</summary>
public sealed class Target
{
	public int Number { get; init; }
	public TargetKind Kind { get; init; }
	public Element Element { get; init; }
	public TapGestureRecognizer Tap { get; init; }
	/// <summary>For a list: its items in shown order, and the view shown for each.</summary>
	public List<(object Item, View View)> Items { get; init; }
}

/// <summary>
/// Draws the window as text: the current page (its title bar view first), then every modal page
/// on top of it (dialogs, overlays, the spinner). Visible elements only; the ones a command can
/// act on get a number.
/// </summary>
public sealed class Screen
{
	/// <summary>The views made from each list's item template, kept while the item stays in the list.</summary>
	private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new();

	/// <summary>Width of the number column; the page's elements start after it.</summary>
	private const int Gutter = 5;
	private static readonly string Margin = new(' ', Gutter);
	private const string Step = "    ";

	private StringBuilder text;
	private List<Target> targets;

	public (string Text, List<Target> Targets) Render(Window window)
	{
		text = new StringBuilder();
		targets = new List<Target>();
		if (window?.Page == null)
		{
			text.AppendLine("(no page)");
			return (text.ToString(), targets);
		}

		Page page = CurrentPage(window.Page);
		text.AppendLine($"=== {PageName(page)} ===");
		View titleView = FindNavigationPage(window.Page, page) is NavigationPage ? NavigationPage.GetTitleView(page) : null;
		if (titleView != null)
		{
			// The navigation bar comes first, as it is drawn above the page.
			Walk(titleView, Margin);
			text.AppendLine(Margin + "---");
		}
		WalkPage(page, titleView);

		foreach (Page modal in window.Navigation.ModalStack)
		{
			Page top = CurrentPage(modal);
			if (!top.IsVisible)
			{
				continue;
			}
			text.AppendLine($"--- {ModalName(top)} ---");
			WalkPage(top, null);
		}
		return (text.ToString(), targets);
	}

	/// <summary>The page shown inside a container page (navigation, flyout, tabs).</summary>
	public static Page CurrentPage(Page page)
	{
		while (true)
		{
			Page inner = page switch
			{
				NavigationPage nav => nav.CurrentPage,
				FlyoutPage flyout => flyout.Detail,
				TabbedPage tabs => tabs.CurrentPage,
				Shell shell => shell.CurrentPage,
				_ => null
			};
			if (inner == null || inner == page)
			{
				return page;
			}
			page = inner;
		}
	}

	private static NavigationPage FindNavigationPage(Page root, Page page)
	{
		return page.Parent as NavigationPage ?? root as NavigationPage;
	}

	private static string PageName(Page page)
	{
		string title = string.IsNullOrWhiteSpace(page.Title) ? string.Empty : $" \"{page.Title}\"";
		return page.GetType().Name + title;
	}

	private static string ModalName(Page page)
	{
		if (page.GetType().Name.Contains("Spinner", StringComparison.OrdinalIgnoreCase))
		{
			return "spinner";
		}
		return page.AutomationId == "GlobalOverlayPage" ? "dialog" : "modal: " + PageName(page);
	}

	private void WalkPage(Page page, View shownAbove)
	{
		foreach (ToolbarItem item in page.ToolbarItems)
		{
			Add(TargetKind.ToolbarItem, item, Margin, $"toolbar: {item.Text}{Disabled(item.IsEnabled)}");
		}
		foreach (IVisualTreeElement child in ((IVisualTreeElement)page).GetVisualChildren())
		{
			if (child != shownAbove)
			{
				Walk(child, Margin);
			}
		}
	}

	private void Walk(IVisualTreeElement node, string indent)
	{
		if (node is VisualElement { IsVisible: false })
		{
			return;
		}

		string childIndent = indent;
		switch (node)
		{
			case Label label:
				string labelText = label.FormattedText?.ToString() ?? label.Text;
				if (Tapper(label) is TapGestureRecognizer labelTap)
				{
					Add(TargetKind.Tap, label, indent, $"(tap) {labelText}", labelTap);
				}
				else if (!string.IsNullOrWhiteSpace(labelText))
				{
					Line(indent, labelText);
				}
				return;
			case SearchBar searchBar:
				Add(TargetKind.Entry, searchBar, indent, $"search: {searchBar.Text}{Placeholder(searchBar)}{Focused(searchBar)}{Disabled(searchBar.IsEnabled)}");
				return;
			case Entry entry:
				string shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
				Add(TargetKind.Entry, entry, indent, $"entry: {shown}{Placeholder(entry)}{(entry.IsPassword ? " (password)" : "")}{(entry.IsReadOnly ? " (read-only)" : "")}{Focused(entry)}{Disabled(entry.IsEnabled)}");
				return;
			case Editor editor:
				Add(TargetKind.Entry, editor, indent, $"editor: {editor.Text}{Placeholder(editor)}{(editor.IsReadOnly ? " (read-only)" : "")}{Focused(editor)}{Disabled(editor.IsEnabled)}");
				return;
			case Button button:
				Add(TargetKind.Button, button, indent, $"button: {button.Text}{Disabled(button.IsEnabled)}");
				return;
			case ImageButton imageButton:
				Add(TargetKind.ImageButton, imageButton, indent, $"image button: {ImageName(imageButton.Source, imageButton.AutomationId)}{Disabled(imageButton.IsEnabled)}");
				return;
			case Picker picker:
				WritePicker(picker, indent);
				return;
			case CheckBox checkBox:
				Add(TargetKind.Check, checkBox, indent, $"check [{(checkBox.IsChecked ? "x" : " ")}]{Disabled(checkBox.IsEnabled)}");
				return;
			case Switch toggle:
				Add(TargetKind.Switch, toggle, indent, $"switch [{(toggle.IsToggled ? "on" : "off")}]{Disabled(toggle.IsEnabled)}");
				return;
			case RadioButton radio:
				Add(TargetKind.Radio, radio, indent, $"radio ({(radio.IsChecked ? "o" : " ")}) {radio.Content}{Disabled(radio.IsEnabled)}");
				return;
			case ItemsView itemsView:
				WriteItems(itemsView, indent);
				return;
			case ActivityIndicator { IsRunning: true }:
				Line(indent, "(busy)");
				return;
			case Image image:
				if (Tapper(image) is TapGestureRecognizer imageTap)
				{
					Add(TargetKind.Tap, image, indent, $"(tap) image {ImageName(image.Source, image.AutomationId)}", imageTap);
				}
				return;
			case View view when Tapper(view) is TapGestureRecognizer viewTap:
				Add(TargetKind.Tap, view, indent, $"(tap) {view.GetType().Name}:", viewTap);
				childIndent = indent + Step;
				break;
		}

		foreach (IVisualTreeElement child in node.GetVisualChildren())
		{
			Walk(child, childIndent);
		}
	}

	private void WritePicker(Picker picker, string indent)
	{
		string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
		string title = string.IsNullOrEmpty(picker.Title) ? string.Empty : picker.Title + ": ";
		Add(TargetKind.Picker, picker, indent, $"picker: {title}{selected}{Focused(picker)}{Disabled(picker.IsEnabled)}");
		for (int i = 0; i < picker.Items.Count; i++)
		{
			Line(indent + Step, $"{(i == picker.SelectedIndex ? "*" : " ")}{i}: {picker.Items[i]}");
		}
	}

	private void WriteItems(ItemsView itemsView, string indent)
	{
		string inner = indent + Step;
		var items = new List<(object Item, View View)>();
		var views = itemViews.GetOrCreateValue(itemsView);
		var kept = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
		var header = new StringBuilder();
		bool grouped = itemsView is GroupableItemsView { IsGrouped: true };

		var target = new Target { Number = targets.Count + 1, Kind = TargetKind.List, Element = itemsView, Items = items };
		targets.Add(target);
		int lineAt = text.Length;
		WriteHeader(itemsView, (itemsView as StructuredItemsView)?.Header, (itemsView as StructuredItemsView)?.HeaderTemplate, inner);

		foreach (object entry in itemsView.ItemsSource ?? Array.Empty<object>())
		{
			if (grouped)
			{
				var groupable = (GroupableItemsView)itemsView;
				if (groupable.GroupHeaderTemplate != null)
				{
					WriteTemplated(itemsView, entry, groupable.GroupHeaderTemplate, views, kept, inner, "group: ");
				}
				foreach (object item in entry as IEnumerable ?? Array.Empty<object>())
				{
					WriteItem(itemsView, item, items, views, kept, inner);
				}
			}
			else
			{
				WriteItem(itemsView, entry, items, views, kept, inner);
			}
		}

		if (items.Count == 0 && itemsView.EmptyView != null)
		{
			if (itemsView.EmptyView is View emptyView)
			{
				Walk(emptyView, inner);
			}
			else
			{
				Line(inner, itemsView.EmptyView.ToString());
			}
		}
		WriteHeader(itemsView, (itemsView as StructuredItemsView)?.Footer, (itemsView as StructuredItemsView)?.FooterTemplate, inner);

		// Views of items that left the list go.
		foreach (var gone in views.Where(v => !kept.ContainsKey(v.Key)).ToList())
		{
			itemsView.RemoveLogicalChild(gone.Value);
		}
		views.Clear();
		foreach (var pair in kept)
		{
			views[pair.Key] = pair.Value;
		}

		string selection = itemsView is SelectableItemsView selectable ? $", selection {selectable.SelectionMode.ToString().ToLowerInvariant()}" : string.Empty;
		text.Insert(lineAt, $"{Number(target.Number)}{indent.Substring(Math.Min(indent.Length, Gutter))}list ({items.Count} items{selection}){Disabled(itemsView.IsEnabled)}{Environment.NewLine}");
	}

	private void WriteHeader(ItemsView itemsView, object header, DataTemplate template, string indent)
	{
		if (header is View view)
		{
			// A platform's list makes its header and footer its children, so they bind as it does.
			if (view.Parent == null)
			{
				itemsView.AddLogicalChild(view);
			}
			Walk(view, indent);
		}
		else if (header != null && template != null)
		{
			var views = itemViews.GetOrCreateValue(itemsView);
			WriteTemplated(itemsView, header, template, views, new Dictionary<object, View>(ReferenceEqualityComparer.Instance), indent, string.Empty);
		}
		else if (header != null)
		{
			Line(indent, header.ToString());
		}
	}

	private void WriteItem(ItemsView itemsView, object item, List<(object, View)> items, Dictionary<object, View> views, Dictionary<object, View> kept, string indent)
	{
		int index = items.Count;
		string mark = itemsView is SelectableItemsView selectable && IsSelected(selectable, item) ? "*" : " ";
		View view = WriteTemplated(itemsView, item, itemsView.ItemTemplate, views, kept, indent, $"{mark}#{index}: ");
		items.Add((item, view));
	}

	/// <summary>
	/// Shows one item through its template (made once, bound to the item and added to the list as
	/// a platform's list does), or by its text without a template.
	/// </summary>
	private View WriteTemplated(ItemsView itemsView, object item, DataTemplate template, Dictionary<object, View> views, Dictionary<object, View> kept, string indent, string prefix)
	{
		if (template == null || item == null)
		{
			Line(indent, prefix + item);
			return null;
		}

		if (!views.TryGetValue(item, out View view))
		{
			DataTemplate chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : template;
			object content = chosen?.CreateContent();
			view = content as View ?? (content as ViewCell)?.View;
			if (view == null)
			{
				Line(indent, prefix + item);
				return null;
			}
			itemsView.AddLogicalChild(view);
			view.BindingContext = item;
		}
		kept[item] = view;

		// An item whose view has nothing (else) to act on is shown on one line; an item that is
		// tapped as a whole gets its number on that line.
		TapGestureRecognizer itemTap = view.IsVisible ? Tapper(view) : null;
		Target whole = null;
		if (itemTap != null)
		{
			whole = new Target { Number = targets.Count + 1, Kind = TargetKind.Tap, Element = view, Tap = itemTap };
			targets.Add(whole);
		}
		var outer = text;
		int before = targets.Count;
		text = new StringBuilder();
		if (itemTap != null)
		{
			foreach (IVisualTreeElement child in ((IVisualTreeElement)view).GetVisualChildren())
			{
				Walk(child, indent + Step);
			}
		}
		else
		{
			Walk(view, indent + Step);
		}
		string inner = text.ToString();
		text = outer;
		string head = whole == null ? indent : Number(whole.Number) + indent.Substring(Math.Min(indent.Length, Gutter));
		string tapped = whole == null ? string.Empty : "(tap) ";
		if (targets.Count == before)
		{
			string joined = string.Join(" | ", inner.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l.Length > 0));
			text.Append(head).AppendLine(prefix + tapped + (joined.Length > 0 ? joined : item.ToString()));
		}
		else
		{
			text.Append(head).AppendLine(prefix + tapped);
			text.Append(inner);
		}
		return view;
	}

	private static bool IsSelected(SelectableItemsView view, object item)
	{
		return view.SelectionMode switch
		{
			SelectionMode.Single => Equals(view.SelectedItem, item),
			SelectionMode.Multiple => view.SelectedItems?.Contains(item) == true,
			_ => false
		};
	}

	private static readonly System.Reflection.FieldInfo tappedField = typeof(TapGestureRecognizer).GetField("Tapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

	/// <summary>
	/// The element's single-tap recognizer that does something (a command or a Tapped handler);
	/// one with neither only keeps taps from reaching what lies below.
	/// </summary>
	public static TapGestureRecognizer Tapper(View view)
	{
		return view.GestureRecognizers.OfType<TapGestureRecognizer>()
			.FirstOrDefault(t => t.NumberOfTapsRequired <= 1 && (t.Command != null || tappedField?.GetValue(t) != null));
	}

	private void Add(TargetKind kind, Element element, string indent, string line, TapGestureRecognizer tap = null)
	{
		var target = new Target { Number = targets.Count + 1, Kind = kind, Element = element, Tap = tap };
		targets.Add(target);
		text.Append(Number(target.Number)).Append(indent.Substring(Math.Min(indent.Length, Gutter))).AppendLine(line);
	}

	private void Line(string indent, string line)
	{
		text.Append(indent).AppendLine(line?.Replace("\r", "").Replace("\n", " / "));
	}

	private static string Number(int number) => $"[{number}]".PadRight(Gutter - 1) + " ";

	private static string Disabled(bool enabled) => enabled ? string.Empty : " (disabled)";

	private static string Focused(VisualElement element) => element.IsFocused ? " (focused)" : string.Empty;

	private static string Placeholder(InputView input) => string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder) ? $" (placeholder: {input.Placeholder})" : string.Empty;

	private static string ImageName(ImageSource source, string automationId)
	{
		return source switch
		{
			FileImageSource file => file.File,
			UriImageSource uri => uri.Uri?.ToString(),
			null => automationId ?? "(no image)",
			_ => automationId ?? source.GetType().Name
		};
	}
}
