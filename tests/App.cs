using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program, started once per test run as Program.Main starts it: in its folder, on a thread
/// of its own that runs the form's message loop. The tests' steps run on that thread, and reach
/// what a user's input cannot reach otherwise by reflection.
/// </summary>
static class App
{
	public static readonly string Folder = Path.GetDirectoryName(typeof(App).Assembly.Location);
	public static readonly MainForm Form;
	/// <summary>The caption and current-values label as the start left them.</summary>
	public static readonly string Caption, Values;
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	static App()
	{
		// Mono's requests reach the X server at once, so that what the stand-ins and the tests
		// see there (windows shown or hidden, the focus) follows each step.
		Environment.SetEnvironmentVariable("MONO_XSYNC", "1");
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

	public static string Text { get { return Do(() => Form.Text); } }
	public static string Label { get { return Do(() => Form.Controls["Cur"].Text); } }
	public static bool Shown { get { return Do(() => Form.Visible); } }
	public static void Show() { Do(() => Form.ShowWindow(true)); }

	/// <summary>A static field of MainForm, or a member of an object.</summary>
	public static object Get(string name, object of = null)
	{
		Type type = of == null ? typeof(MainForm) : of.GetType();
		FieldInfo field = type.GetField(name, All);
		return field != null ? field.GetValue(of) : type.GetProperty(name, All).GetValue(of, null);
	}
	public static void Set(string name, object data) { Do(() => typeof(MainForm).GetField(name, All).SetValue(null, data)); }

	/// <summary>Calls a method of the form (or of another control) on the form's thread.</summary>
	public static object Call(string name, params object[] args) { return CallOn(Form, name, args); }
	public static object CallOn(object of, string name, params object[] args)
	{
		foreach (MethodInfo method in of.GetType().GetMethods(All))
			if (method.Name == name && method.GetParameters().Length == args.Length)
				return Do(() => method.Invoke(of, args));
		throw new MissingMethodException(of.GetType().Name, name);
	}

	/// <summary>The monitor's values, read back through the program's own Display.</summary>
	public static int Brightness { get { return Do(() => ((Display)Get("Display")).Brightness); } }
	public static int Contrast { get { return Do(() => ((Display)Get("Display")).Contrast); } }

	public static void Click(string button) { Do(() => ((Button)Form.Controls[button]).PerformClick()); }
	public static CheckBox Box(string name) { return Do(() => MainForm.GetCheckBox(name)); }
	public static bool Key(Keys keys) { return (bool)Call("ProcessDialogKey", keys); }
	/// <summary>WM_HOTKEY with an id, as the User32 stand-in posts it.</summary>
	public static void HotKey(int id)
	{
		Call("WndProc", Do(() => Message.Create(Form.Handle, 0x312, (IntPtr)id, IntPtr.Zero)));
	}
	public static void Mouse(string handler, MouseButtons button, int delta = 0)
	{
		Call(handler, new MouseEventArgs(button, 1, 0, 0, delta));
	}

	/// <summary>Holds modifier keys down, as Mono's keyboard state has them, until disposed.</summary>
	public static IDisposable Hold(Keys modifiers)
	{
		object keyboard = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms").GetField("Keyboard", All).GetValue(null);
		byte[] state = (byte[])Get("key_state_table", keyboard);
		Action<byte> set = down =>
		{
			state[0x10] = (modifiers & Keys.Shift) != 0 ? down : (byte)0;
			state[0x11] = (modifiers & Keys.Control) != 0 ? down : (byte)0;
			state[0x12] = (modifiers & Keys.Alt) != 0 ? down : (byte)0;
		};
		set(0x80);
		return new Release(() => set(0));
	}
	class Release : IDisposable
	{
		readonly Action action;
		public Release(Action action) { this.action = action; }
		public void Dispose() { action(); }
	}

	/// <summary>Opens a menu through a step of the program and gives it once it shows.</summary>
	public static ContextMenu OpenMenu(Action open)
	{
		Form.BeginInvoke(open);		// the menu runs a loop of its own until it closes
		for (int i = 0; i < 50; i++, Thread.Sleep(100))
		{
			var menu = Do(() =>
			{
				foreach (DictionaryEntry entry in (Hashtable)Type.GetType("System.Windows.Forms.Hwnd, System.Windows.Forms").GetField("windows", All).GetValue(null))
				{
					Control popup = Control.FromHandle((IntPtr)Get("Handle", entry.Value));
					if (popup != null && popup.GetType().Name == "PopUpWindow" && popup.Visible) return (ContextMenu)Get("menu", popup);
				}
				return null;
			});
			if (menu != null) return menu;
		}
		throw new TimeoutException("no menu");
	}
	/// <summary>Picks the item whose text starts so, as a click on it does, and closes the menu.</summary>
	public static void Choose(ContextMenu menu, string text)
	{
		Do(() =>
		{
			typeof(ContextMenu).GetMethod("Hide", All).Invoke(menu, null);		// Mono's own close
			foreach (MenuItem item in menu.MenuItems)
				if (text != null && item.Text.StartsWith(text)) { item.PerformClick(); return; }
		});
	}

	/// <summary>The popup's text while it shows, else null.</summary>
	public static string Popup
	{
		get { return Do(() => ValueForm.label != null && ValueForm.label.Parent.Visible ? ValueForm.label.Text : null); }
	}

	/// <summary>Waits until a condition holds, or the seconds are over.</summary>
	public static bool Wait(Func<bool> condition, double seconds = 5)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(50))
			if (DateTime.Now > end) return false;
		return true;
	}
}
