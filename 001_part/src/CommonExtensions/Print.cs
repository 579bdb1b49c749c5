/*
 * Both log paths go through Unity's Debug log; P and E turn each argument into text with
 * ToMsgString and separate the texts with single spaces.
 */
using UnityEngine;

namespace CommonExtensions
{
    /// <summary>The game's log: P/Pf print, E/Ef print as errors; objects and messages are joined as text.</summary>
    public static class Print
    {
        public static void P(params object[] args)
        {
            Debug.Log(Join(args));
        }

        public static void Pf(string format, params object[] args)
        {
            // string.Format throws when the format names an index beyond args, such as "{1}" with
            // one argument.
            Debug.Log(string.Format(format, args));
        }

        public static void E(params object[] args)
        {
            Debug.LogError(Join(args));
        }

        public static void Ef(string format, params object[] args)
        {
            Debug.LogError(string.Format(format, args));
        }

        private static string Join(object[] args)
        {
            var parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++) parts[i] = args[i].ToMsgString();
            // An empty args array gives an empty string, so P() logs an empty line.
            return string.Join(" ", parts);
        }
    }
}
