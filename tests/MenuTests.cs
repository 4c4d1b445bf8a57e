using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void IntroEndsAtTheMainMenuAfterTapToStart()
	{
		World.Start();
		World.Until(() => World.Shows("Tap to start"), 15f, "tap to start");
		World.Press("Menu", "TapToStart");
		Assert.Equal("MainMenu", World.Get<UIPanelManager>("MenuPanels").CurrentPanel.name);
	}
}
