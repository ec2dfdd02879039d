/*
 * Exercises Toast and CheatButtonPanel. Toast parents itself under a given object, hides the
 * objects on its list, scales in, waits, scales out and destroys itself. CheatButtonPanel is an
 * OnGUI panel whose button shows and hides a list of cheat items.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ToastAndCheatPanelTests
	{
		/// <summary>
		/// CheatButtonPanel draws only when its OnGUI is called, so this component forwards Unity's
		/// GUI pass to it.
		/// </summary>
		private class CheatMenu : MonoBehaviour
		{
			public CheatButtonPanel panel = new CheatButtonPanel();

			void OnGUI()
			{
				panel.OnGUI();
			}
		}

		[Fact]
		public void ToastGrowsWaitsShrinksRestoresWhatItHidAndGoes()
		{
			using (App app = App.Home())
			{
				GameObject parent = app.Find("HomePageMain");
				GameObject hidden = app.Find("BtnCalendar");
				Toast toast = Toast.Message(parent, "已保存", 1f);
				toast.AddToHideList(hidden);
				Assert.Same(parent.transform, toast.transform.parent);
				Assert.Equal("已保存", toast.GetComponentInChildren<UILabel>().text);
				Assert.False(hidden.activeSelf);
				app.Run("wait 0.2");
				// Scale is 0.4 at 0.2 s and 1 at 0.5 s, and it holds there. At 1.7 s it is 0.6 and
				// shrinking, and by 2.0 s the toast is destroyed and the hidden button is active
				// again.
				Assert.Equal(0.4f, toast.transform.localScale.x, 3);
				app.Run("wait 0.3");
				Assert.Equal(1f, toast.transform.localScale.x, 3);
				app.Run("wait 1.2");
				// Unity's overloaded == reports a destroyed object as null, which Assert.Null
				// would not detect.
				Assert.True(toast != null);
				Assert.Equal(0.6f, toast.transform.localScale.x, 3);
				app.Run("wait 0.3");
				Assert.True(toast == null);
				Assert.True(hidden.activeSelf);
			}
		}

		[Fact]
		public void ToastWithoutItsPrefabLogsAndReturnsNull()
		{
			using (App app = App.Home())
			{
				// Clearing the cached prefab and registering a null asset makes the prefab lookup
				// fail.
				typeof(Toast).GetField("toastPrefab", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				Engine.RegisterAsset("Toast", null);
				Assert.Null(Toast.Message(app.Find("HomePageMain"), "x", 1f));
				Assert.Contains("Error: Failed to find Toast prefab", app.Log.ToString());
			}
		}

		[Fact]
		public void CheatPanelTogglesAndRunsEveryCallbackOfAnItem()
		{
			using (App app = App.Home())
			{
				int unlocked = 0, chained = 0, locked = 0;
				CheatButtonPanel panel = app.Find("HomePageMain").AddComponent<CheatMenu>().panel;
				panel.AddCheat("Unlock all", () => unlocked++);
				// A second callback under the same label joins the existing item, so one tap runs
				// both callbacks.
				panel.AddCheat("Unlock all", () => chained++);
				panel.AddCheat("Lock all", () => locked++);
				app.Run("wait 0.03");
				Assert.Empty(Engine.GuiTexts);

				// The width works out to 14 * 8 + 12 + 20 = 144, and placing the panel at the
				// right edge puts x at Screen.width - 144.
				Assert.Equal(14 * 8 + 12 + 20, panel.CalcWidth());
				panel.PlaceAtScreenRight(100);
				Assert.Equal(Screen.width - panel.CalcWidth(), panel.curPos.x);
				app.Run("wait 0.03");
				Assert.Equal(new[] { "Show Shortcuts" }, Engine.GuiTexts);

				app.Run("touch 1000 120");
				Assert.Equal(new[] { "Hide Shortcuts", "Unlock all", "Lock all" }, Engine.GuiTexts);
				app.Run("touch 1000 170");
				Assert.Equal(new[] { 1, 1, 0 }, new[] { unlocked, chained, locked });
				app.Run("touch 1000 120");
				Assert.Equal(new[] { "Show Shortcuts" }, Engine.GuiTexts);
			}
		}
	}
}
