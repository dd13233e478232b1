/*
 * Reads the .NET Framework 4.x Release value from the registry and maps it to a readable version
 * label.
 */
using System;
using Microsoft.Win32;


namespace Calderix
{
    /// <summary>
    /// Information about .NET Installation on this System
    /// </summary>
	class NetReleaseInfo {		
		public static int GetNetReleaseKey() {
			try {			
				// If the key is missing, OpenSubKey yields null and the catch returns 0. A missing
				// value converts to 0 as well.
				return Convert.ToInt32(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full").GetValue("Release"));			
			}
			catch {
				return 0;			
			}		
		}

		public static string GetNetReleaseString(int netRelease) {
			string result;
			// The thresholds are checked from highest to lowest. For example, 461814 falls through
			// to ".NET 4.7.2", exactly 528040 gives ".NET 4.8", and 0 gives ".NET".
			if (netRelease > 528040){
				result = ".NET 4.8 or later";			
			}
			else if (netRelease >= 528040) {				
				result = ".NET 4.8";
			}			
			else if (netRelease >= 461808) {
				result = ".NET 4.7.2";
			}
			else if (netRelease >= 461308) {
				result = ".NET 4.7.1";
			}
			else if (netRelease >= 460798) {
				result = ".NET 4.7";
			}
			else if (netRelease >= 394802) {
				result = ".NET 4.6.2";
			}
			else if (netRelease >= 394254) {
				result = ".NET 4.6.1";
			}
			else {
				result = ".NET";
			}
			return result;
		}				
	}
}
