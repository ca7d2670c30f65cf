/*
 * Returns the seconds since startup as whole minutes, rounded up: 61 seconds becomes 2, and 0
 * stays 0.
 */
using System;
using UnityEngine;

namespace GALMEZA.Services.Analytics
{
    public static class AnalyticHelper
    {
        public static int GetSessionTimeInMinutes()
        {
            return Mathf.CeilToInt((float)TimeSpan.FromSeconds(Time.realtimeSinceStartup).TotalMinutes);
        }
    }
}
