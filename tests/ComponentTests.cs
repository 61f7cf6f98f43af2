/*
 * Exercises single components built in code, each test starting from Host.Reset in the
 * constructor; xUnit makes a new instance per test, so no state carries over. Dispose copies
 * Host.Errors before resetting, so errors logged during the test still fail it. It restores the
 * default 1080x1920 screen at 480 dpi before asserting, so a failing test still leaves that screen
 * for the next one. Objects are found by the name given to Make, because Host.Click and Host.Show
 * address objects by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Components built from code on the engine stand-in, and the rules they rest on.</summary>
	public class ComponentTests : IDisposable
	{
		/// <summary>
		/// A lazy element that records the manager passed to LazyInitialization and, in call order,
		/// every state OnSetState receives, so the placeholder tests can check how it was built and
		/// opened.
		/// </summary>
		class Panel : FSMLazyElement
		{
			public FSMElement manager;
			public List<int> opened = new List<int>();
			public override void LazyInitialization(FSMElement m) { manager = m; }
			protected override void OnSetState(int next, int evt = 0, FSMElement trigger = null) { opened.Add(next); }
		}

		/// <summary>
		/// Makes the master's protected state and group lookups callable from the tests.
		/// </summary>
		class Master : FSMMaster
		{
			public List<FSMElement> In(int state) { return getStateElements(state); }
			public List<FSMElement> Group(int id) { return getElementGroup(id); }
		}

		public ComponentTests() { Host.Reset(); }

		/// <summary>
		/// Assert.Empty runs last so the host is reset and the screen restored even when it throws.
		/// </summary>
		public void Dispose()
		{
			Exception[] errors = Host.Errors.ToArray();
			Host.Reset();
			Host.SetScreen(1080, 1920, 480);
			Assert.Empty(errors);
		}

		/// <summary>
		/// The name matters: Host.Click and Host.Show find objects by it.
		/// </summary>
		static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

		static Button Btn(string name, UnityEngine.Events.UnityAction click = null)
		{
			Button b = Make<Button>(name);
			if (click != null) b.onClick.AddListener(click);
			return b;
		}

		/// <summary>
		/// The target and parent are wired before the host steps once, so the slot has run a frame
		/// with both set before any test drives it.
		/// </summary>
		static FSMPlaceholder Slot(Master master, Panel prefab)
		{
			FSMPlaceholder slot = Make<FSMPlaceholder>("slot");
			slot.targetRef = prefab;
			slot.placeholderParent = master;
			Host.Step();
			return slot;
		}

		[Fact]
		public void QuestionViewerWrapsAroundTheLoadedList()
		{
			// Previous from the first question wraps to index 19, and Next from there wraps back
			// to 0 and then moves to 1. Host.Show lists each label as "text name: value" on its
			// own line.
			QuestionViewer viewer = Make<QuestionViewer>("viewer");
			viewer.questionLabel = Make<Text>("question");
			Btn("next", viewer.Next);
			Btn("previous", viewer.Previous);
			viewer.LoadQuestions();
			// The same resource the viewer loads, read here to know the expected texts.
			StringListData list = Resources.Load<StringListData>("ScriptableObjects/Questions");
			Assert.Equal(20, viewer.QuestionCount);
			Assert.True(Host.Click("previous"));
			Assert.Contains("text question: " + list[19] + "\n", Host.Show());
			Assert.True(Host.Click("next"));
			Assert.Contains("text question: " + list[0] + "\n", Host.Show());
			Assert.True(Host.Click("next"));
			Assert.Contains("text question: " + list[1] + "\n", Host.Show());
		}

		[Fact]
		public void PlaceholderBuildsOpensForwardsAndDisposesItsLazyElement()
		{
			// buildAndOpen takes two steps: after the first the slot is in state 1, after the
			// second it is in 101 with an instance. The instance gets the master through
			// LazyInitialization, sits under the slot, copies index 4 and circle 2, and was opened
			// once with state 0.
			Master master = Make<Master>("master");
			FSMPlaceholder slot = Slot(master, Make<Panel>("panel"));
			slot.index = 4;
			slot.circle = 2;
			var log = new List<string>();
			// Log entries read as state, event name and trigger name, so a build shows up as "101
			// build master".
			slot.ElementDidChangeState += (e, evt, by) => log.Add(e.ActualState + " " + (FSMStandardTransitionEvent)evt + " " + by.name);
			slot.HeldElementDidChangeState += (e, evt, by) => log.Add("held " + e.ActualState);

			slot.setState(FSMPlaceholder.PlaceholderStates.buildAndOpen);
			Host.Step();
			Assert.Equal(1, slot.ActualState);
			Host.Step();
			Panel panel = (Panel)slot.TargetInstance;
			Assert.Equal(101, slot.ActualState);
			Assert.Same(master, panel.manager);
			Assert.Same(slot.transform, panel.transform.parent);
			Assert.Equal(new[] { 4, 2 }, new[] { panel.index, panel.circle });
			Assert.Equal(new[] { 0 }, panel.opened);

			// TransitionData set on the slot reaches the held panel along with SetState(5). That
			// change is reported only through HeldElementDidChangeState, as "held 5".
			slot.TransitionData = new Dictionary<string, object> { { "clue", 3 } };
			slot.SetState(5);
			Assert.Equal(5, panel.ActualState);
			Assert.Equal(3, panel.TransitionData["clue"]);

			slot.setState(FSMPlaceholder.PlaceholderStates.dispose);
			Host.Step();
			// Unity's overloaded == is true for a destroyed object, which Assert.Null would not
			// detect. After dispose the slot reports state 1 with the dispose event.
			Assert.True(panel == null);
			Assert.Equal(new[] { "101 build master", "held 5", "1 dispose master" }, log);
		}

		[Fact]
		public void PlaceholderIgnoresLowStatesWhileApartAndBuildsOnce()
		{
			// Before anything is built, SetState(5) and dispose leave the slot in state 1 with no
			// instance and no events.
			Panel prefab = Make<Panel>("panel");
			FSMPlaceholder slot = Slot(Make<Master>("master"), prefab);
			int events = 0;
			slot.ElementDidChangeState += (e, evt, by) => events++;
			slot.SetState(5);
			slot.setState(FSMPlaceholder.PlaceholderStates.dispose);
			Host.Step();
			Assert.Equal(1, slot.ActualState);
			Assert.Null(slot.TargetInstance);
			Assert.Equal(0, events);

			// Two buildAndWait calls before the wait still build one instance: FindObjectsOfType
			// counts 2, the prefab plus that instance. It is not opened, so its list stays empty.
			slot.setState(FSMPlaceholder.PlaceholderStates.buildAndWait);
			slot.setState(FSMPlaceholder.PlaceholderStates.buildAndWait);
			Host.Wait(0.1f);
			Panel first = (Panel)slot.TargetInstance;
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Panel>().Length);
			Assert.Equal(101, slot.ActualState);
			Assert.Empty(first.opened);

			slot.setState(FSMPlaceholder.PlaceholderStates.dispose);
			Host.Step();
			slot.setState(FSMPlaceholder.PlaceholderStates.buildAndOpen);
			Host.Wait(0.1f);
			Assert.True(first == null);
			Assert.Equal(new[] { 0 }, ((Panel)slot.TargetInstance).opened);
			// The three events are the first build, the dispose and the rebuild by buildAndOpen.
			Assert.Equal(3, events);

			// The editor's BuildAndWait command builds again over a built instance.
			Panel second = (Panel)slot.TargetInstance;
			// The private editor command is reached by reflection. It destroys the instance
			// already built, builds a new one and returns the slot to 101.
			typeof(FSMPlaceholder).GetMethod("editor_buildAndWait", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(slot, null);
			Host.Wait(0.1f);
			Assert.True(second == null);
			Assert.True(slot.TargetInstance != null);
			Assert.Equal(101, slot.ActualState);
		}

		[Fact]
		public void ElementSendsWillThenDidAndDropsOneShotListeners()
		{
			// SetState(2, 10) sends will and did, each followed by its one-shot listener, which is
			// then dropped. Setting the same state again sends only a will event. relaxPosition
			// turns out to be state 1 and fires the one-shot listener added afterwards.
			FSMElement e = Make<FSMElement>("e");
			var log = new List<string>();
			e.ElementWillChangeState += (el, next, evt, by) => log.Add("will " + el.ActualState + ">" + next);
			e.Shoot_ElementWillChangeState += (el, next, evt, by) => log.Add("shot will");
			e.ElementDidChangeState += (el, evt, by) => log.Add("did " + el.ActualState + " " + evt);
			e.Shoot_ElementDidChangeState += (el, evt, by) => log.Add("shot did");
			e.SetState(2, 10);
			e.SetState(2);
			e.Shoot_ElementDidChangeState += (el, evt, by) => log.Add("shot did again");
			e.SetState(2);
			e.SetGenericState(FSMElement.GenericState.relaxPosition);
			// The coroutine is in transition right away with the state still 1, and its will and
			// did events arrive only after the wait.
			e.StartCoroutine(e.SetStateSynchronously(3));
			Assert.True(e.InTransition);
			Assert.Equal(1, e.ActualState);
			Host.Wait(0.1f);
			Assert.False(e.InTransition);
			Assert.Equal(new[] {
				"will 0>2", "shot will", "did 2 10", "shot did", "will 2>2", "will 2>2",
				"will 2>1", "did 1 0", "shot did again", "will 1>3", "did 3 0" }, log);
		}

		[Fact]
		public void CombinedIndexPacksIndexAboveCircle()
		{
			// Index 3 and circle 5 pack as 3*256+5 = 773 in 8 bits and 3*65536+5 = 196613 in 16
			// bits. The setters split a packed value back into both fields.
			FSMElement e = Make<FSMElement>("e");
			e.index = 3;
			e.circle = 5;
			Assert.Equal(773, e.CombinedIndex8);
			Assert.Equal(196613, e.CombinedIndex16);
			e.CombinedIndex8 = 2 << 8 | 255;
			Assert.Equal(new[] { 2, 255 }, new[] { e.index, e.circle });
			e.CombinedIndex16 = 7 << 16 | 65535;
			Assert.Equal(new[] { 7, 65535 }, new[] { e.index, e.circle });
		}

		[Fact]
		public void MasterDeletesOneOccurrenceAndTracksStates()
		{
			// Registering a twice puts it in group 1 twice. Delete returns 1 for each occurrence
			// it removes, 0 once a is gone from an existing group, and -1 for the missing group 9.
			Master m = Make<Master>("master");
			FSMElement a = Make<FSMElement>("a"), b = Make<FSMElement>("b");
			m.Register(1, a);
			m.Register(1, a);
			m.AutoStateTracking = true;
			m.Register(1, b);
			Assert.Equal(new[] { 1, 1, 0, -1 }, new[] { m.Delete(1, a), m.Delete(1, a), m.Delete(1, a), m.Delete(9, a) });
			Assert.Equal(new[] { b }, m.Group(1));

			// With tracking on, b moves from state 2's list to state 3's, and setting 3 again does
			// not list it twice.
			a.SetState(2);
			b.SetState(2);
			Assert.Equal(new[] { b }, m.In(2));
			b.SetState(3);
			Assert.Empty(m.In(2));
			Assert.Equal(new[] { b }, m.In(3));
			b.SetState(3);
			Assert.Equal(new[] { b }, m.In(3));

			// DeleteFromAll removes b from both the group and the state lists, and its later
			// change to 4 is not tracked.
			m.DeleteFromAll(b);
			Assert.Empty(m.In(3));
			b.SetState(4);
			Assert.Empty(m.Group(1));
			Assert.Empty(m.In(4));
		}

		// Categories at the 6 and 12 cm cut-offs (254 dpi: 100 px a cm), and the paths they pick.
		[Theory]
		[InlineData(599, 254f, DeviceInfo.DeviceCategory.phone, "_phone", "ui/Phone/pad_phone")]
		[InlineData(600, 254f, DeviceInfo.DeviceCategory.phablet, "_tablet", "ui/Tablet/pad_tablet")]
		[InlineData(1200, 254f, DeviceInfo.DeviceCategory.tablet, "_tablet", "ui/Tablet/pad_tablet")]
		[InlineData(1920, 0f, DeviceInfo.DeviceCategory.tablet, "_tablet", "ui/Tablet/pad_tablet")]
		[InlineData(0, 254f, DeviceInfo.DeviceCategory.unknown, "_tablet", "ui/Tablet/pad_tablet")]
		public void DeviceCategoryByPhysicalHeight(int height, float dpi, DeviceInfo.DeviceCategory category, string suffix, string prefab)
		{
			Host.SetScreen(1080, height, dpi);
			// At 254 dpi, 599 px is 5.99 cm and counts as a phone, while 600 px is exactly 6 cm
			// and counts as a phablet. With dpi 0 the 1920 px height gives tablet, and height 0
			// gives unknown. Phablet and unknown use the tablet suffix and folder.
			Assert.Equal(category, DeviceInfo.GetDeviceCategory());
			Assert.Equal("bg" + suffix, DeviceInfo.AppendDeviceDependentSuffix("bg"));
			Assert.Equal(prefab, DeviceInfo.GetDeviceDependentPrefabLoadPath("ui", "pad"));
		}

		// The grid layout's cut-offs: width/height below 0.6333 is 16:9, below 0.7125 3:2, else 4:3; iPhone X spacing.
		[Theory]
		[InlineData(633, 1000, 530f, 16f)]
		[InlineData(1125, 2436, 530f, 10f)]
		[InlineData(1900, 3000, 500f, 16f)]
		[InlineData(1424, 2000, 500f, 16f)]
		[InlineData(1425, 2000, 600f, 16f)]
		public void GridLayoutFollowsCanvasShape(int width, int height, float cellHeight, float spacingX)
		{
			Host.SetScreen(width, height, 480);
			GameObject canvas = new GameObject("canvas", typeof(Canvas));
			GridLayoutManager gm = Make<GridLayoutManager>("grid");
			gm.transform.SetParent(canvas.transform);
			gm.grid = gm.gameObject.AddComponent<GridLayoutGroup>();
			// Builds n bare objects whose transforms serve as the manager's column, row and
			// padding lines.
			Func<int, RectTransform[]> lines = n => Enumerable.Range(0, n).Select(i => (RectTransform)new GameObject("line").transform).ToArray();
			gm.columns = lines(3);
			gm.rows = lines(3);
			gm.lateralPadding = lines(2);
			gm.verticalPadding = lines(4);
			gm.cellSize_23 = new Vector2(368f, 500f);
			gm.ForceRefresh();
			// 633/1000 = 0.633 gets 530, and 1900/3000 ≈ 0.6334 gets 500. 1424/2000 = 0.712 stays
			// at 500, while 1425/2000 = 0.7125 reaches 600. 1125/2436 ≈ 0.46 keeps 530 but spaces
			// columns at 10. Only at 600 is the third column shown instead of the third row, and
			// the used height is 600 rather than the cell height less 30.
			bool wide = cellHeight == 600f;
			Assert.Equal(new Vector2(368f, cellHeight), gm.grid.cellSize);
			Assert.Equal(spacingX, gm.grid.spacing.x);
			Assert.Equal(wide, gm.columns[2].gameObject.activeSelf);
			Assert.Equal(!wide, gm.rows[2].gameObject.activeSelf);
			Assert.Equal(wide ? 600f : cellHeight - 30f, gm.usedCellSize.y);
		}

		// The generic grid cuts at 0.6375 (0.75 x 0.85): tall cells below it, two fixed rows of wide cells from it.
		[Theory]
		[InlineData(1275, 2000, 530f, GridLayoutGroup.Constraint.Flexible)]
		[InlineData(1276, 2000, 600f, GridLayoutGroup.Constraint.FixedRowCount)]
		public void GenericGridLayoutFollowsCanvasShape(int width, int height, float cellHeight, GridLayoutGroup.Constraint constraint)
		{
			Host.SetScreen(width, height, 480);
			GameObject canvas = new GameObject("canvas", typeof(Canvas));
			GameObject grid = new GameObject("grid", typeof(GridLayoutGroup));
			grid.transform.SetParent(canvas.transform);
			GenericGridLayoutManager gm = grid.AddComponent<GenericGridLayoutManager>();
			// constraintCount starts at 0 so the check can tell whether the manager set 2.
			// 1276/2000 = 0.638 gets two fixed rows of 600 cells, while 1275 stays Flexible at
			// 530.
			grid.GetComponent<GridLayoutGroup>().constraintCount = 0;
			gm.ForceRefresh();
			Assert.Equal(cellHeight, gm.grid.cellSize.y);
			Assert.Equal(constraint, gm.grid.constraint);
			Assert.Equal(cellHeight == 600f ? 2 : 0, gm.grid.constraintCount);
		}

		// One test per helper with a rule.
		[Fact]
		public void ArrayPrintToStringPutsCommasOnlyBetween()
		{
			// SubArray(1, 2) takes two items from index 1. AsString turns each int into its
			// character, so 72 and 105 give "Hi".
			Assert.Equal("5", new[] { 5 }.PrintToString());
			Assert.Equal("1,2,3", new[] { 1, 2, 3 }.PrintToString());
			Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3, 4 }.SubArray(1, 2));
			Assert.Equal("Hi", new[] { 72, 105 }.AsString());
		}

		[Fact]
		public void Vector3ExtentionsCorrectByScreen()
		{
			Host.SetScreen(1080, 1920, 480);
			// x is scaled by 1080/540 = 2 and y by 1920/960 = 2, while z stays 3. On a 2000x1000
			// screen, 16 becomes 16 * 2 / (16/9) = 18. CloneAndModify adds each offset to its
			// axis.
			Assert.Equal(new Vector3(2f, 4f, 3f), new Vector3(1f, 2f, 3f).CorrectByScreenSize(new Vector2(540f, 960f)));
			Host.SetScreen(2000, 1000, 480);
			Assert.Equal(18f, new Vector3(16f, 1f, 1f).CorrectByScreenRatioFixedHeight(new Vector2(16f, 9f)).x, 4);
			Assert.Equal(new Vector3(2f, 4f, 6f), new Vector3(1f, 2f, 3f).CloneAndModify(1f, 2f, 3f));
		}

		[Fact]
		public void ReadOnlyDictionaryGivesKeysAndFirstMatch()
		{
			// Duplicate keys are kept in order: Keys lists "a" twice, and the indexer returns the
			// first match, 1.
			var d = new ReadOnlyDictionary<string, int>(new List<KeyValuePair<string, int>> {
				new KeyValuePair<string, int>("a", 1), new KeyValuePair<string, int>("b", 2), new KeyValuePair<string, int>("a", 3) });
			Assert.Equal(new[] { "a", "b", "a" }, d.Keys);
			Assert.Equal(1, d["a"]);
			int v;
			Assert.False(d.TryGetValue("z", out v));
		}

		[Fact]
		public void ElementOriginMovesOnlyWhenLinkedAndAlwaysNotifies()
		{
			ElementOriginPosition o = Make<ElementOriginPosition>("o");
			int calls = 0;
			o.ElementOriginPositionChanged += () => calls++;
			// The first call, made while not linked, leaves the position at zero yet still raises
			// the event, so two calls are counted.
			o.UpdatePositionAndNotify(new Vector3(1f, 2f, 3f));
			Assert.Equal(Vector3.zero, o.transform.localPosition);
			o.linkedGameObject = true;
			o.UpdatePositionAndNotify(new Vector3(4f, 5f, 6f));
			Assert.Equal(new Vector3(4f, 5f, 6f), o.transform.localPosition);
			Assert.Equal(2, calls);
		}

		[Fact]
		public void ButtonGroupSwitchesItsButtonsAndFindsThemByName()
		{
			Button a = Btn("a"), b = Btn("b");
			Btn("c");
			var group = new ButtonGroup { groupTag = 2, buttons = new List<Button> { a, b } };
			// Only the group's buttons are switched off; "c" is shown without "off". Get finds a
			// button by name only within the group, and a group with no buttons includes nothing.
			group.Interactable = false;
			string screen = Host.Show();
			Assert.Contains("button a off", screen);
			Assert.Contains("button b off", screen);
			Assert.Contains("button c\n", screen);
			Assert.True(group.Includes("b"));
			Assert.Same(b, group.Get("b"));
			Assert.Null(group.Get("c"));
			Assert.False(new ButtonGroup().Includes("a"));
		}

		[Fact]
		public void ButtonHilightableSetsTheFlagOnEveryEnable()
		{
			// The flag is already set once the object starts, and it is set again after the object
			// is deactivated and reactivated.
			GameObject go = new GameObject("tile", typeof(Animator), typeof(ButtonHilightable));
			Animator anim = go.GetComponent<Animator>();
			Assert.True(anim.GetBool("isHighlightable"));
			go.SetActive(false);
			go.SetActive(true);
			Assert.True(anim.GetBool("isHighlightable"));
		}

		[Fact]
		public void GetAllButtonFillsTheMatchButtonsHiddenOnesIncluded()
		{
			using (var game = new TestGame())
			{
				// Starts a single-player match against the random AI and waits for the board
				// before reading allButtons.
				game.Click("single");
				game.Click("ai_random");
				game.Wait(6);
				game.Click("continue");
				game.Wait(1);
				string[] names = game.Find<GameplayGraphicInterface>().allButtons.Select(x => x.name).ToArray();
				Assert.Contains("tile0", names);
				Assert.Contains("end_turn", names);
				Assert.Contains("exit_confirm", names);
			}
		}
	}
}
