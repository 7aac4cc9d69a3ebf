using System.Text;
using UnityEngine;

namespace AldaRio.PointerNavigation
{
    /// <summary>
    /// Gathers one navigation step into a single log entry. Log calls made without BeginStep
    /// accumulate until the next EndStep.
    /// </summary>
    public static class PointerNavigationDebug
    {
        public static bool Enabled = false;

        private static readonly StringBuilder builder = new();

        /// <summary>Call once at the very start of a navigate call.</summary>
        public static void BeginStep(string header)
        {
            if (!Enabled) return;
            builder.Length = 0;
            builder.AppendLine(header);
        }

        /// <summary>Appends a line to the current block.</summary>
        public static void Log(string message)
        {
            if (!Enabled) return;
            builder.AppendLine(message);
        }

        /// <summary>Call once at the end — flushes everything as one single log entry.</summary>
        public static void EndStep()
        {
            if (!Enabled || builder.Length == 0) return;
            Debug.Log(builder.ToString());
            builder.Length = 0;
        }
    }
}
