/*
 * Wraps the host Game for tests: it sends console output to a buffer, runs text commands and
 * returns what each batch printed, and finds villagers and stations in the scene. Parallel tests
 * are disabled for the assembly because Console.SetOut is process-wide and the tracker and
 * stations are reached through static state.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The host's village with its commands; what they print is kept.</summary>
    public class Play
    {
        readonly StringWriter output = new StringWriter();
        public readonly Game game;

        public Play(int seed = 1)
        {
            Console.SetOut(output);
            game = new Game(seed);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            // Clearing the buffer first makes each call return only its own commands' output. Any
            // printed "Exception" fails the test.
            output.GetStringBuilder().Clear();
            foreach (var command in commands)
                game.Run(command);
            var printed = output.ToString();
            Assert.DoesNotContain("Exception", printed);
            return printed;
        }

        public static AgentBehaviour[] Villagers
        {
            // A new array is built from the tracker on every read, so it also reflects villagers
            // created after a restart.
            get { return AgentTracker.Instance.GetEnumerator().ToArray(); }
        }

        public static T Find<T>(string id = null) where T : AgentStation
        {
            // Without an id the first station of the type is returned, and First throws
            // InvalidOperationException when none matches.
            return UnityEngine.Object.FindObjectsOfType<T>().First(s => id == null || s.Id == id);
        }
    }
}
