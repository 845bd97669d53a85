// Stand-in for the Unity engine: its log, immediate-mode GUI and random numbers.
// Not Unity; only the members that the project and its host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine(message);
        }
    }

    public static class GUILayout
    {
        static readonly HashSet<string> pressedButtons = new HashSet<string>();

        // Host side: the button with this text counts as clicked at the next Button call.
        public static void Press(string text)
        {
            pressedButtons.Add(text);
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static bool Button(string text)
        {
            return pressedButtons.Remove(text);
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // An int from min (inclusive) to max (exclusive).
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}
