/*
 * Appends each exception it is given, prefixed with the local time, to a text log; scanRecursive
 * reports its failures here.
 */
using System;
using System.IO;

namespace Microsoft.DRARIRA.deployment
{
	public class Logger
	{
		// Appends to Log.txt beside the program.
		public static void Log(Exception e)
		{
			File.AppendAllText(Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Log.txt"), DateTime.Now + " " + e + Environment.NewLine);
		}
	}
}
