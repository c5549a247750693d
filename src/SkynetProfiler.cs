/*
 * Keeps named timers keyed by the caller's type name and an event name. Every public method is
 * marked Conditional on SKYNET_PROFILER, so calls to them disappear from builds without that
 * symbol. LogResults writes every timer's elapsed real time as one log entry.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ZensaLor;
using Debug = UnityEngine.Debug;
using Stopwatch = ZensaLor.Stopwatch;

public static class SkynetProfiler
 {
     private static Dictionary<string, Stopwatch> _stopwatches = new Dictionary<string, Stopwatch>();

    [Conditional("SKYNET_PROFILER")]
     public static void StartTimer(object caller, string eventName) 
     {
         // Starting an existing key replaces its stopwatch; for example a second start of
         // "SwipeInput.Load" discards the first timing.
         _stopwatches[GetFullEventName(caller, eventName)] = Stopwatch.StartNew();
     }

    [Conditional("SKYNET_PROFILER")]
     public static void StopTimer(object caller, string eventName) 
     {
         var stopwatch = default(Stopwatch);
         // A stop with no matching start does nothing.
         if ( _stopwatches.TryGetValue(GetFullEventName(caller, eventName), out stopwatch) )
         {
             stopwatch.Stop();
         }         
     }

    [Conditional("SKYNET_PROFILER")]
    public static void LogResults()
    {
        var sb = new StringBuilder();
        foreach ( KeyValuePair<string, Stopwatch> pair in _stopwatches )
        {
            // Elapsed real time is printed to three decimals, one timer per line.
            sb.AppendFormat("{0}: {1:N3}\n", pair.Key, pair.Value.GetElapsedTime(TimeType.RealTime));
        }
        
        Log.Error(string.Empty, sb.ToString());
    }

     private static string GetFullEventName(object caller, string eventName) 
     {
         return string.Format( "{0}.{1}", caller.GetType().Name, eventName );
     }
 }
