/*
 * Loads comma-separated exclusion lists for assemblies, classes, methods and events from common
 * settings, and answers whether a stack frame or an event name should be left out of tracing. The
 * static constructor builds the settings key and loads the lists once. Refresh reloads all four
 * lists, and Exclude and ExcludeEvent read whatever was loaded last.
 */
namespace Lorrorio.Core.Config {
    using System;
    using System.Linq;
    using Lorrorio.Core.Utility;
    using Lorrorio.Coreless;

    public static class TraceFilters {

        private static string ExclusionsRegKey;
        private static string[] Assemblies;
        private static string[] Classes;
        private static string[] Methods;
        private static string[] Events;
        private static bool SuppressAllEvents;

        static TraceFilters() 
        {
            ExclusionsRegKey = iRegKey.Make("Config", "Trace Exclusions");
            Refresh();
        }

        public static void Refresh()
        {
            Assemblies = GetExclusions("Assemblies");
            Classes = GetExclusions("Classes");
            Methods = GetExclusions("Methods");
            Events = GetExclusions("Events");
            // Only a list that is exactly "*" suppresses every event. In "*,Click" the star is
            // just another substring to look for.
            SuppressAllEvents = Events.Length == 1 && Events[0] == "*";
        }

        static string[] GetExclusions(string valueName)
        {
            var list = Settings.GetCommon(ExclusionsRegKey, valueName, "");
            // Entries are split on commas only and are not trimmed, so "A, B" yields "A" and " B"
            // with its leading space. An empty setting gives an empty array.
            return list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static bool Exclude(iStackFrameInfo f)
        {
            // Any exception while reading the frame or matching makes the frame count as not
            // excluded.
            try {
                if (TextContainsAny(f.Class, Classes)) { return true; }
                if (TextContainsAny(f.Method, Methods)) { return true; }
                if (TextContainsAny(f.AssemblyId, Assemblies)) { return true; }
            } catch { }
            return false;
        }

        internal static bool ExcludeEvent(string eventName)
        {
            if (SuppressAllEvents) {
                return true;
            }

            if (Events.Length < 1) {
                return false;
            }

            return TextContainsAny(eventName, Events);
        }

        static bool TextContainsAny(string text, string[] thingsToLookFor)
        {
            // Matching is a case-sensitive substring test, so a Classes entry "Grid" also excludes
            // "DataGridView". An empty list matches nothing.
            return thingsToLookFor.Any(text.Contains);
        }
    }
}
