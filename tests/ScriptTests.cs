/*
 * Runs the scripts through Program.Start and Program.Frames and reads what they print. The stub
 * AudioSource prints each Play as "NAME[i] pitch p" and each PlayOneShot as "NAME[i] volume v".
 * Slots and Pitches pull the slot numbers and pitches out of those lines. Every clip is 60 frames
 * long, so frame counts show when a script starts its next clip. Parallel runs are off because the
 * console and Input.values are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts print through the console, which the tests read in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    static T Start<T>(params string[] settings) where T : MonoBehaviour
    {
        return (T)Program.Start(typeof(T), settings);
    }

    /// <summary>
    /// Restores the real console in finally, so a failing run does not leave later tests writing
    /// into this buffer.
    /// </summary>
    static string Printed(Action run)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    static int[] Slots(string printed, string clips)
    {
        // Matches only lines of Play, which print a pitch. A first clip started with PlayOneShot
        // prints a volume instead, so Slots does not count it.
        return Regex.Matches(printed, Regex.Escape(clips) + @"\[(\d+)\] pitch").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    static float[] Pitches(string printed)
    {
        return Regex.Matches(printed, @"pitch ([\d.]+)").Select(m => float.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void WindPlaysTheFirstLongClipThenARandomOneWhenSilent()
    {
        a_Wind wind = null;
        // The opening clip goes out as a one-shot at volume 1, so Slots does not see it.
        Assert.Contains("play windClipsLong[0] volume 1", Printed(() => wind = Start<a_Wind>()));
        // After 59 frames the 60-frame opening clip is still sounding, so nothing new plays.
        Assert.DoesNotContain("play", Printed(() => Program.Frames(wind.gameObject, 59)));
        var slots = Slots(Printed(() => Program.Frames(wind.gameObject, 60 * 100)), "windClipsLong");
        // About a hundred clips play in 6000 frames, enough for every allowed slot to turn up.
        // Only slots 0 to 3 of the eleven may ever play.
        Assert.Equal(new[] { 0, 1, 2, 3 }, slots.Distinct().OrderBy(s => s));
    }

    [Fact]
    public void WindSoundsPlaysSlotTenAtHalfVolume()
    {
        // Slot 10 is the last of the eleven clips that Program.Start makes.
        Assert.Contains("play windClip[10] volume 0.5", Printed(() => Start<windSounds>()));
    }

    [Fact]
    public void MusicPlaysTheStageFirstClipThenAnotherWhenSilent()
    {
        a_MusicLoops music = null;
        // Stage 2 picks the third music array.
        Assert.Contains("play musicClips3[0] volume 1", Printed(() => music = Start<a_MusicLoops>("gameStage=2")));
        // Exactly one Play comes from the array in 60 frames, as the opening clip runs out.
        Assert.Single(Slots(Printed(() => Program.Frames(music.gameObject, 60)), "musicClips3"));
    }

    [Fact]
    public void MusicKeepsRegularAndPuzzleSlotsApartAndPlaysNothingOutsideTheStages()
    {
        var regular = Start<a_MusicLoops>("gameStage=0");
        var regularSlots = Slots(Printed(() => Program.Frames(regular.gameObject, 60 * 100)), "musicClips1");
        // The regular music leaves out slots 2, 5 and 8, which are the very slots the puzzle music
        // plays below.
        Assert.Equal(new[] { 0, 1, 3, 4, 6, 7 }, regularSlots.Distinct().OrderBy(s => s));

        var puzzle = Start<a_MusicLoops>("gameStage=4", "puzzleSuccess=true");
        var puzzleSlots = Slots(Printed(() => Program.Frames(puzzle.gameObject, 60 * 50)), "musicClips5");
        Assert.Equal(new[] { 2, 5, 8 }, puzzleSlots.Distinct().OrderBy(s => s));

        // Start runs inside Printed here as well, so not even an opening clip may play at stage 5.
        Assert.DoesNotContain("play", Printed(() => Program.Frames(Start<a_MusicLoops>("gameStage=5").gameObject, 200)));
    }

    [Fact]
    public void HandheldReceivesAtItsPowerStateAndSendsLowClips()
    {
        var receiver = Start<a_PDASFX>("isReceiving=true", "powerState=2", "enableDelay=true");
        var received = Printed(() => Program.Frames(receiver.gameObject, 121));
        // 121 frames hold three starts of a 60-frame clip, and each one uses slot 2, the power
        // state.
        Assert.Equal(new[] { 2, 2, 2 }, Slots(received, "receiveClips"));
        Assert.All(Pitches(received), p => Assert.InRange(p, 0.9f, 1.1f));
        // enableDelay alone gives delay 3000, decay 50, wet 100; altDelay below gives 2000, 100,
        // 100.
        Assert.Equal((3000f, 50f, 100f), (receiver.delayTime, receiver.delayDecay, receiver.wetlevel));

        var sender = Start<a_PDASFX>("sendModeOn=true", "isSending=true", "altDelay=true");
        var sent = Printed(() => Program.Frames(sender.gameObject, 60 * 100));
        Assert.Equal(Enumerable.Range(0, 8), Slots(sent, "sendClipsLow").Distinct().OrderBy(s => s));
        Assert.All(Pitches(sent), p => Assert.InRange(p, 0.95f, 1.051f));
        Assert.Equal((2000f, 100f, 100f), (sender.delayTime, sender.delayDecay, sender.wetlevel));
    }

    [Fact]
    public void HandheldSwitchesStopTheSoundAndPowerAndDelayFollowTheirRules()
    {
        var receiver = Start<a_PDASFX>("isReceiving=true", "powerState=2");
        Program.Frames(receiver.gameObject, 10);
        receiver.isReceiving = false;
        // Turning receiving off stops the sounding clip within one frame.
        Assert.Contains("stop receiveClips[2]", Printed(() => Program.Frames(receiver.gameObject, 1)));

        var sender = Start<a_PDASFX>("sendModeOn=true", "isSending=true");
        Program.Frames(sender.gameObject, 10);
        sender.isSending = false;
        Assert.Contains("stop sendClipsLow[", Printed(() => Program.Frames(sender.gameObject, 1)));

        var powered = Start<a_PDASFX>("isReceiving=true", "powerState=7");
        Program.Frames(powered.gameObject, 1);
        // A power state of 7 is pulled back into 0 to 2 within one frame.
        Assert.InRange(powered.powerState, 0, 2);
        // With no delay flag set, all three delay values are zero.
        Assert.Equal((0f, 0f, 0f), (powered.delayTime, powered.delayDecay, powered.wetlevel));

        var both = Start<a_PDASFX>("altDelay=true", "enableDelay=true");
        Program.Frames(both.gameObject, 1);
        // When both flags are on, the altDelay time of 2000 is the one kept.
        Assert.Equal(2000f, both.delayTime);
    }

    /// <summary>
    /// Reads the carrier frequency after each frame and divides it by 440, so each value counts
    /// steps of 440.
    /// </summary>
    static float[] Sweep(int frames)
    {
        var fm = Start<FMController>();
        return Enumerable.Range(0, frames).Select(_ =>
        {
            Program.Frames(fm.gameObject, 1);
            fm.masterMixer.GetFloat("cFreq", out var frequency);
            return frequency / 440;
        }).ToArray();
    }

    [Fact]
    public void FMSetsTheCarrierFrequencyEachStep()
    {
        // Starts at 440 and rises by five steps of 440 each frame.
        Assert.Equal(new[] { 1f, 6f, 11f }, Sweep(3));
    }

    [Fact]
    public void FMSweepTurnsAtTheTopAndTheBottom()
    {
        var counts = Sweep(42);
        // At index 19 the value reaches 96 (1 + 5 × 19). The next is 99, not 101, and from there
        // the values fall by 5.
        Assert.Equal(new[] { 96f, 99f, 94f }, counts.Skip(19).Take(3));
        // The values fall to 4 at index 39. The next is 1, not −1, and then they rise again to 6.
        Assert.Equal(new[] { 4f, 1f, 6f }, counts.Skip(39).Take(3));
    }

    [Fact]
    public void JoypadLogsPressesAndSharesRightStickAndTriggers()
    {
        var printed = Printed(() => Program.Frames(Start<JoypadInput>(
            "input.AButton=1", "input.RightJoystickHorizontal=1", "input.LeftTrigger=0.25", "input.RightTrigger=0.5").gameObject, 1));
        // Input.values is static, so it is cleared before the next test reads it.
        Input.values.Clear();
        Assert.Contains("A is pressed", printed);
        Assert.Contains("Right stick pressed left/right", printed);
        Assert.Contains("Right Trigger pressed: 0.5", printed);
        // The right stick and both triggers are kept in static fields, where other scripts can
        // read them.
        Assert.Equal((1f, 0.25f, 0.5f), (JoypadInput.RightStickXAxis, JoypadInput.LeftTrigger, JoypadInput.RightTrigger));
    }

    [Fact]
    public void JoypadLogsOnlyFullStickDeflectionsButAnyDPad()
    {
        var printed = Printed(() => Program.Frames(Start<JoypadInput>(
            "input.LeftJoystickVertical=0.5", "input.DPadHorizontal=0.5").gameObject, 1));
        Input.values.Clear();
        Assert.DoesNotContain("Left stick", printed);
        // A half-deflected stick is not logged, but a half-pressed D-pad is.
        Assert.Contains("DPad pressed left/right", printed);
    }
}
