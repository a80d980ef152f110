// Boots the game the way the start does (player's Game.Setup: same scenes, prefabs and commands)
// in a fresh temporary data folder with a fixed seed, and drives it in game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalrara.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "jalrara-test-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Log = new List<string>();

        protected GameTest()
        {
            EngineHost.EventSink = null;
            EngineHost.LogSink = Log.Add;
        }

        /// <summary>Boots from scene "pv" and runs until the game is in play (or the given seconds).</summary>
        protected void Boot(float seconds = 8f, int seed = 1, string lang = null)
        {
            Game.Setup(DataDir, seed, null, lang);
            EngineHost.Run(seconds);
        }

        /// <summary>Runs typed commands as the start does; returns what they printed.</summary>
        protected string Do(params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines) Game.Execute(line, output);
            return output.ToString();
        }

        protected static List<string> Events => EngineHost.Events;

        /// <summary>"title: message" of the open dialog, or null.</summary>
        protected static string Dialog()
        {
            var d = Game.OpenDialog();
            if (d == null) return null;
            System.Func<string, string> text = p => d.transform.Find("Container/" + p).GetComponent<Text>().text;
            return text("TitleText") + ": " + text("MessageText");
        }

        protected static void NoScriptErrors() =>
            Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));

        public void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
