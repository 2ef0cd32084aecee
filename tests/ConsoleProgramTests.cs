/*
 * Runs the built console programs as separate mono processes and checks their exit codes, printed
 * output and the files they leave. The BraneZo tests hand the program a private registry folder
 * through MONO_REGISTRY_PATH; the RunScheduler tests give it a temporary work folder holding a
 * shell script as clientsetup.exe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

static class Programs
{
	// Runs a built program under mono as its users do, and returns its exit code.
	public static int Run(string exe, string args, string registry, out string output)
	{
		// The exe path is quoted in case BaseDirectory has spaces; args pass through as written,
		// so callers quote their own.
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + args);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		// MONO_IOMAP=all lets mono ignore case and separator differences in the paths the programs
		// open.
		start.EnvironmentVariables["MONO_IOMAP"] = "all";
		if (registry != null)
		{
			start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
		}
		Process process = Process.Start(start);
		// Output is read to the end before waiting, since waiting first could block once the child
		// fills the pipe.
		output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return process.ExitCode;
	}

	public static string NewFolder()
	{
		// A fresh GUID-named folder under the temp path, so each test gets its own registry or
		// work folder.
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
	}
}

public class BraneZoTests
{
	// Mono's registry: a folder a key, lower-case, with its values in values.xml.
	static string Forefront(string registry)
	{
		return Path.Combine(registry, "LocalMachine/software/microsoft/microsoft forefront");
	}

	static string SignatureUpdates(string registry)
	{
		// Creates the key's folder with its parents and returns its full path.
		return Directory.CreateDirectory(Path.Combine(Forefront(registry), "client security/1.0/am/signature updates")).FullName;
	}

	[Fact]
	public void Prints_and_stores_the_signature_date()
	{
		string registry = Programs.NewFolder();
		// Stored as the eight BitConverter bytes of its FILETIME, base64-encoded as mono keeps a
		// bytearray value.
		DateTime applied = new DateTime(2026, 12, 1, 8, 30, 0, DateTimeKind.Utc);
		File.WriteAllText(Path.Combine(SignatureUpdates(registry), "values.xml"), "<values><value name=\"avsignatureapplied\" type=\"bytearray\">"
			+ Convert.ToBase64String(BitConverter.GetBytes(applied.ToFileTimeUtc())) + "</value></values>");
		string output;
		Assert.Equal(0, Programs.Run("BraneZo.exe", "", registry, out output));
		Assert.Equal(applied.ToString(), output.Trim());
		// Single() fails if more than one value was written under the Forefront key.
		XElement stored = XElement.Load(Path.Combine(Forefront(registry), "values.xml")).Elements("value").Single();
		Assert.Equal("avsignatureapplied-displayable", (string)stored.Attribute("name"));
		Assert.Equal(applied.ToString(), stored.Value);
	}

	[Fact]
	public void Without_the_value_prints_and_writes_nothing()
	{
		string registry = Programs.NewFolder();
		SignatureUpdates(registry);
		string output;
		Assert.Equal(0, Programs.Run("BraneZo.exe", "", registry, out output));
		Assert.Equal("", output);
		// No values.xml under the Forefront key means nothing was stored there.
		Assert.False(File.Exists(Path.Combine(Forefront(registry), "values.xml")));
	}
}

public class RunSchedulerTests
{
	[Fact]
	public void Install_runs_the_setup_in_the_folder_and_ends_with_its_exit_code()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Programs.NewFolder(), "work folder")).FullName;
		string setup = Path.Combine(folder, "clientsetup.exe");
		// The script sleeps, then writes its working directory and each argument, each followed by
		// '|', to ran.txt and exits with 5.
		File.WriteAllText(setup, "#!/bin/sh\nsleep 2\nprintf '%s|' \"$(pwd)\" \"$@\" > ran.txt\nexit 5\n");
		// WaitForExit makes sure the execute bit is set before RunScheduler starts.
		Process.Start("chmod", "+x \"" + setup + "\"").WaitForExit();
		string output;
		// The folder is quoted because of its space; the program must end with the setup's exit
		// code 5.
		Assert.Equal(5, Programs.Run("RunScheduler.exe", "\"" + folder + "\" x MS1 CG1 user1 secret1", null, out output));
		// The folder appears whole after /L, so it reached the setup as one argument despite its
		// space.
		Assert.Equal(folder + "|/MS|MS1|/CG|CG1|/L|" + folder + "|", File.ReadAllText(Path.Combine(folder, "ran.txt")));
		string log = File.ReadAllText(Path.Combine(folder, "LogScheduler.txt"));
		Assert.Contains("args=" + folder + " x MS1 CG1 user1 ****", log);
		Assert.Contains("t2.Parameters=/MS MS1 /CG CG1 /L \"" + folder + "\"", log);
		Assert.Contains("still alive", log);
		Assert.Contains("t2.ExitCode=5", log);
		// The log echoes the arguments with the password masked, and the password appears nowhere
		// in it.
		Assert.DoesNotContain("secret1", log);
	}

	[Fact]
	public void Setup_that_cannot_start_is_logged_and_ends_with_8()
	{
		string folder = Programs.NewFolder();
		string output;
		// No clientsetup.exe exists here, so starting it fails; the folder has no space and goes
		// unquoted.
		Assert.Equal(8, Programs.Run("RunScheduler.exe", folder + " x MS1 CG1 user1 secret1", null, out output));
		Assert.Contains("Exception=", File.ReadAllText(Path.Combine(folder, "LogScheduler.txt")));
	}
}
