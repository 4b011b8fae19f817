/*
 * Exercises the chip groups and TextEdit directly, without the app or the presenter. Each test
 * builds a group over a small item array and drives it through property setters, the chip's own
 * tap gesture, or the editor's raise methods. It then asserts the selection, events, command
 * calls, colours and editor text that result. Item and Maybe are the data objects whose IsSelected
 * member a group reads, through IsSelectedMember, when it creates chips and writes back on taps.
 * Filter exposes UpdateSelectedItems. The overflow test needs FormsTestPlatform.Init first,
 * because its trimming runs on a Forms timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;
using Xunit;

namespace SelfOrder.Tests
{
	// The chip groups (tapped as the presenter taps them) and TextEdit as CustomerPage uses it.
	public class EditorsTests
	{
		/// <summary>
		/// Data row for the groups. Its IsSelected is read when chips are made and written back on
		/// taps, as the test checks with items.Select(i =&gt; i.IsSelected). ToString returns Name,
		/// which is why the log reads "changed Medium".
		/// </summary>
		class Item
		{
			public string Name { get; set; }
			public bool IsSelected { get; set; }
			public override string ToString() => Name;
		}

		/// <summary>
		/// IsSelected is nullable so a test can check that a member holding null gives an
		/// unselected chip.
		/// </summary>
		class Maybe
		{
			public bool? IsSelected { get; set; }
		}

		/// <summary>
		/// Makes UpdateSelectedItems callable so a test can resync after clearing Chips by hand.
		/// </summary>
		class Filter : FilterChipGroup
		{
			public bool Update() => UpdateSelectedItems();
		}

		// "Name*" is an item whose IsSelected starts true.
		static Item[] Items(params string[] names)
			=> names.Select(n => new Item { Name = n.TrimEnd('*'), IsSelected = n.EndsWith("*") }).ToArray();

		// The presenter's tap: the chip's Forms tap gesture.
		static void Tap(Chip chip) => ((TapGestureRecognizer)chip.GestureRecognizers[0]).SendTapped(chip);

		[Fact]
		public void ChoiceGroupAppliesSelectionReadFromDataOnceChipsExistThenFollowsTaps()
		{
			var items = Items("Small", "Medium*", "Large");
			var group = new ChoiceChipGroup { IsSelectedMember = "IsSelected" };
			var log = new List<string>();
			// The handler reads SelectedItem when the event fires, so the log shows the item after
			// the change.
			group.SelectionChanged += (s, e) => log.Add("changed " + group.SelectedItem);
			// The parameter stays null until SelectionChangedCommandParameter is set, hence
			// "command null" in the first check.
			group.SelectionChangedCommand = new Command(p => log.Add("command " + (p ?? "null")));

			// Setting ItemsSource creates the chips and reads IsSelected. "Medium*" selects chip 1
			// and raises the event and the command once each.
			group.ItemsSource = items;
			Assert.Same(items[1], group.SelectedItem);
			Assert.Same(group.Chips[1], group.SelectedChip);
			Assert.Equal(new[] { "changed Medium", "command null" }, log);

			log.Clear();
			group.SelectionChangedCommandParameter = "size";
			// Tapping Large deselects Medium and writes false into items[1] and true into
			// items[2].
			Tap(group.Chips[2]);
			Assert.Same(items[2], group.SelectedItem);
			Assert.False(group.Chips[1].IsSelected);
			Assert.Equal(new[] { false, false, true }, items.Select(i => i.IsSelected));
			Assert.Equal(new[] { "changed Large", "command size" }, log);

			group.SelectedItem = items[0];
			Assert.Same(group.Chips[0], group.SelectedChip);

			// A selection made before the items waits for their chips; a member holding null reads as unselected.
			group = new ChoiceChipGroup { SelectedItem = items[2] };
			group.ItemsSource = items;
			Assert.Same(items[2], group.SelectedItem);
			Assert.Same(group.Chips[2], group.SelectedChip);
			// The initializer sets IsSelectedMember before ItemsSource, so the member is known
			// when the chips are built.
			group = new ChoiceChipGroup { IsSelectedMember = "IsSelected", ItemsSource = new[] { new Maybe() } };
			Assert.False(group.Chips[0].IsSelected);
		}

		[Fact]
		public void FilterGroupKeepsSelectionInChipOrderAndReportsLosingIt()
		{
			var items = Items("Cheese", "Bacon*", "Onion");
			var group = new FilterChipGroup { IsSelectedMember = "IsSelected", ItemsSource = items };
			// Bacon starts selected; Onion, then Cheese are tapped. SelectedItems is expected in
			// chip order (Cheese, Bacon, Onion), not tap order.
			Tap(group.Chips[2]);
			Tap(group.Chips[0]);
			Assert.Equal(items, group.SelectedItems);
			Assert.Equal(group.Chips.ToArray(), group.SelectedChips.ToArray());
			Assert.True(group.Chips[0].IsCheckIconVisible);

			Tap(group.Chips[1]);
			Assert.Equal(new object[] { items[0], items[2] }, group.SelectedItems);
			Assert.False(items[1].IsSelected);

			int changed = 0;
			group.SelectionChanged += (s, e) => changed++;
			// Replacing the source drops the whole selection and raises SelectionChanged exactly
			// once.
			group.ItemsSource = Items("Tomato");
			Assert.Empty(group.SelectedItems);
			Assert.Equal(1, changed);

			// Chips cleared without a removal report leave the selection together with their items.
			var filter = new Filter { IsSelectedMember = "IsSelected", ItemsSource = Items("Cheese*", "Bacon", "Onion*") };
			// Clearing Chips directly bypasses the removal report, so UpdateSelectedItems must
			// drop the stale selection itself.
			filter.Chips.Clear();
			Assert.True(filter.Update());
			Assert.Empty(filter.SelectedChips);
			Assert.Empty(filter.SelectedItems);
		}

		[Fact]
		public void InputGroupMirrorsEditorTextAndClearsItAfterCompletedHandlers()
		{
			var words = new ObservableCollection<string> { "Tea" };
			var group = new InputChipGroup { ItemsSource = words };
			// The group holds exactly one TextEdit among its children; Single fails otherwise.
			var editor = group.Children.OfType<TextEdit>().Single();
			var changed = new List<string>();
			group.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			editor.Text = "Cof";
			Assert.Equal("Cof", group.EditorText);
			Assert.Contains(nameof(group.EditorText), changed);
			group.EditorText = "Coffee";
			Assert.Equal("Coffee", editor.Text);

			string seen = null;
			// The handler copies EditorText when Completed fires. Getting "Coffee", then "", shows
			// the text is cleared only after the handlers run.
			group.Completed += (s, e) => words.Add(seen = group.EditorText);
			editor.SendCompleted();
			Assert.Equal("Coffee", seen);
			Assert.Equal("", group.EditorText);
			// The new chip comes from the ObservableCollection addition made inside the Completed
			// handler.
			Assert.Equal(new[] { "Tea", "Coffee" }, group.Chips.Select(c => c.Text));
			Assert.All(group.Chips, c => Assert.True(c.IsRemoveIconVisible && !c.IsCheckIconVisible));

			group.ClearEditorTextOnCompletion = false;
			group.EditorText = "Milk";
			editor.SendCompleted();
			Assert.Equal("Milk", group.EditorText);
		}

		[Fact]
		public void SelectedColoursReachEveryChip()
		{
			var group = new FilterChipGroup { ItemsSource = Items("A", "B") };
			Assert.All(group.Chips, c => Assert.Equal(group.DefaultThemeStyle.ActualChipSelectedTextColor, c.SelectedTextColor));
			var changed = new List<string>();
			group.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			group.ChipSelectedBackgroundColor = Color.Red;
			Assert.All(group.Chips, c => Assert.Equal(Color.Red, c.SelectedBackgroundColor));
			Assert.Contains(nameof(group.ChipSelectedBackgroundColor), changed);
			// Chips made for a new source still take the colour set earlier.
			group.ItemsSource = Items("C");
			Assert.Equal(Color.Red, group.Chips[0].SelectedBackgroundColor);
		}

		[Fact]
		public void ChipsCollectionReportsRemovalFirstButNotForSwaps()
		{
			var chips = new ChipsCollection { new Chip(), new Chip(), new Chip() };
			Chip first = chips[0], last = chips[2];
			var removed = new List<Chip>();
			// The handler indexes chips[e.ChipIndex], so the chip must still be in the collection
			// when the event fires.
			chips.BeforeChipWillBeRemoved += (s, e) => removed.Add(chips[e.ChipIndex]);
			chips.SwapItems(0, 2);
			Assert.Empty(removed);
			Assert.Same(first, chips[2]);

			// After the swap, index 2 holds first, so replacing it reports first. RemoveAt(0) then
			// reports last, which the swap moved to 0.
			chips[2] = new Chip();
			chips.RemoveAt(0);
			Assert.Equal(new[] { first, last }, removed);
			// Adding a chip the collection already holds throws.
			Assert.Throws<InvalidOperationException>(() => chips.Add(chips[0]));
		}

		[Fact]
		public void TextEditShowsOverflowForAMomentInTemporaryModeAndLimitsOtherwise()
		{
			// Gives Forms a timer, which the delayed trimming in Temporary mode depends on.
			FormsTestPlatform.Init();
			var phone = new TextEdit { MaxCharacterCount = 10, MaxCharacterCountOverflowMode = OverflowMode.Temporary };
			var texts = new List<string>();
			phone.TextChanged += (s, e) => texts.Add(phone.Text);
			// Eleven characters against a limit of 10: Temporary mode keeps all eleven at first. A
			// second TextChanged, waited for up to 3000 ms, then cuts the text to its first 10
			// characters.
			phone.Text = "69123456789";
			Assert.Equal("69123456789", phone.Text);
			Assert.True(SpinWait.SpinUntil(() => texts.Count == 2, 3000));
			Assert.Equal(new[] { "69123456789", "6912345678" }, texts);

			phone.MaxCharacterCountOverflowMode = OverflowMode.Limit;
			phone.Text = "12345678901";
			Assert.Equal("1234567890", phone.Text);
			// A MaxCharacterCount of 0 sets no limit, so all eleven characters stay.
			phone.MaxCharacterCount = 0;
			phone.Text = "12345678901";
			Assert.Equal("12345678901", phone.Text);
		}

		[Fact]
		public void TextEditClearIconClearsUnlessHandledOrHiddenAndDoneKeyCompletes()
		{
			var name = new TextEdit { Text = "Nick" };
			int clicks = 0;
			bool completed = false;
			name.ClearIconClicked += (s, e) => clicks++;
			name.Completed += (s, e) => completed = true;
			name.RaiseClearIconClicked();
			Assert.Equal("", name.Text);

			name.Text = "Nick";
			// Both handlers run, and this one sets Handled, so the text is kept.
			name.ClearIconClicked += (s, e) => e.Handled = true;
			name.RaiseClearIconClicked();
			Assert.Equal("Nick", name.Text);
			name.ClearIconVisibility = IconVisibility.Never;
			// With the icon hidden no event is raised: the count stays at 2 from the two earlier
			// clicks.
			name.RaiseClearIconClicked();
			Assert.Equal(2, clicks);

			name.SendCompleted();
			Assert.True(completed);
		}
	}
}
