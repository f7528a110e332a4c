using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Issue 5's start path (J1, J2): the start command's scenes.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void BootKeepsThePersistentObjectsAndTheClosedServiceEndsAtTheTitle()
		{
			using (TestGame game = new TestGame())
			{
				game.BootToTitle();
				Assert.NotNull(GameObject.Find("TalroraApp"));
				Assert.True(TalroraApp.SharedInstance.IsInitialized);
				Assert.Null(GameObject.Find("Scene_Loading"));
			}
		}
	}
}
