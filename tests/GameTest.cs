// Boots the game the way the start does (player's Game.Setup: same scenes, prefabs and commands)
// in a fresh temporary data folder with a fixed seed, and drives it in game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

        // The scripts keep state in statics (turn, score, flags) as Unity does for a whole process.
        // Each boot here stands for a new process, so it puts them back to the values seen first.
        static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

        static GameTest()
        {
            var assembly = typeof(GameService).Assembly;
            var types = new HashSet<Type>();
            foreach (var type in assembly.GetTypes())   // with closed bases such as SingletonMonoBehaviour<GameUtil>
                for (var t = type; t != null && t.Assembly == assembly; t = t.BaseType) types.Add(t);
            foreach (var type in types.Where(t => !t.ContainsGenericParameters))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        initialStatics[f] = f.GetValue(null);
        }

        protected GameTest()
        {
            EngineHost.EventSink = null;
            EngineHost.LogSink = Log.Add;
        }

        /// <summary>Boots from scene "pv" as a new process would (Game.Setup with the statics back to their first values).</summary>
        protected void Setup(int seed, string configUrl = null, string lang = null)
        {
            EngineHost.Reset();
            foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
            Game.Setup(DataDir, seed, configUrl, lang);
        }

        /// <summary>Boots and runs until the game is in play (or the given seconds).</summary>
        protected void Boot(float seconds = 8f, int seed = 1, string lang = null)
        {
            Setup(seed, null, lang);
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

        /// <summary>A panel as StartGameManager saves it; spec as the start prints it: RED1, WILD1 (a colour wild), RED1* (a number wild).</summary>
        protected static List<int> Saved(int col, int row, string spec, Panel.STATE state, int hand)
        {
            var color = Enum.Parse<Panel.COLOR>(spec.TrimEnd('*', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'));
            var wild = spec.EndsWith("*") ? Panel.WILD_TYPE.NUMBER : color == Panel.COLOR.WILD ? Panel.WILD_TYPE.COLOR : Panel.WILD_TYPE.NONE;
            int level = int.Parse(new string(spec.Where(char.IsDigit).ToArray()));
            return new List<int> { col, row, level, (int)wild, (int)color, (int)state, hand };
        }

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
