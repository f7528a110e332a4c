/*
 * Opens dialogs through PopUpWindowFactory and checks them by reading Player.Screen's text dump of
 * the scene and tapping buttons by path. The first test shows that each tap runs only that
 * button's callback and removes only that dialog. The second tracks UICamera.allowInput: a dialog
 * turns input on, ignores taps while it is off, and on closing puts back the value it found.
 */
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The pop-up dialogs from PopUpWindowFactory, read on the player's screen and tapped.
	/// </summary>
	public class PopUpTests
	{
		[Fact]
		public void EachDialogShowsItsMessageAndATapRunsThatButtonsCallbackAndClosesIt()
		{
			using (new TestGame())
			{
				// Taps are refused while input is blocked, so it is turned on first.
				UICamera.allowInput = true;
				string said = "";
				PopUpWindowFactory.CreateOk("ok message", () => said += "ok;");
				PopUpWindowFactory.CreateYesNo("yes/no message", () => said += "yes;", () => said += "no;");
				PopUpWindowFactory.Create2Buttons("two-button message", "left", () => said += "0;", "right", () => said += "1;");
				// Lets the three dialogs build before the screen is read.
				Player.RunFrames(3);
				string screen = Player.Screen();
				Assert.Contains("Popup_Ok(Clone)", screen);
				Assert.Contains("\"ok message\"", screen);
				Assert.Contains("\"yes/no message\"", screen);
				Assert.Contains("\"two-button message\"", screen);
				Assert.Contains("No0ButtonLabel [UISysFontLabel.Text=\"left\"]", screen);
				Assert.Contains("No1ButtonLabel [UISysFontLabel.Text=\"right\"]", screen);

				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));
				Assert.True(Player.Tap("Popup_2Buttons(Clone)/No1ButtonMessage"));
				Player.Frame();
				// Each tap ran only its own button's callback: OK, then No, then the right button
				// (1).
				Assert.Equal("ok;no;1;", said);
				// No object whose name contains "Popup_" is left, so every dialog closed.
				Assert.DoesNotContain("Popup_", Player.Screen());

				PopUpWindowFactory.CreateYesNo("again", () => said += "yes;", () => said += "no;");
				PopUpWindowFactory.Create2Buttons("again", "left", () => said += "0;", "right", () => said += "1;");
				Player.Frame();
				// A bare name is enough here because only one dialog of each kind is open.
				Assert.True(Player.Tap("YesButtonMessage"));
				Assert.True(Player.Tap("No0ButtonMessage"));
				Player.Frame();
				Assert.Equal("ok;no;1;yes;0;", said);
				Assert.Null(GameObject.Find("Popup_YesNo(Clone)"));
			}
		}

		[Fact]
		public void ADialogTakesTheInputAndGivesBackWhatItFoundButATapWhileInputIsBlockedDoesNothing()
		{
			using (new TestGame())
			{
				bool tapped = false;
				UICamera.allowInput = false;
				PopUpWindowFactory.CreateOk("blocked", () => tapped = true);
				Player.Frame();
				// Opening the dialog turned input on even though it was off.
				Assert.True(UICamera.allowInput);

				UICamera.allowInput = false;
				// With input blocked, Tap returns false, the callback does not run and the dialog
				// stays.
				Assert.False(Player.Tap("ButtonMessage"));
				Player.Frame();
				Assert.False(tapped);
				Assert.NotNull(GameObject.Find("Popup_Ok(Clone)"));

				UICamera.allowInput = true;
				Assert.True(Player.Tap("ButtonMessage"));
				Player.Frame();
				Assert.True(tapped);
				// Closing put allowInput back to false, the value it found when it opened.
				Assert.False(UICamera.allowInput);
				Assert.Null(GameObject.Find("Popup_Ok(Clone)"));
				// Restored for whatever runs next.
				UICamera.allowInput = true;
			}
		}
	}
}
