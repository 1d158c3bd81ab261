/*
 * Measures wall-clock time from construction to Dispose, so a using block around code reports how
 * long it took in milliseconds. The constructor that takes a TextMesh writes the result into that
 * text. The parameterless constructor sends the result to Debug.Log instead.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
    public class TimeProfiler : IDisposable
    {
        /// <summary>
        /// Set only by the parameterless constructor; Dispose uses it to choose between the console
        /// and the TextMesh.
        /// </summary>
        private readonly bool useDebugLog;
        private readonly TextMesh logText;
        private readonly DateTime initialTime;

        public TimeProfiler(TextMesh log)
        {
            logText = log;
            initialTime = DateTime.Now;                  
        }

        public TimeProfiler()
        {
            logText = null;
            useDebugLog = true;
            initialTime = DateTime.Now;
        }
        
        public void Dispose()
        {
            if (useDebugLog)
            {
                DateTime endTime = DateTime.Now;
                TimeSpan measuredTime = endTime - initialTime;
                Debug.Log(measuredTime.TotalMilliseconds.ToString());
            }
            else
            {
                DateTime endTime = DateTime.Now;
                TimeSpan measuredTime = endTime - initialTime;
                logText.text = measuredTime.TotalMilliseconds.ToString();
            }
        }
    }
}
