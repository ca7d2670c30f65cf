/*
 * Helpers for strings and object names, plus a TimeSpan rounding extension.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

namespace GALMEZA
{
    public static class Utils
    {
        public static string RemoveBracketsInText(string txt)
        {
            // Removes each shortest "(...)" run, then trailing spaces, so "Tank (Clone)" becomes
            // "Tank".
            txt = Regex.Replace(txt, @"\(.*?\)", string.Empty);
            txt = txt.TrimEnd(' ');

            return txt;
        }

        public static void RemoveBracketsFromName(GameObject go)
        {
            go.name = RemoveBracketsInText(go.name);
        }

        public static TimeSpan Truncate(this TimeSpan span, long ticks)
        {
            // Drops the remainder below a multiple of ticks: 1.7 s truncated by
            // TimeSpan.TicksPerSecond gives 1 s.
            return new TimeSpan(span.Ticks - (span.Ticks % ticks));
        }
    }
}
