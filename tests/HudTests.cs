/*
 * Builds HUD pieces into running scenes and drives them with simulated time: screen placement and
 * sizing, a blinking HUD message, the slide indicator target, menu-item fades, pulses and
 * flickers, the end-screen score, and the connector bar and frame-rate display. The Item helper
 * puts one menu item on a new object that holds either a SpriteText or a PackedSprite for the fade
 * to act on, and steps once so the item is set up. Private HUD state is read through reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void HudMessagesBlinkIndicatorsFollowAndItemsArePlacedOnScreen()
	{
		World.StartIn("Level1");
		GameObject target = null, placed = null, sized = null;
		Host.Build(() =>
		{
			// The message zone at z 3 and the slide indicator zone at z 4 lie just ahead of the
			// start, so the run reaches both after the tap.
			HUDMessageTrigger message = Scenes.Add<HUDMessageTrigger>("MessageZone", null, new Vector3(0, 1, 3));
			Scenes.Box(message.gameObject, new Vector3(4, 4, 1), true);
			message.m_message = "Mind the gap";
			message.m_time = 1f;
			target = Scenes.Make("NextSlide");
			Scenes.Box(Scenes.Make("SlideIndicatorZone", null, new Vector3(0, 1, 4)), new Vector3(4, 4, 1), true).gameObject.AddComponent<SlideindicatorStandingScript>().nextSlidePosition = target;
			placed = Scenes.Make("Corner");
			CustomScreenPlacement placement = placed.AddComponent<CustomScreenPlacement>();
			placement.VerticalScreenPlacement = CustomScreenPlacement.Vertical.TOP;
			placement.HorizontalScreenPlacement = CustomScreenPlacement.Horizontal.RIGHT;
			placement.zPosition = 5f;
			placed.AddComponent<GUIRenderCameraHelper>();
			Scenes.Add<SpriteText>("CornerText", placed.transform);
			sized = Scenes.Make("Backdrop");
			sized.AddComponent<ScreenSizerItems>();
		});
		Camera uiCamera = World.Get<Camera>("UICamera");
		Host.Step();
		// TOP and RIGHT with zPosition 5 put the object at viewport (1, 1) at depth 5 of the UI
		// camera, and the helper makes the child SpriteText render with that camera.
		Assert.Equal(uiCamera.ViewportToWorldPoint(new Vector3(1, 1, 5)), placed.transform.position);
		Assert.Same(uiCamera, World.Get<SpriteText>("CornerText").RenderCamera);
		// The expected scale is written as 960/640/1.5, which comes to 1.
		Assert.Equal(960f / 640f / 1.5f, sized.transform.localScale.x, 3);

		World.Tap();
		SpriteText hudMessage = World.Get<SpriteText>("HUDMessage");
		// Once the text shows, its visibility flips within 0.2 s; after the message time has run
		// out it stops flipping, so two samples 0.5 s apart agree.
		World.Until(() => hudMessage.Text == "Mind the gap", 5f, "the message");
		bool shown = !hudMessage.IsHidden();
		World.Seconds(0.2f);
		Assert.NotEqual(shown, !hudMessage.IsHidden());
		World.Seconds(1.2f);
		bool last = hudMessage.IsHidden();
		World.Seconds(0.5f);
		Assert.Equal(last, hudMessage.IsHidden());
		FieldInfo slide = typeof(HUD).GetField("m_currentSlideIndicatorTarget", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Same(target, slide.GetValue(World.Get<HUD>("HUDPlaceHolder")));
	}

	static MenuItemFadeIn Item(string name, System.Type type, bool text = false)
	{
		MenuItemFadeIn item = null;
		Host.Build(() =>
		{
			GameObject g = Scenes.Make(name);
			if (text) g.AddComponent<SpriteText>(); else g.AddComponent<PackedSprite>();
			item = (MenuItemFadeIn)g.AddComponent(type);
		});
		Host.Step();
		return item;
	}

	[Fact]
	public void MenuItemsFadeInAndOutAtTheirRatesAndHide()
	{
		Host.Reset();
		MenuItemFadeIn sprite = Item("Sprite", typeof(MenuItemFadeIn));
		// FadeIn(2) raises alpha at 2 per second: 0.25 s gives 0.5, and after 0.55 s in total it
		// is held at 1.
		sprite.FadeIn(2f);
		World.Seconds(0.25f);
		Assert.Equal(0.5f, sprite.GetAlpha(), 1);
		World.Seconds(0.3f);
		Assert.Equal(1f, sprite.GetAlpha());

		// FadeOut with no argument sets m_fadeOutTime to 1, so half a second lowers alpha from 1
		// to about 0.5.
		sprite.FadeOut();
		Assert.Equal(1f, sprite.m_fadeOutTime);
		World.Seconds(0.5f);
		Assert.Equal(0.5f, sprite.GetAlpha(), 1);
		// A fade-in stops the fade-out that is still running.
		sprite.FadeIn();
		World.Seconds(1.1f);
		Assert.Equal(1f, sprite.GetAlpha());
		sprite.FadeIn();
		World.Seconds(0.1f);
		// Hide(true) during a fresh fade-in leaves alpha at 0 and the PackedSprite hidden.
		sprite.Hide(true);
		World.Seconds(0.5f);
		Assert.Equal(0f, sprite.GetAlpha());
		Assert.True(sprite.GetComponent<PackedSprite>().IsHidden());

		MenuItemFadeIn text = Item("Text", typeof(MenuItemFadeIn), true);
		// The text item takes m_fadeInTime 0.5, reaching 1 within 0.6 s; the default fade-out then
		// brings it to 0 within 1.1 s.
		text.m_fadeInTime = 0.5f;
		text.FadeIn();
		World.Seconds(0.6f);
		Assert.Equal(1f, text.GetAlpha());
		text.FadeOut();
		World.Seconds(1.1f);
		Assert.Equal(0f, text.GetAlpha());
	}

	[Fact]
	public void PulsingItemsSwingBetweenTheirBoundsAndFlickeringItemsSettle()
	{
		Host.Reset();
		MenuItemFadeInPulse pulse = (MenuItemFadeInPulse)Item("Pulse", typeof(MenuItemFadeInPulse));
		pulse.m_minPulseAlpha = 0.2f;
		pulse.m_pulseTime = 0.5f;
		pulse.FadeIn(1f);
		float lowest = 1f, highest = 0f;
		World.Seconds(1.1f);
		// After the fade-in completes, 45 single steps sample the pulse; its alpha must have swung
		// between m_minPulseAlpha 0.2 and 1.
		for (int i = 0; i < 45; i++)
		{
			Host.Step();
			lowest = System.Math.Min(lowest, pulse.GetAlpha());
			highest = System.Math.Max(highest, pulse.GetAlpha());
		}
		Assert.Equal(0.2f, lowest, 2);
		Assert.Equal(1f, highest, 2);
		pulse.FadeOut();
		World.Seconds(1.1f);
		Assert.Equal(0f, pulse.GetAlpha());

		MenuItemFlickerOnOff flicker = (MenuItemFlickerOnOff)Item("Flicker", typeof(MenuItemFlickerOnOff));
		flicker.m_flickerTime = 0.5f;
		flicker.m_minFlickerSpeed = 0.1f;
		flicker.m_maxFlickerSpeed = 0.2f;
		flicker.FadeIn(4f);
		// With a 0.5 s flicker time, the item is expected to have settled at alpha 1 by 1.4 s.
		World.Seconds(1.4f);
		Assert.Equal(1f, flicker.GetAlpha());
	}

	[Fact]
	public void TheEndScreenScoresSoulsAsPointsAndStars()
	{
		// Each case restarts Level1: no souls gives 0 points and 1 star, two souls give 1000
		// points and 3 stars, and a level whose Collectables object is renamed also scores 0 and 1
		// star.
		foreach (var run in new[] { new { souls = 0, text = "You scored 0 points. That's a 1 star performance" }, new { souls = 2, text = "You scored 1000 points. That's a 3 star performance!" }, new { souls = -1, text = "You scored 0 points. That's a 1 star performance" } })
		{
			World.Start();
			Application.LoadLevel("Level1");
			Host.Step();
			// A level with no souls to collect.
			if (run.souls < 0) World.Object("Collectables").name = "Scenery";
			Host.Step();
			World.Tap();
			if (run.souls == 2)
			{
				// The soul at z 22 is collected first, then the one at z 5, before the teleport to
				// the goal at z 68.5.
				World.Player.transform.position = new Vector3(0, 1, 22);
				World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 5f, "the second soul");
				World.Player.transform.position = new Vector3(0, 1, 5);
				World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "2", 5f, "the first soul");
			}
			World.Player.transform.position = new Vector3(0, 1, 68.5f);
			World.Seconds(1.5f);
			Assert.Equal(run.text, World.Get<HUD>("HUDPlaceHolder").m_collectedText.Text);
		}
	}

	[Fact]
	public void ConnectorBarsFollowTheLogoEventsAndTheFrameRateIsShown()
	{
		World.Start();
		PackedSprite bar = null;
		SpriteText fps = null;
		Host.Build(() =>
		{
			PackedSprite frame = Scenes.Add<PackedSprite>("Frame");
			frame.width = 4f;
			frame.height = 2f;
			bar = Scenes.Add<PackedSprite>("Bar");
			bar.gameObject.AddComponent<GUIConnectorBar>().m_frameSprite = frame;
			fps = Scenes.Add<SpriteText>("FPS");
			fps.gameObject.AddComponent<FPSDisplay>();
		});
		Host.Step();
		EventProxy logo = World.Get<EventProxy>("Logo");
		// With a 4 by 2 frame, the left target puts the bar at (2, -1, 2) and the right one at
		// (-2, -1, 2): x is plus or minus half the width, y is minus half the height.
		logo.TriggerLeftSideTarget();
		Assert.Equal(new Vector3(2, -1, 2), bar.transform.localPosition);
		logo.TriggerRightSideTarget();
		Assert.Equal(new Vector3(-2, -1, 2), bar.transform.localPosition);
		logo.TriggerExitScreen();
		Assert.True(bar.IsHidden());
		logo.TriggerEnterScreen();
		Assert.False(bar.IsHidden());

		World.Seconds(0.6f);
		// After 0.6 s the display shows the rate with two decimals, not in red.
		Assert.Equal("30.00 FPS", fps.Text);
		Assert.NotEqual(Color.red, fps.color);
	}
}
