/*
 * Exercises the audio manager and audio triggers in a hosted scene. Build creates Music and Wind
 * sources and registers both with a manager, with Music as the soundtrack and Player as the
 * default tag, then steps once. Every test calls Build first, drives effects through EffectAudio
 * or a trigger entry, and advances simulated time with World.Seconds before reading volume,
 * isPlaying and loop. Two tests also write XML to a unique temp path and read it back, to check
 * that triggers and manager settings survive the round trip.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Set by Build; xUnit makes a fresh instance of the class for each test, so these fields never
	/// carry over between tests.
	/// </summary>
	AudioManager m_manager;
	AudioSource m_music, m_wind;

	/// <summary>
	/// Fills an effect with named fields, passing amount and value straight through; finishLoop
	/// defaults to false, so m_doFinishLoop is set only where a test asks for it.
	/// </summary>
	static AudioEffect Effect(string source, Enumerations.Effector effect, float amount, float value, bool finishLoop = false)
	{
		return new AudioEffect { m_audioSourceName = source, m_effect = effect, m_effectorAmount = amount, m_fadeValue = value, m_doFinishLoop = finishLoop };
	}

	/// <summary>
	/// Host.Reset clears any earlier scene, so each test starts from the same two sources. The
	/// single Host.Step lets the manager start, after which the soundtrack is expected to be
	/// playing at volume 0.
	/// </summary>
	void Build()
	{
		Host.Reset();
		Host.Build(() =>
		{
			m_music = Scenes.Add<AudioSource>("Music");
			m_wind = Scenes.Add<AudioSource>("Wind");
			m_manager = Scenes.Add<AudioManager>("AudioManager");
			m_manager.m_audioSources = new[] { m_music, m_wind };
			// Music is both a managed source and the soundtrack, which is why STOP and
			// StopAllAudio later mute it instead of stopping it.
			m_manager.m_soundtrackSource = new[] { m_music };
			m_manager.m_defaultTags = new[] { "Player" };
		});
		Host.Step();
	}

	[Fact]
	public void ATriggerPlaysItsEffectsAndLevelTriggersRoundTripThroughXml()
	{
		Build();
		Assert.True(m_music.isPlaying);
		Assert.Equal(0f, m_music.volume);
		GameObject trigger = null, runner = null;
		Host.Build(() =>
		{
			// The gate sits 5 units along z with a 4x4x1 trigger box, so moving the runner 5 units
			// forward puts it inside; m_tags limits the trigger to Player-tagged objects.
			trigger = Scenes.Make("Gate", null, new Vector3(0, 0, 5));
			trigger.tag = "AudioTrigger";
			Scenes.Box(trigger, new Vector3(4, 4, 1), true);
			AudioTrigger audio = trigger.AddComponent<AudioTrigger>();
			audio.m_tags = new[] { "Player" };
			audio.m_collisionVolume = "Box";
			audio.width = audio.height = 4;
			audio.depth = 1;
			audio.m_name = "Gate";
			audio.m_audioEffects = new[] { Effect("Wind", Enumerations.Effector.PLAY, 0.5f, 0.8f), Effect("Music", Enumerations.Effector.FADE_IN, 1f, 1f) };
			runner = Scenes.Make("Runner");
			runner.tag = "Player";
			runner.AddComponent<CharacterController>();
		});
		runner.GetComponent<CharacterController>().Move(new Vector3(0, 0, 5));
		Host.Step();
		// Straight after entry the wind is still silent; it is expected to be playing only once
		// 0.6 s have passed, at its 0.8 fade value.
		Assert.False(m_wind.isPlaying);
		World.Seconds(0.6f);
		Assert.True(m_wind.isPlaying);
		Assert.Equal(0.8f, m_wind.volume, 3);
		// Music fades toward 1 with amount 1: at 0.6 s it lies between 0.4 and 0.8, and after 1.2
		// s in total it has reached 1 to three decimals.
		Assert.InRange(m_music.volume, 0.4f, 0.8f);
		World.Seconds(0.6f);
		Assert.Equal(1f, m_music.volume, 3);

		// A GUID in the file name keeps repeated or parallel runs from reading each other's XML.
		string path = Path.Combine(Path.GetTempPath(), "audio-level-" + System.Guid.NewGuid().ToString("N") + ".xml");
		AudioTrigger gate = trigger.GetComponent<AudioTrigger>();
		// Export then Import on the trigger fills the static AudioTrigger.exporter, which is
		// checked by name; the manager's level export then overwrites the same path.
		gate.Export("Gate", path);
		gate.Import(path);
		Assert.Equal("Gate", AudioTrigger.exporter.m_name);
		m_manager.ExportLevel(path);
		// Destroying the trigger and stepping removes it before the import, so the object found
		// afterwards must have been made by ImportLevel, named AudioTrigger_ plus the trigger
		// name.
		Object.Destroy(trigger);
		Host.Step();
		m_manager.ImportLevel(path);
		GameObject imported = GameObject.Find("AudioTrigger_Gate");
		Assert.Equal(new Vector3(0, 0, 5), imported.transform.position);
		Assert.True(imported.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal(new Vector3(4, 4, 1), imported.GetComponent<BoxCollider>().size);
		AudioEffect[] effects = imported.GetComponent<AudioTrigger>().m_audioEffects;
		Assert.Equal(new[] { "Wind", "Music" }, effects.Select(e => e.m_audioSourceName));
		Assert.Equal(Enumerations.Effector.FADE_IN, effects[1].m_effect);
		Assert.Equal(0.5f, effects[0].m_effectorAmount);
		Assert.Equal(0.8f, effects[0].m_fadeValue);
		Assert.Equal(new[] { "Player" }, imported.GetComponent<AudioTrigger>().m_tags);
	}

	[Fact]
	public void StopMutesSoundtracksAndLetsLoopsFinishWhenAsked()
	{
		Build();
		// Music starts audible and Wind loops, so the results of STOP can be told apart from the
		// starting state.
		m_music.volume = 1f;
		m_wind.loop = true;
		m_wind.Play();
		// STOP on the soundtrack keeps it playing at volume 0; STOP with finishLoop on the looping
		// Wind clears loop but lets the current play go on.
		m_manager.EffectAudio(Effect("Music", Enumerations.Effector.STOP, 0f, 0f));
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.STOP, 0f, 0f, true));
		Host.Step();
		Assert.True(m_music.isPlaying);
		Assert.Equal(0f, m_music.volume);
		Assert.True(m_wind.isPlaying);
		Assert.False(m_wind.loop);

		// A plain STOP without finishLoop halts Wind after the next step.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.STOP, 0f, 0f));
		Host.Step();
		Assert.False(m_wind.isPlaying);
	}

	[Fact]
	public void FadesMoveTowardTheirTargetAndANewFadeCancelsTheOld()
	{
		Build();
		m_wind.volume = 1f;
		m_wind.Play();
		// Fading out from 1 toward 0.2 with amount 1: half a second in, the volume is expected
		// between 0.5 and 0.7, not yet at the target.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.FADE_OUT, 1f, 0.2f));
		World.Seconds(0.5f);
		Assert.InRange(m_wind.volume, 0.5f, 0.7f);
		// The FADE_IN issued mid-fade replaces the fade-out; the volume can settle at 1 after one
		// more second only if the old fade has stopped.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.FADE_IN, 0.5f, 1f));
		World.Seconds(1f);
		Assert.Equal(1f, m_wind.volume, 3);

		// Already at or above the target, or not playing: no fade starts.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.FADE_IN, 0.5f, 0.5f));
		// With Wind stopped, the FADE_OUT toward 0 must leave the 0.3 volume untouched for a full
		// second.
		m_wind.Stop();
		m_wind.volume = 0.3f;
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.FADE_OUT, 0.5f, 0f));
		World.Seconds(1f);
		Assert.Equal(0.3f, m_wind.volume, 3);
	}

	[Fact]
	public void LoopsPlayOnAndStopAllFadesOutAllButTheSoundtrack()
	{
		Build();
		m_wind.volume = 0.2f;
		// LOOP acts at once, without a step: loop is set and the source plays.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.LOOP, 0f, 0f));
		Assert.True(m_wind.loop);
		Assert.True(m_wind.isPlaying);
		// From 0.2, a looping fade-in with amount 0.5 reaches 0.6 within a second; the looping
		// fade-out then lowers it to 0.3 and keeps loop set.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.LOOP_WITH_FADE_IN, 0.5f, 0.6f));
		World.Seconds(1f);
		Assert.Equal(0.6f, m_wind.volume, 3);
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.LOOP_WITH_FADE_OUT, 0.5f, 0.3f));
		World.Seconds(1f);
		Assert.Equal(0.3f, m_wind.volume, 3);
		Assert.True(m_wind.loop);

		m_music.volume = 0.5f;
		// StopAllAudio(0.5) fades both sources to 0; Wind ends stopped while the soundtrack stays
		// playing, muted.
		m_manager.StopAllAudio(0.5f);
		World.Seconds(1f);
		Assert.False(m_wind.isPlaying);
		Assert.Equal(0f, m_wind.volume, 3);
		Assert.True(m_music.isPlaying);
		Assert.Equal(0f, m_music.volume, 3);
	}

	[Fact]
	public void DisabledAudioAndUnknownSourcesChangeNothing()
	{
		Build();
		// World.Output captures the log text of the call and step, where the unknown Thunder
		// source must produce the warning.
		string warning = World.Output(() =>
		{
			m_manager.EffectAudio(Effect("Thunder", Enumerations.Effector.PLAY, 0f, 1f));
			Host.Step();
		});
		Assert.Contains("Audio Manager does not know about this Audio Source", warning);
		m_manager.SetAudioEnabled(false);
		// With audio disabled, a PLAY on a known source leaves it silent.
		m_manager.EffectAudio(Effect("Wind", Enumerations.Effector.PLAY, 0f, 1f));
		Host.Step();
		Assert.False(m_wind.isPlaying);
	}

	[Fact]
	public void SourcesAndTagsAreKeptUniqueAndTheManagerRoundTripsThroughXml()
	{
		Build();
		// Wind is already registered by Build, so adding it again keeps the count at 2; Rain is
		// new and is appended at the end.
		m_manager.AddAudioSource(m_wind);
		Assert.Equal(2, m_manager.m_audioSources.Length);
		AudioSource rain = null;
		AudioTrigger trigger = null;
		Host.Build(() =>
		{
			rain = Scenes.Add<AudioSource>("Rain");
			GameObject t = Scenes.Make("Trigger");
			t.tag = "AudioTrigger";
			// The trigger gets no tags here, so after AddTag it holds only Creature, not the
			// manager's earlier Player tag.
			trigger = t.AddComponent<AudioTrigger>();
		});
		m_manager.AddAudioSource(rain);
		Assert.Equal(new[] { "Music", "Wind", "Rain" }, m_manager.m_audioSources.Select(s => s.name));
		// AddTag ignores a tag that is already present and also adds new tags to the trigger;
		// RemoveTag(1) removes by index from both lists.
		m_manager.AddTag("Creature");
		m_manager.AddTag("Creature");
		Assert.Equal(new[] { "Player", "Creature" }, m_manager.m_defaultTags);
		Assert.Equal(new[] { "Creature" }, trigger.m_tags);
		m_manager.RemoveTag(1);
		Assert.Equal(new[] { "Player" }, m_manager.m_defaultTags);
		Assert.Empty(trigger.m_tags);

		string path = Path.Combine(Path.GetTempPath(), "audio-manager-" + System.Guid.NewGuid().ToString("N") + ".xml");
		// The export captures three sources and the soundtrack before they are deleted, cleared
		// and emptied, so the import has to rebuild them in their original order.
		m_manager.ExportManager(path);
		m_manager.DeleteAudioSource("Wind");
		Assert.Equal(new[] { "Music", "Rain" }, m_manager.m_audioSources.Select(s => s.name));
		m_manager.ClearAllAudioSources();
		m_manager.m_soundtrackSource = new AudioSource[0];
		m_manager.ImportManager(path);
		Assert.Equal(new[] { "Music", "Wind", "Rain" }, m_manager.m_audioSources.Select(s => s.name));
		Assert.Equal(new[] { "Music" }, m_manager.m_soundtrackSource.Select(s => s.name));
		// The re-created Wind comes back with playOnAwake off.
		Assert.False(m_manager.m_audioSources[1].playOnAwake);
	}
}
