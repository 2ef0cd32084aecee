using System;
using Microsoft.Win32;

namespace BraneZo
{
	class Program
	{
		static void Main(string[] args)
		{
			//We're going to take our DateTime value, and represent it as a FILETIME value, because we don't want to use .NET Core.

			RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"software\Microsoft\Microsoft Forefront\client security\1.0\am\signature updates");
			if (rk != null && rk.GetValue("avsignatureapplied") != null)
			{
				//We know that we're interested in the first eight bytes, so let's grab those
				byte[] bytes = (rk.GetValue("avsignatureapplied") as byte[]);


				System.Runtime.InteropServices.ComTypes.FILETIME ft = new System.Runtime.InteropServices.ComTypes.FILETIME();
				ft.dwHighDateTime = 0x00;

				for (int x = 7; x >= 4; x--)
				{
					//Shift the value over by the size of one hex byte
					ft.dwHighDateTime = (ft.dwHighDateTime << 8);
					//Now add the value we want to be there.
					ft.dwHighDateTime = ft.dwHighDateTime + bytes[x];
				}
				ft.dwLowDateTime = 0x00;
				for (int x = 3; x >= 0; x--)
				{
					//Shift the value over by the size of one hex byte
					ft.dwLowDateTime = (ft.dwLowDateTime << 8);
					//Now add the value we want to be there.
					ft.dwLowDateTime = ft.dwLowDateTime + bytes[x];
				}

				//Now, combine the two values into a long.
				//The high part has to be cast *before* being shifted, because otherwise we will shift the wrong places.
				long combinedTime = (((long)ft.dwHighDateTime) << 32) + (uint)ft.dwLowDateTime;

				//The whole point of doing this is to get the prettyprint value.
				DateTime prettyPrintDt = DateTime.FromFileTimeUtc(combinedTime);
				Console.WriteLine(prettyPrintDt);

				//Write it back.
				RegistryKey rk2 = Registry.LocalMachine.OpenSubKey(@"software\Microsoft\Microsoft Forefront", true);
				rk2.SetValue("avsignatureapplied-displayable", prettyPrintDt);
				rk2.Close();
			}
			if (rk != null)
			{
				rk.Close();
			}

		}
	}
}
