/*
 * Measures elapsed time with the Windows performance counter. The constructor reads the tick
 * frequency once, Start and Stop each record a raw counter value, and Duration divides their
 * difference by that frequency, so Stop must follow Start.
 */
using System.Runtime.InteropServices;
using System.Threading;

namespace schwein
{
	class HiPerfTimer
	{
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
		
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);
		
		private long startTime, stopTime;
		private long freq;
		
		public HiPerfTimer()
		{
			startTime = 0;
			stopTime  = 0;
			
			if (QueryPerformanceFrequency(out freq) == false)
				throw new System.ComponentModel.Win32Exception();
		}
		
		public void Start()
		{
			// Gives up the rest of the current time slice before the start sample is taken.
			Thread.Sleep(0);
			
			QueryPerformanceCounter(out startTime);
		}
		
		public void Stop()
		{
			QueryPerformanceCounter(out stopTime);
		}
		
		/// <summary>
		/// liefert dauer aus Start() -> Stop() in Sekunden zurück
		/// </summary>
		public double Duration
		{
			get
			{
				// Ticks divided by ticks per second; for example, a difference of 2,500,000 at a
				// frequency of 10,000,000 gives 0.25.
				return (double) (stopTime - startTime) / freq;
			}
		}
	}
}
