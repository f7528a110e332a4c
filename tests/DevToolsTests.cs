/*
 * Drives two developer tools through the shared player inside a TestGame: PopUpWindowTest opens
 * three popups, and the test checks their text on screen and the lines their buttons' callbacks
 * write to standard error. DebugFps is checked for its label text after about one second of game
 * time.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The developer tools (no scene names them: the test puts them on an object, as a developer would in the editor).
	/// </summary>
	public class DevToolsTests
	{
		[Fact]
		public void PopUpWindowTestOpensItsThreeDialogsFromThePlayerAndTheirButtonsRunTheirCallbacks()
		{
			using (new TestGame())
			{
				// Turns input on before the popups are opened, so the later taps reach their
				// buttons.
				UICamera.allowInput = true;
				new GameObject("PopUpWindowTest").AddComponent<PopUpWindowTest>();
				// The callbacks write to standard error, so it is swapped for a StringWriter, and
				// the finally block puts the old writer back even when an assertion fails.
				TextWriter stderr = Console.Error;
				StringWriter log = new StringWriter();
				Console.SetError(log);
				try
				{
					Assert.Equal("ok", Player.Execute("send PopUpWindowTest OnPressOk"));
					Player.Execute("send PopUpWindowTest OnPressYesNo");
					Player.Execute("send PopUpWindowTest OnPress2Buttons");
					Player.Frame();
					string screen = Player.Execute("screen");
					Assert.Contains("\"popup ok window test.\"", screen);
					Assert.Contains("\"popup yes/no window test.\"", screen);
					Assert.Contains("No1ButtonLabel [UISysFontLabel.Text=\"hoge1\"]", screen);
					Player.Execute("tap ButtonMessage");
					Player.Execute("tap YesButtonMessage");
					Player.Execute("tap No1ButtonMessage");
					Player.Frame();
				}
				finally
				{
					Console.SetError(stderr);
				}
				// Carriage returns are stripped so the three callback lines compare the same on
				// any newline convention, and their order must match the order of the taps.
				Assert.Contains("tapped ok button.\ntapped yes button.\ntapped no1 button.", log.ToString().Replace("\r", ""));
				Assert.DoesNotContain("Popup_", Player.Screen());
			}
		}

		[Fact]
		public void DebugFpsShowsTheFramesCountedInEachSecond()
		{
			using (new TestGame())
			{
				GameObject go = new GameObject("DebugFps");
				go.AddComponent<DebugFps>();
				// Waits just over one second of game time, so at least one full second has been
				// counted before the label is read.
				Player.Wait(1.05f);
				string text = go.GetComponent<UISysFontLabel>().Text;
				Assert.Matches(new Regex(@"^Fps:(30|31)\nGC Total:\d+M/\d+K/\d+Byte\n$"), text);
			}
		}
	}
}
