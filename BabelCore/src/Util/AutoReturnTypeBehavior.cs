/*
 * A page behavior that, each time the page appears, finds the page's visible, enabled Entry
 * controls in logical-tree order. It sets Next on every entry but the last and Done on the last,
 * and wires each entry's Completed event to focus the entry after it. Each handler is stored in an
 * attached property on its entry, so a later appearance can remove it before adding a new one, and
 * detaching unhooks the stored handlers.
 */
namespace Vallalor.Babel.Util
{
    /// <summary>
    /// 自動把一頁內的 Entry ReturnType 設定格式
    /// <br/>若為最後一個 Entry 則設為完成 (Done)
    /// <br/>其餘的 Entry 則設為下一步 (Next)
    /// </summary>
    public class AutoReturnTypeBehavior : Behavior<Page>
    {
        // 附加屬性：用來存放或移除 Completed 事件處理器
        private static readonly BindableProperty CompletedHandlerProperty =
            BindableProperty.CreateAttached(
                "CompletedHandler",
                typeof(EventHandler),
                typeof(AutoReturnTypeBehavior),
                default);

        protected override void OnAttachedTo(Page page)
        {
            base.OnAttachedTo(page);
            // The wiring happens on Appearing rather than at attach time, so entries shown or
            // enabled later are picked up the next time the page appears.
            page.Appearing += OnAppearing;
        }

        protected override void OnDetachingFrom(Page page)
        {
            page.Appearing -= OnAppearing;

            // 清理此 Behavior 加在該頁所有 Entry 的 Completed 處理
            foreach (var entry in GetEntries(page))
            {
                if (entry.GetValue(CompletedHandlerProperty) is EventHandler handler)
                {
                    entry.Completed -= handler;
                    entry.SetValue(CompletedHandlerProperty, null);
                }
            }
        }

        private void OnAppearing(object? sender, EventArgs e)
        {
            if (sender is not Page page) return;

            // Hidden or disabled entries are skipped, so they never get focus or count as last.
            // For example, with three entries and the middle one hidden, the first gets Next and
            // focuses the third, which gets Done.
            var entries = GetEntries(page)
                          .Where(x => x.IsVisible && x.IsEnabled)
                          .ToList();

            for (int i = 0; i < entries.Count; i++)
            {
                var current = entries[i];

                // ----- 1. 根據位置決定 ReturnType -----
                current.ReturnType = (i < entries.Count - 1)
                                     ? ReturnType.Next   // 非最後一個
                                     : ReturnType.Done;  // 最後一個

                // ----- 2. 清除舊的 Completed 處理 -----
                if (current.GetValue(CompletedHandlerProperty) is EventHandler old)
                    current.Completed -= old;

                // ----- 3. 附加新的 Completed 處理 -----
                if (i < entries.Count - 1)
                {
                    var next = entries[i + 1];
                    // The lambda captures a per-iteration local, so each handler focuses its own
                    // successor rather than the final value of the loop.
                    EventHandler handler = (_, __) => next.Focus();

                    current.Completed += handler;
                    current.SetValue(CompletedHandlerProperty, handler);
                }
                else
                {
                    // 最後一個 Entry — 保持預設 (Done) 即可，不附加任何處理
                    current.SetValue(CompletedHandlerProperty, null);
                }
            }
        }

        // 本型別自含的遞迴搜尋 VisualTreeHelper
        private static IEnumerable<Entry> GetEntries(Page page)
        {
            return FindVisualChildren(page).OfType<Entry>();
        }

        /// <summary>
        /// This is a depth-first, pre-order walk: the root is yielded before its logical children
        /// are searched, so results follow tree order, and that order decides which entry counts as
        /// next.
        /// </summary>
        internal static IEnumerable<VisualElement> FindVisualChildren(Element root)
        {
            // 先把自己塞進去（避免 this 當作搜尋起點被漏掉類別）
            if (root is VisualElement ve)
                yield return ve;

            if (root is IElementController ctrl)
            {
                foreach (var child in ctrl.LogicalChildren)
                    foreach (var v in FindVisualChildren(child))
                        yield return v;
            }
        }
    }
}
