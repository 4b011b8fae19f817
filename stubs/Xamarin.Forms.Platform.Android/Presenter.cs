// Stand-in for the Xamarin.Forms Android platform's renderers (Xamarin.Forms.Platform.Android, not available here): the phone's screen as text, driven by commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>The app's one main thread: posted work and due timers run on it in order.</summary>
	public sealed class MainLoop : SynchronizationContext
	{
		readonly Queue<Action> queue = new Queue<Action>();
		readonly List<KeyValuePair<DateTime, Action>> timers = new List<KeyValuePair<DateTime, Action>>();
		public readonly Thread Thread;
		internal long Done;
		internal volatile bool Idle;

		public MainLoop()
		{
			Thread = new Thread(Run) { IsBackground = true, Name = "main" };
			Thread.Start();
		}

		public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

		public override SynchronizationContext CreateCopy() => this;

		public void Post(Action action)
		{
			lock (queue)
			{
				queue.Enqueue(action);
				Idle = false;
				Monitor.Pulse(queue);
			}
		}

		public void PostAfter(TimeSpan delay, Action action)
		{
			lock (queue)
			{
				timers.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow + delay, action));
				Monitor.Pulse(queue);
			}
		}

		/// <summary>Runs the action on the main thread and waits for it; its exception is thrown here.</summary>
		public void Invoke(Action action)
		{
			if (Thread.CurrentThread == Thread)
			{
				action();
				return;
			}
			ExceptionDispatchInfo error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { action(); }
					catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
					finally { done.Set(); }
				});
				done.Wait();
			}
			error?.Throw();
		}

		void Run()
		{
			SetSynchronizationContext(this);
			while (true)
			{
				Action next;
				lock (queue)
				{
					while (true)
					{
						var now = DateTime.UtcNow;
						for (int i = 0; i < timers.Count; i++)
							if (timers[i].Key <= now)
							{
								queue.Enqueue(timers[i].Value);
								timers.RemoveAt(i--);
							}
						if (queue.Count > 0)
							break;
						Idle = true;
						Monitor.Wait(queue, timers.Count == 0 ? Timeout.Infinite : (int)Math.Ceiling((timers.Min(t => t.Key) - now).TotalMilliseconds));
					}
					next = queue.Dequeue();
					Idle = false;
				}
				// A posted item that throws is only reported, and the loop goes on; on Android an
				// exception left unhandled on the main thread ends the app.
				try { next(); }
				catch (Exception e) { Presenter.Report(e); }
				Interlocked.Increment(ref Done);
				bool last;
				lock (queue)
					last = queue.Count == 0;
				Presenter.AfterItem(last);
			}
		}
	}

	/// <summary>
	/// Shows the top dialog, popup or page as text after each change and acts on commands:
	/// tap N, type N text, back, answer ..., wait S, show, quit. Tests call Run as stdin does.
	/// </summary>
	public static class Presenter
	{
		public static readonly Size PhoneSize = new Size(411, 820);
		public static TextWriter Out = Console.Out;
		public static readonly List<Exception> Errors = new List<Exception>();

		static readonly object gate = new object();
		static MainLoop loop;
		static bool hooked;
		static readonly List<object> dialogs = new List<object>();
		static readonly List<(Action<string> act, bool input)> marks = new List<(Action<string>, bool)>();
		static readonly ConditionalWeakTable<Element, Dictionary<object, Element>> made = new ConditionalWeakTable<Element, Dictionary<object, Element>>();
		static readonly ConditionalWeakTable<WebView, string[]> web = new ConditionalWeakTable<WebView, string[]>();
		static readonly ConditionalWeakTable<ItemsView, Scroll> scrolls = new ConditionalWeakTable<ItemsView, Scroll>();
		static Page shownMain, shownLeaf;
		static object picker;
		static string printed;

		/// <summary>The screen as last drawn.</summary>
		public static string Screen { get; private set; } = "";

		/// <summary>True once the app closed (back at its first page, or Quit).</summary>
		public static bool Closed { get; internal set; }

		public static MainLoop Loop
		{
			get { lock (gate) return loop ?? (loop = new MainLoop()); }
		}

		/// <summary>Reads commands until quit or the app closes.</summary>
		public static void ReadCommands(TextReader input)
		{
			Out.WriteLine("commands: tap N | type N text | back | answer ... | wait S | show | quit");
			string line;
			while (!Closed && (line = input.ReadLine()) != null && line.Trim() != "quit")
				Run(line);
		}

		/// <summary>Runs one command on the main thread, waits until the app settles and returns the screen.</summary>
		public static string Run(string command)
		{
			var verb = command.Trim().Split(' ')[0];
			if (verb == "wait")
				Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(command.Trim().Substring(4), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
			else
				Loop.Invoke(() => Execute(command.Trim()));
			Settle();
			if (verb == "show")
				Loop.Invoke(() => Print(true));
			return Screen;
		}

		/// <summary>Waits until the screen shows the text; false after the timeout.</summary>
		public static bool WaitFor(string text, double seconds = 10)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (!Screen.Contains(text) && DateTime.UtcNow < end)
				Thread.Sleep(50);
			Settle();
			return Screen.Contains(text);
		}

		// Quiet: the main thread idle, with nothing run for a while.
		static void Settle()
		{
			var end = DateTime.UtcNow.AddSeconds(5);
			long seen = -1;
			while (DateTime.UtcNow < end)
			{
				Thread.Sleep(150);
				var done = Interlocked.Read(ref Loop.Done);
				if (Loop.Idle && done == seen)
					return;
				seen = done;
			}
		}

		internal static void Hook()
		{
			if (hooked)
				return;
			hooked = true;
			MessagingCenter.Subscribe<Page, AlertArguments>(gate, "Xamarin.SendAlert", (p, a) => dialogs.Add(a));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, "Xamarin.ShowActionSheet", (p, a) => dialogs.Add(a));
			MessagingCenter.Subscribe<Page, PromptArguments>(gate, "Xamarin.SendPrompt", (p, a) => dialogs.Add(a));
			MessagingCenter.Subscribe<object, TaskCompletionSource<string>>(gate, "Host.PickPhoto", (s, t) => dialogs.Add(t));
			// On the phone such an address opens another app; here it is only printed.
			MessagingCenter.Subscribe<object, string>(gate, "Host.Open", (s, uri) => Out.WriteLine("(the phone opens " + uri + ")"));
		}

		internal static void Open(object dialog) => dialogs.Add(dialog);

		// A new activity: the old one's dialogs went with it; its first screen prints.
		internal static void Start()
		{
			dialogs.Clear();
			Closed = false;
			printed = null;
		}

		internal static void Report(Exception e)
		{
			while ((e is TargetInvocationException || e is AggregateException || e is TypeInitializationException) && e.InnerException != null)
				e = e.InnerException;
			lock (Errors)
				Errors.Add(e);
			Out.WriteLine("! " + e.GetType().Name + ": " + e.Message);
		}

		internal static void AfterItem(bool idle)
		{
			try
			{
				Track();
				if (idle)
					Render();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		static void Execute(string line)
		{
			var parts = line.Split(new[] { ' ' }, 2);
			var arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
					case "":
					case "show":
					case "quit":
						break;
					case "tap":
						Mark(arg, false).act(null);
						break;
					case "type":
						var words = arg.Split(new[] { ' ' }, 2);
						Mark(words[0], true).act(words.Length > 1 ? words[1] : "");
						break;
					case "back":
						Back();
						break;
					case "answer":
						Answer(arg);
						break;
					default:
						Out.WriteLine("! commands: tap N | type N text | back | answer ... | wait S | show | quit");
						break;
				}
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		static (Action<string> act, bool input) Mark(string number, bool input)
		{
			if (!int.TryParse(number, out var n) || n < 1 || n > marks.Count || marks[n - 1].input != input)
				throw new ArgumentException("no " + (input ? "input " : "tap ") + number + " on the screen");
			return marks[n - 1];
		}

		static int AddMark(Action<string> act, bool input = false)
		{
			marks.Add((act, input));
			return marks.Count;
		}

		// Android's back key: the dialog, else the popup, else the page; the app closes at its first page.
		static void Back()
		{
			if (dialogs.Count > 0 || picker != null)
			{
				Answer("");
				return;
			}
			// MainActivity hands back to no popup, so it reaches the page under an open popup, as on the phone.
			var main = Application.Current?.MainPage;
			var modal = main?.Navigation.ModalStack;
			if (main == null || (modal.Count > 0 ? modal[modal.Count - 1] : main).SendBackButtonPressed())
				return;
			if (modal.Count > 0)
				main.Navigation.PopModalAsync();
			else
			{
				Closed = true;
				Out.WriteLine("(the app closes)");
			}
		}

		static string Pick(IList<string> buttons, string answer)
		{
			if (answer == "")
				return null;
			if (int.TryParse(answer, out var n) && n >= 1 && n <= buttons.Count)
				return buttons[n - 1];
			return buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException("no answer \"" + answer + "\"");
		}

		static List<string> Buttons(object dialog)
		{
			var list = new List<string>();
			if (dialog is AlertArguments a)
				list.AddRange(new[] { a.Accept, a.Cancel });
			else if (dialog is ActionSheetArguments s)
			{
				list.Add(s.Destruction);
				list.AddRange(s.Buttons);
				list.Add(s.Cancel);
			}
			list.RemoveAll(b => b == null);
			return list;
		}

		// "answer" alone cancels (as back does).
		static void Answer(string answer)
		{
			var dialog = dialogs.LastOrDefault();
			switch (dialog ?? picker)
			{
				case AlertArguments a:
					var button = Pick(Buttons(a), answer);
					a.SetResult(button != null && button == a.Accept);
					break;
				case ActionSheetArguments s:
					s.SetResult(Pick(Buttons(s), answer));
					break;
				case PromptArguments p:
					p.SetResult(answer == "" ? null : answer);
					break;
				case TaskCompletionSource<string> photo:
					photo.SetResult(answer == "" ? null : answer);
					break;
				case DatePickerRenderer date:
					date.Answer(answer == "" ? (DateTime?)null : DateTime.ParseExact(answer, "yyyy-MM-dd", CultureInfo.InvariantCulture));
					break;
				case null:
					throw new InvalidOperationException("nothing to answer");
				default:
					var values = answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (values.Length == 0)
					{
						Call(picker, "SendCancelButtonClicked");
						break;
					}
					for (int i = 0; i < values.Length; i++)
					{
						var column = Columns(picker).ElementAtOrDefault(i) ?? throw new ArgumentException("no column " + (i + 1));
						var value = column.Cast<object>().FirstOrDefault(x => x?.ToString() == values[i]) ?? throw new ArgumentException("no " + values[i] + " in column " + (i + 1));
						Call(picker, "SendSelection", i, value);
					}
					Call(picker, "SendOkButtonClicked");
					break;
			}
			dialogs.Remove(dialog);
		}

		static object Get(object o, string property) => o.GetType().GetProperty(property)?.GetValue(o);

		static void Call(object o, string method, params object[] args) => o.GetType().GetMethod(method).Invoke(o, args);

		static IEnumerable<IEnumerable> Columns(object p) => (Get(p, "ItemsSource") as IEnumerable)?.Cast<IEnumerable>() ?? new IEnumerable[0];

		static Page TopPopup(out object navigation)
		{
			navigation = Type.GetType("Rg.Plugins.Popup.Services.PopupNavigation, Rg.Plugins.Popup")?.GetProperty("Instance")?.GetValue(null);
			return (navigation == null ? null : Get(navigation, "PopupStack") as IEnumerable)?.Cast<Page>().LastOrDefault();
		}

		static Page Leaf(Page page) => page is IPageContainer<Page> c && c.CurrentPage != null ? Leaf(c.CurrentPage) : page;

		static void Enable(Page page)
		{
			page.IsPlatformEnabled = true;
			if (page is NavigationPage n)
				foreach (var p in n.Pages)
					Enable(p);
		}

		// The pages get the phone's size and hear Appearing/Disappearing as they show and hide.
		static void Track()
		{
			var main = Application.Current?.MainPage;
			if (main == null)
				return;
			var modal = main.Navigation.ModalStack;
			var top = modal.Count > 0 ? modal[modal.Count - 1] : main;
			var popup = TopPopup(out _);
			foreach (var page in new[] { main, popup }.Concat(modal).Where(p => p != null))
			{
				Enable(page);
				if (page.Bounds.Size != PhoneSize)
					page.Layout(new Rectangle(Point.Zero, PhoneSize));
			}
			var leaf = Leaf(top);
			if (main != shownMain)
			{
				shownMain?.SendDisappearing();
				shownMain = main;
				shownLeaf = leaf;
				main.SendAppearing();
			}
			if (leaf != shownLeaf)
			{
				shownLeaf?.SendDisappearing();
				shownLeaf = leaf;
				leaf.SendAppearing();
			}
		}

		static void Print(bool always)
		{
			if (!always && Screen == printed)
				return;
			printed = Screen;
			Out.WriteLine(Screen);
			Out.WriteLine();
			Out.Flush();
		}

		static void Render()
		{
			if (shownLeaf == null)
				return;
			marks.Clear();
			picker = null;
			dialogs.RemoveAll(d => d is DatePickerRenderer r && !r.DialogShowing);
			var popup = TopPopup(out _);
			var page = popup ?? shownLeaf;
			var lines = new List<string> { "== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title) + " ==" };
			var body = new List<string>();
			Walk(page, body, true);
			if (popup != null)
				Walk(shownLeaf, new List<string>(), false);
			var dialog = dialogs.LastOrDefault() ?? picker;
			if (dialog != null)
			{
				marks.Clear();
				lines.AddRange(DialogLines(dialog));
			}
			else
				lines.AddRange(body);
			Screen = string.Join(Environment.NewLine, lines);
			Print(false);
		}

		static IEnumerable<string> DialogLines(object dialog)
		{
			switch (dialog)
			{
				case AlertArguments a:
					yield return "-- alert: " + a.Title + " --";
					yield return a.Message;
					break;
				case ActionSheetArguments s:
					yield return "-- choose: " + s.Title + " --";
					break;
				case PromptArguments p:
					yield return "-- prompt: " + p.Title + " --";
					yield return p.Message;
					yield return "(answer text) " + (p.InitialValue ?? p.Placeholder);
					break;
				case TaskCompletionSource<string> _:
					yield return "-- photo: choose a file (answer /path/to/file) --";
					break;
				case DatePickerRenderer r:
					yield return "-- date: " + r.Element.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " (answer yyyy-mm-dd) --";
					break;
				default:
					yield return "-- picker: " + Get(dialog, "HeaderText") + " (answer one value per column) --";
					var selected = Get(dialog, "SelectedItem") as IList;
					int i = 0;
					foreach (var column in Columns(dialog))
					{
						var value = selected != null && i < selected.Count ? selected[i] : null;
						yield return ++i + ": " + string.Join(" ", column.Cast<object>().Select(x => Equals(x, value) ? "[" + x + "]" : x?.ToString()));
					}
					break;
			}
			var buttons = Buttons(dialog);
			for (int i = 0; i < buttons.Count; i++)
				yield return "  " + (i + 1) + ") " + buttons[i];
		}

		static IEnumerable<Element> Children(Element e)
		{
			if (e is ViewCell cell)
				return new[] { cell.View };
			if (e.LogicalChildren.Count > 0)
				return e is Grid ? e.LogicalChildren.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)) : (IEnumerable<Element>)e.LogicalChildren;
			return Get(e, "Content") is Element content ? new[] { content } : new Element[0];
		}

		// A disabled layout takes its children's touches on Android (the renderer intercepts them).
		static bool Enabled(Element e) => e == null || (!(e is VisualElement v) || v.IsEnabled) && Enabled(e.Parent);

		// Lines for the element and what it holds; hidden parts are walked too (pickers, dates) but not shown.
		static void Walk(Element e, List<string> lines, bool shown)
		{
			if (e == null)
				return;
			if (e is ItemsView list)
				scrolls.GetValue(list, x => { x.ScrollToRequested += (_, a) => ScrollTo(x, a); return new Scroll(); });
			var type = e.GetType();
			var v = e as VisualElement;
			if (v != null)
			{
				v.IsPlatformEnabled = true;
				shown &= v.IsVisible && v.Opacity > 0;
				if (v is DatePicker && Platform.GetRenderer(v) == null)
					Platform.SetRenderer(v, Platform.CreateRendererWithContext(v, Forms.Context));
			}
			if (type.GetMethod("SendOkButtonClicked") != null)
			{
				if (Get(e, "IsOpen") is true)
					picker = e;
				return;
			}
			if (type.GetProperty("IsDrawerOpened") != null)
			{
				Walk(Get(e, "MainContent") as Element, lines, shown);
				var open = shown && Get(e, "IsDrawerOpened") is true;
				if (open)
					lines.Add("-- drawer --");
				foreach (var part in new[] { "DrawerHeaderContent", "DrawerContent", "DrawerFooterContent" })
					Walk(Get(e, part) as Element, lines, open);
				return;
			}
			if (!shown)
			{
				if (!IsItems(e))
					foreach (var child in Children(e))
						Walk(child, lines, false);
				return;
			}
			var tap = v != null && Enabled(v) ? TapAction(v) : null;
			int n = tap != null ? AddMark(tap) : 0;
			var own = new List<string>();
			string line = null;
			var text = type.GetProperty("Text");
			var done = type.GetMethod("SendCompleted", Type.EmptyTypes);
			if (text?.PropertyType == typeof(string) && text.CanWrite && done != null)
			{
				var value = (string)text.GetValue(e);
				var input = AddMark(t => { text.SetValue(e, t); done.Invoke(e, null); }, true);
				line = "[" + input + "] \"" + value + "\"" + (string.IsNullOrEmpty(value) && (Get(e, "Placeholder") ?? Get(e, "LabelText")) is string hint ? " (" + hint + ")" : "");
			}
			else if (e is Label label)
				line = label.FormattedText?.ToString() ?? label.Text;
			else if (e is DatePicker date)
				line = date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			else if (e is WebView w)
				line = "(web) " + Browse(w);
			else if (text?.PropertyType == typeof(string))
				line = (string)text.GetValue(e);
			if (Get(e, "IsChecked") is bool check)
				line = (check ? "[x] " : "[ ] ") + line;
			if (!string.IsNullOrEmpty(line))
				own.Add(line);
			if (!Items(e, own))
				foreach (var child in Children(e))
					Walk(child, own, true);
			if (e is SwipeView swipe)
				foreach (var item in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.Where(x => x != null).SelectMany(x => x))
				{
					if (item is SwipeItem si && si.IsVisible)
						own.Add("[" + AddMark(_ => si.OnInvoked()) + "] (swipe) " + si.Text);
					else if (item is SwipeItemView siv && siv.IsVisible)
					{
						var sub = new List<string>();
						var m = AddMark(_ => siv.OnInvoked());
						Walk(siv, sub, true);
						if (sub.Count == 0)
							sub.Add("<" + Source(siv) + ">");
						sub[0] = "(swipe) " + sub[0];
						Tag(m, sub, own, null);
					}
				}
			if (n > 0)
				Tag(n, own, lines, "<" + (Source(e) ?? type.Name) + ">");
			else
				lines.AddRange(own);
		}

		static void Tag(int n, List<string> sub, List<string> lines, string empty)
		{
			lines.Add("[" + n + "] " + (sub.Count > 0 ? sub[0] : empty));
			lines.AddRange(sub.Skip(1).Select(s => "    " + s));
		}

		// The first image file in the element, naming a tappable without text.
		static string Source(Element e)
		{
			var source = Get(e, "Source");
			return (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString() ?? Children(e).Select(Source).FirstOrDefault(s => s != null);
		}

		static Action<string> TapAction(VisualElement v)
		{
			var acts = new List<Action>();
			foreach (var effect in v.Effects)
			{
				var send = effect.GetType().GetMethod("SendCompleted", new[] { typeof(VisualElement) });
				if (send != null)
					acts.Add(() => send.Invoke(effect, new object[] { v }));
			}
			if (v is View view)
				foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>())
					acts.Add(() => g.SendTapped(view));
			if (v is Button b)
				acts.Add(b.SendClicked);
			return acts.Count == 0 ? null : (Action<string>)(_ => acts.ForEach(a => a()));
		}

		static bool IsItems(Element e) => e is ItemsView || e is ListView || typeof(DataTemplate).IsAssignableFrom(e.GetType().GetProperty("ItemTemplate")?.PropertyType ?? typeof(void));

		// Items views: each item through its template, with the item as BindingContext (group headers too).
		static bool Items(Element e, List<string> lines)
		{
			if (!IsItems(e))
				return false;
			DataTemplate head = null;
			object header = null;
			bool grouped = false;
			if (e is ItemsView iv)
			{
				header = (iv as StructuredItemsView)?.Header;
				if (iv is GroupableItemsView g && g.IsGrouped)
				{
					grouped = true;
					head = g.GroupHeaderTemplate;
				}
			}
			else if (e is ListView lv)
			{
				header = lv.Header;
				grouped = lv.IsGroupingEnabled;
				head = lv.GroupHeaderTemplate;
			}
			if (header is View hv)
				Walk(hv, lines, true);
			else if (header != null)
				lines.Add(header.ToString());
			var template = (DataTemplate)Get(e, "ItemTemplate");
			var tap = e.GetType().GetMethod("SendItemTapped", new[] { typeof(object) });
			foreach (var item in Get(e, "ItemsSource") as IEnumerable ?? new object[0])
			{
				if (!grouped)
				{
					Item(e, template, item, lines, tap);
					continue;
				}
				if (head != null)
					Item(e, head, item, lines, null);
				foreach (var x in (IEnumerable)item)
					Item(e, template, x, lines, tap);
			}
			if (((e as StructuredItemsView)?.Footer ?? (e as ListView)?.Footer) is View footer)
				Walk(footer, lines, true);
			return true;
		}

		static void Item(Element owner, DataTemplate template, object item, List<string> lines, MethodInfo tap)
		{
			if (owner is ItemsView list && scrolls.TryGetValue(list, out var at) && at.Item != null && Equals(at.Item, item))
				lines.Add("(scrolled to)");
			// Each item keeps its own view for as long as the list lives, where the phone's lists
			// recycle item views as they scroll, so state held in a view is not reset here.
			var cache = made.GetOrCreateValue(owner);
			var key = Tuple.Create(template, item);
			if (!cache.TryGetValue(key, out var content))
			{
				var t = template is DataTemplateSelector s ? s.SelectTemplate(item, owner) : template;
				content = t?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
				content.BindingContext = item;
				content.Parent = owner;
				cache[key] = content;
			}
			if (tap == null)
			{
				Walk(content, lines, true);
				return;
			}
			var n = AddMark(_ => tap.Invoke(owner, new[] { item }));
			var sub = new List<string>();
			Walk(content, sub, true);
			Tag(n, sub, lines, item?.ToString());
		}

		class Scroll { public object Item; public double Offset; public int Center; }

		// The list scrolls to the item as the phone's does (about 100 per row, slowing down; indexes count group headers too), raising Scrolled on the way; the screen marks the item.
		static void ScrollTo(ItemsView v, ScrollToRequestEventArgs a)
		{
			bool grouped = v is GroupableItemsView g && g.IsGrouped, across = (v as StructuredItemsView)?.ItemsLayout is ItemsLayout l && l.Orientation == ItemsLayoutOrientation.Horizontal;
			int rows = 0, target = -1;
			foreach (var x in v.ItemsSource ?? new object[0])
			{
				rows += grouped ? 1 : 0;
				foreach (var y in grouped ? (IEnumerable)x : new[] { x })
				{
					if (target < 0 && Equals(y, a.Item))
						target = rows;
					rows++;
				}
			}
			if (target < 0 || !scrolls.TryGetValue(v, out var s))
				return;
			s.Item = a.Item;
			double from = s.Offset, to = (target + ((v as StructuredItemsView)?.Header != null ? 1 : 0)) * 100;
			int start = s.Center;
			for (int i = 1; i <= 10 && to != from; i++)
			{
				int k = i;
				Loop.PostAfter(TimeSpan.FromMilliseconds(30 * k), () =>
				{
					double f = 1 - Math.Pow(1 - k / 10.0, 3), d = from + (to - from) * f - s.Offset;
					s.Offset += d;
					s.Center = start + (int)Math.Round((target - start) * f);
					v.SendScrolled(new ItemsViewScrolledEventArgs { VerticalOffset = across ? 0 : s.Offset, VerticalDelta = across ? 0 : d, HorizontalOffset = across ? s.Offset : 0, HorizontalDelta = across ? d : 0, FirstVisibleItemIndex = s.Center, CenterItemIndex = s.Center, LastVisibleItemIndex = s.Center });
				});
			}
		}

		// A visible WebView loads its address, raising Navigating for each address of the redirect chain.
		static string Browse(WebView w)
		{
			var url = (w.Source as UrlWebViewSource)?.Url;
			var state = web.GetValue(w, _ => new string[2]);
			if (url != null && url != state[0])
			{
				state[0] = state[1] = url;
				Loop.Post(() => Load(w, state, url));
			}
			return state[1];
		}

		/// <summary>
		/// Only Navigating is raised and only HTTP redirects are followed, without showing the
		/// page; a Xamarin.Forms WebView on the phone also raises Navigated once a page has loaded.
		/// </summary>
		static async void Load(WebView w, string[] state, string url)
		{
			var source = url;
			try
			{
				using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
					for (int i = 0; url != null && i < 10; i++)
					{
						var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
						w.SendNavigating(args);
						if (args.Cancel || state[0] != source)
							return;
						state[1] = url;
						var response = await http.GetAsync(url);
						var location = response.Headers.Location;
						url = (int)response.StatusCode / 100 == 3 && location != null ? new Uri(new Uri(url), location).ToString() : null;
					}
			}
			catch (Exception e)
			{
				if (state[0] == source)
					state[1] += " (" + e.Message + ")";
			}
		}

		/// <summary>A rough size from the text and font size, as the native views would measure it.</summary>
		internal static SizeRequest Measure(VisualElement v, double width, double height)
		{
			var text = (v as Label)?.FormattedText?.ToString() ?? Get(v, "Text") as string;
			var size = Get(v, "FontSize") as double? ?? 14;
			// Views without text, images included, measure 40 by 40 whatever they hold, unlike
			// native views, which measure their content.
			if (string.IsNullOrEmpty(text))
				return new SizeRequest(new Size(40, 40));
			var w = text.Length * size * 0.55;
			var lines = double.IsInfinity(width) || width <= 0 ? 1 : Math.Ceiling(w / width);
			return new SizeRequest(new Size(lines > 1 ? width : w, lines * size * 1.3));
		}
	}
}
