/*
 * Runs whole scripted sessions through Program.Play and checks how they end. The tutorial test
 * feeds the lines of tutorial.txt and uses Watch to sample the scene after every printed line.
 * Each sample records the tutorial state the first time it appears, in order, and notes whether
 * the revolver's spin clip had already played when the DummyThief count first drops below two. The
 * game test first checks that a bad script is rejected with an error naming its line. It then
 * checks that an empty script loses the run to the waves, with the wave, enemy and money lines
 * printed and a results line last.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    /// <summary>Hands each printed line to a check as the program prints it.</summary>
    private class Watch : StringWriter
    {
        /// <summary>
        /// Must be set before anything is written, because WriteLine calls it unconditionally.
        /// </summary>
        public System.Action<string> onLine;
        public override void WriteLine(string line)
        {
            // The line is stored first, so it is kept in the accumulated text even if the check
            // throws.
            base.WriteLine(line);
            onLine(line);
        }
    }

    [Fact]
    public void TheTutorialInputPlaysToTheEndTransition()
    {
        List<TutorialManager.TutorialState> states = new List<TutorialManager.TutorialState>();
        // Stays null until the first sample taken with fewer than two dummies. Assert.False also
        // fails on null, so the test also requires that this moment happens.
        bool? revolverFiredBeforeTheKill = null;
        Watch output = new Watch();
        output.onLine = line =>
        {
            TutorialManager.TutorialState state = Object.FindObjectOfType<TutorialManager>().state;
            if (!states.Contains(state)) states.Add(state);
            // The first dummy must fall to the coin gun, not to the revolver's homing bullets.
            if (revolverFiredBeforeTheKill == null && Object.FindObjectsOfType<DummyThief>(true).Length < 2)
                revolverFiredBeforeTheKill = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().played.Any(c => c.name == "spinRevolverAudioClip");
        };

        string end = Program.Play("tutorial", File.ReadAllLines("tutorial.txt"), output);

        Assert.Equal("the tutorial's end transition", end);
        Assert.Equal(new[] { TutorialManager.TutorialState.Welcome, TutorialManager.TutorialState.Adrenaline, TutorialManager.TutorialState.Success, TutorialManager.TutorialState.Final }, states);
        Assert.False(revolverFiredBeforeTheKill);
        Assert.Contains("voice: good luck.", output.ToString());
    }

    [Fact]
    public void TheGameWithNoInputIsLostToTheWaves()
    {
        Assert.Contains("line 2", Assert.Throws<System.FormatException>(() => Program.Play("game", new[] { "1 hold W", "2 hold Q" }, new StringWriter())).Message);

        StringWriter output = new StringWriter();
        string end = Program.Play("game", new string[0], output);

        string[] lines = output.ToString().Split('\n');
        Assert.Contains("popup: Wave 1", lines.Select(l => l.Trim()));
        Assert.Contains(lines, l => l.Contains("enemies 3"));
        Assert.Contains(lines, l => l.Contains("money 95%"));
        Assert.Contains("death transition", end);
        // Split on '\n' leaves an empty last element after the trailing newline, so the element
        // before it is the final printed line.
        Assert.StartsWith("results: ", lines[lines.Length - 2]);
    }
}
