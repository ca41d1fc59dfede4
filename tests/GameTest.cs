using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SnakeBalls.Tests
{
    /// <summary>
    /// Boots the game as the player does (the start builds the scene "Main"), on a fresh PlayerPrefs folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir;

        protected GameTest()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "snakeballs-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("SNAKEBALLS_DATA", DataDir);
            // As in a fresh process, PlayerPrefs hold this folder's values from the start, not the last test's
            // (a write before Boot(), e.g. ZHLocalization.ManualSetLanguage, would save those here). Boot's own reload.
            typeof(PlayerPrefs).GetMethod("ResetForBoot", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Runner.Echo = false;
        }

        protected void Boot()
        {
            Runner.Boot(typeof(BallSnake).Assembly);
            Runner.Frame();
        }

        /// <summary>The first active component of that type in the hierarchy.</summary>
        protected static T One<T>() where T : Component
        {
            return Runner.Roots().SelectMany(r => r.GetComponentsInChildren<T>())
                .FirstOrDefault(c => c.gameObject.activeInHierarchy);
        }

        protected static void NoErrors()
        {
            Assert.DoesNotContain(Runner.Log, l => l.StartsWith("Error:"));
        }

        public void Dispose()
        {
            Directory.Delete(DataDir, true);
        }
    }
}
