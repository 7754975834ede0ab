using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Monitor.exe started with mono as its users start it, in a folder and a home (Mono's registry)
/// of its own, on the tests' X display with the stand-ins. The Run key is there, as on Windows.
/// </summary>
class Child : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	public string Home { get { return Path.Combine(Folder, "home"); } }
	public string Ini { get { return Path.Combine(Folder, "Monitor.ini"); } }
	readonly Process process;

	/// <summary>In Russian, whose captions the tests' own form never has.</summary>
	public Child(string args, string ini = null, bool remarks = false)
	{
		Directory.CreateDirectory(Path.Combine(Home, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"));
		if (remarks) File.Copy(Path.Combine(App.Folder, "Remarks.txt"), Path.Combine(Folder, "Remarks.txt"));
		File.Copy(Path.Combine(App.Folder, "Monitor.exe"), Path.Combine(Folder, "Monitor.exe"));
		if (ini != null) File.WriteAllText(Ini, ini);
		var start = new ProcessStartInfo("mono", "Monitor.exe " + args) { UseShellExecute = false, WorkingDirectory = Folder };
		start.EnvironmentVariables["HOME"] = Home;
		start.EnvironmentVariables["LANG"] = "ru_RU.UTF-8";
		process = Process.Start(start);
	}

	/// <summary>Whether a window with this caption shows within the seconds.</summary>
	public bool Shows(string caption, double seconds = 10) { return App.Wait(() => X.Window(caption) != IntPtr.Zero, seconds); }

	/// <summary>A hot key pressed for the window with this caption, as the User32 stand-in posts it.</summary>
	public void HotKey(string caption, int id)
	{
		System.Threading.Thread.Sleep(1000);		// a user's key comes after the start has ended
		X.Post(X.Window(caption), 0x312, id);
	}

	public bool Ends() { return process.WaitForExit(10000); }

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
		Directory.Delete(Folder, true);
	}
}
