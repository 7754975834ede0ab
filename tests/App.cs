using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program, started once per test run as Program.Main starts it: in its folder, on a thread
/// of its own that runs the form's message loop. The tests' steps run on that thread.
/// </summary>
static class App
{
	public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
	public static readonly MainForm Form;
	/// <summary>The caption and current-values label as the start left them.</summary>
	public static readonly string Caption, Values;

	static App()
	{
		File.Delete(Path.Combine(Folder, "Monitor.ini"));
		string folder = Folder;		// the thread may not touch App before this initializer ends
		var thread = new Thread(() =>
		{
			Directory.SetCurrentDirectory(folder);
			Application.Run(new MainForm());
		});
		thread.IsBackground = true;
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		for (int i = 0; i < 100 && !MainForm.made; i++) Thread.Sleep(100);
		MainForm form = Form = MainForm.TheForm;
		Caption = (string)form.Invoke((Func<string>)(() => form.Text));
		Values = (string)form.Invoke((Func<string>)(() => form.Controls["Cur"].Text));
	}

	public static T Do<T>(Func<T> step) { return (T)Form.Invoke(step); }
	public static void Do(Action step) { Form.Invoke(step); }
}
