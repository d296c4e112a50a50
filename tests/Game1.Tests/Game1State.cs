/*
 * Finds Game1's static fields and methods, and those of its non-public nested classes, by name
 * through reflection, so test scripts can read and set game state that has no public access; xUnit
 * runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FishieFishie;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game1.Tests
{
    /// <summary>Reads and writes Game1's private static state and that of its nested classes.</summary>
    static class Game1State
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static Type Nested(string name) => typeof(FishieFishie.Game1).GetNestedType(name, BindingFlags.NonPublic);

        /// <summary>
        /// Owner defaults to Game1; a name that GetField cannot find gives null, and so an
        /// exception rather than a default value.
        /// </summary>
        public static T Get<T>(string field, Type owner = null) => (T)(owner ?? typeof(FishieFishie.Game1)).GetField(field, Statics).GetValue(null);

        public static void Set(string field, object value, Type owner = null) => (owner ?? typeof(FishieFishie.Game1)).GetField(field, Statics).SetValue(null, value);

        public static object Call(string method, Type owner, params object[] args) => owner.GetMethod(method, Statics).Invoke(null, args);

        public static Type Levels => Nested("levels");
    }
}
