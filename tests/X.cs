using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// The X display that the tests run on, seen as a user sees it: window captions, key presses
/// (through XTest, so that global hot keys reach the program as the User32 stand-in grabs them)
/// and the screen saver.
/// </summary>
static class X
{
	[DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr display);
	[DllImport("libX11")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
	[DllImport("libX11")] static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
	[DllImport("libX11")] static extern int XFree(IntPtr data);
	[DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
	[DllImport("libX11")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
	[DllImport("libX11")] static extern int XSync(IntPtr display, bool discard);
	[DllImport("libX11")] static extern IntPtr XStringToKeysym(string name);
	[DllImport("libX11")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
	[DllImport("libX11")] static extern int XForceScreenSaver(IntPtr display, int mode);
	[DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, IntPtr delay);
	[DllImport("libXss.so.1")] static extern int XScreenSaverQueryInfo(IntPtr display, IntPtr drawable, long[] info);

	static readonly IntPtr display = XOpenDisplay(IntPtr.Zero);

	/// <summary>The top-level window with this caption, or zero.</summary>
	public static IntPtr Window(string caption)
	{
		IntPtr root, parent, children, found = IntPtr.Zero;
		int count;
		XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
		for (int i = 0; i < count; i++)
		{
			IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size), name;
			if (XFetchName(display, window, out name) == 0) continue;
			int length = 0;
			while (Marshal.ReadByte(name, length) != 0) length++;
			byte[] bytes = new byte[length];
			Marshal.Copy(name, bytes, 0, length);
			XFree(name);
			if (Encoding.UTF8.GetString(bytes) == caption) found = window;
		}
		if (children != IntPtr.Zero) XFree(children);
		return found;
	}

	/// <summary>Posts a message to a form of another process as Mono's PostMessage does it: to
	/// the client window inside the captioned one, which is the form's Handle.</summary>
	public static void Post(IntPtr window, int msg, int wParam)
	{
		IntPtr root, parent, children;
		int count;
		XQueryTree(display, window, out root, out parent, out children, out count);
		IntPtr client = Marshal.ReadIntPtr(children);
		XFree(children);
		long[] xevent = new long[24];
		xevent[0] = 33;										// ClientMessage
		xevent[4] = (long)client;
		xevent[5] = (long)XInternAtom(display, "_SWF_PostMessageAtom", false);
		xevent[6] = 32;
		xevent[7] = (long)client;
		xevent[8] = msg;
		xevent[9] = wParam;
		XSendEvent(display, client, false, IntPtr.Zero, xevent);
		XSync(display, false);
	}

	/// <summary>Presses keys together, e.g. "Control_L", "Alt_L", "3", lets them go in the same
	/// order, and says which hot key id reached the form's message loop (-1 for none). The message
	/// goes no further.</summary>
	public static int Press(params string[] keys)
	{
		var filter = new HotKeys();
		App.Do(() => Application.AddMessageFilter(filter));
		foreach (string key in keys) XTestFakeKeyEvent(display, XKeysymToKeycode(display, XStringToKeysym(key)), true, IntPtr.Zero);
		foreach (string key in keys) XTestFakeKeyEvent(display, XKeysymToKeycode(display, XStringToKeysym(key)), false, IntPtr.Zero);
		XSync(display, false);
		App.Wait(() => filter.Id >= 0, 0.5);
		App.Do(() => Application.RemoveMessageFilter(filter));
		return filter.Id;
	}
	class HotKeys : IMessageFilter
	{
		public int Id = -1;
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg != 0x312) return false;
			Id = m.WParam.ToInt32();
			return true;
		}
	}

	public static bool SaverOn
	{
		get
		{
			long[] info = new long[6];
			XScreenSaverQueryInfo(display, XDefaultRootWindow(display), info);
			return (int)info[1] == 1;						// state: ScreenSaverOn
		}
	}
	public static void ResetSaver() { XForceScreenSaver(display, 0); XSync(display, false); }
}
