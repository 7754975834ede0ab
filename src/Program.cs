/// <summary>
/// Starts the program: it makes the program folder the working directory, and under a Russian
/// culture it passes each public static field of Russian to MainForm.SetTypeField. It stops with a
/// message on Windows before major version 6 or when another process has the same name. Otherwise
/// it records the folder in the registry unless the drive counts as removable, then runs MainForm
/// until exit or session end. Main sets InRussian, Removable and WaitSetup for other code to read.
/// </summary>
static class Program
{
	public static bool InRussian,
					   Removable,
					   WaitSetup;
	[System.STAThread]
	public static void Main(string[] args)
	{
		// Relative paths such as Remarks.txt and Monitor.exe below resolve against this folder.
		System.IO.Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);

		System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(System.Windows.Forms.Application.StartupPath);
		string      text = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
		int         i    = text.IndexOf('(');
		if (i > 0) text = Common.Substring(text, i).Trim();
		if ((InRussian = text == "Russian"))
			foreach (System.Reflection.FieldInfo field in typeof(Russian).GetFields(System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Public))
				MainForm.SetTypeField(field.Name, field.GetValue(null));

		System.Threading.Thread.Sleep(333);

		// The OS check comes first, so an old Windows shows MainForm.Windows even if another copy
		// is running.
		string message = System.Environment.OSVersion.Version.Major < 6 ? MainForm.Windows :
						 System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length > 1 ? MainForm.Running :
						 null;

		System.Windows.Forms.Application.EnableVisualStyles();
		if (message != null)
		{
			System.Windows.Forms.MessageBox.Show(message, MainForm.Caption);
			return;
		}

		// Any command-line argument sets this, and it skips the first-run Remarks notice below.
		WaitSetup = args.Length != 0;
		// A fixed drive with a volume label is treated like removable media, so its folder is
		// never written to the registry.
		// Mono names every drive's mount point as its label, which is no label.
		bool removable = driveInfo.DriveType == System.IO.DriveType.Removable ||
						 driveInfo.DriveType == System.IO.DriveType.Fixed && !Common.IsEmpty(driveInfo.VolumeLabel) && driveInfo.VolumeLabel != driveInfo.Name;
		Removable = removable;
		if (!removable)
		{
			Microsoft.Win32.RegistryKey key;

			if (!WaitSetup)
			{
				key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Alrotor'S.oftware\Monitor Plus");
				// A missing key means a first run, and Remarks are shown only if Remarks.txt is
				// not newer than Monitor.exe.
				if (key != null) key.Close();
				else
					if (System.IO.File.Exists("Remarks.txt") && System.IO.File.GetLastWriteTime("Remarks.txt") <= System.IO.File.GetLastWriteTime("Monitor.exe"))
				{
					System.Windows.Forms.MessageBox.Show(MainForm.Remarks, MainForm.Caption);
					OpenProcess("Remarks.txt");
				}
			}

			// The default value is rewritten with the current folder on every non-removable start.
			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Alrotor'S.oftware\Monitor Plus");
			key.SetValue(null, System.Windows.Forms.Application.StartupPath);
			key.Close();
		}

		Microsoft.Win32.SystemEvents.SessionEnding += new Microsoft.Win32.SessionEndingEventHandler(SessionEnding);
		System.Windows.Forms.Application.Run(new MainForm());
	}
	public static void OpenProcess(string text)
	{
		try
		{
			// Quoting keeps a path with spaces intact, and any failure to start is ignored.
			System.Diagnostics.Process.Start(Common.Enclose(text, '"', '"'));
		}
		catch {}
	}
	static void SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs ea)
	{
		MainForm.Exit(0);
	}
}
