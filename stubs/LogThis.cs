// Stand-in for the LogThis logging library: appends dated lines to LogPath.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace LogThis
{
	public enum eloglevel { lg_verbose, lg_warning, lg_error }
	public enum elogheaderlevel { elh_line }

	public static class Log
	{
		public static string LogName, LogPath;

		[MethodImpl( MethodImplOptions.NoInlining)]
		public static void UseSensibleDefaults() { LogName = Assembly.GetCallingAssembly().GetName().Name; }

		public static void LogHeader( string text, elogheaderlevel level) { Write( "==== " + text); }

		public static void LogThis( string text, eloglevel level) { Write( level + ": " + text); }

		static void Write( string line)
		{
			if ( LogPath != null)
				File.AppendAllText( LogPath, DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
		}
	}
}
