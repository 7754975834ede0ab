using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>The window, its popup and the tray icon; the monitor's choice, screen saver, help.</summary>
public class WindowTests
{
	[Fact]
	public void J9_ValuePopup()
	{
		ValueForm.WaitTime = 1;
		App.Key(Keys.Escape);									// the window hidden
		App.HotKey(0x200);
		// The popup shows the value as the caption does, with its percent sign.
		Assert.True(App.Wait(() => App.Popup == "Brightness : " + App.Brightness + " %"));
		Assert.True(App.Wait(() => App.Popup == null, 3));
		App.HotKey(0x200);
		Assert.True(App.Wait(() => App.Popup != null));
		// The label's own click handler is called, as a left click on it would call it.
		App.CallOn(ValueForm.label, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		Assert.True(App.Wait(() => App.Shown && App.Popup == null, 2));	// a left click opens the window
		App.Key(Keys.Escape);
		App.HotKey(0x200);
		Assert.True(App.Wait(() => App.Popup != null));
		// A null text only closes the menu and picks no item.
		App.Choose(App.OpenMenu(() => App.CallOn(ValueForm.label, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0))), null);
		ValueForm.WaitTime = 3;
		App.Show();
	}

	[Fact]
	public void ValueForm_HidesAfterItsDeadline()
	{
		ValueForm.WaitTime = 1;
		App.Do(() => ValueForm.ShowValue("one"));
		// 900 ms and then another 900 ms is past the one second, yet "two" still shows, so the
		// deadline counts from the last ShowValue.
		Thread.Sleep(900);
		App.Do(() => ValueForm.ShowValue("two"));				// a new value moves the deadline
		Thread.Sleep(900);
		Assert.Equal("two", App.Popup);
		Assert.True(App.Wait(() => App.Popup == null, 2));
		App.Do(() => ValueForm.ShowValue(" "));					// nothing to show
		Assert.Null(App.Popup);
		ValueForm.WaitTime = 3;
	}

	[Fact]
	public void J11_ScreenSaverAndMonitorOff()
	{
		App.Key(Keys.F5);
		Assert.True(App.Wait(() => X.SaverOn));
		X.ResetSaver();
		App.HotKey(0x20F);										// Ctrl+Alt+]: monitor off
		Assert.True(App.Wait(() => X.SaverOn));
		X.ResetSaver();
		// The "+>" item toggles ModesHotKey, so choosing it twice sets the option back.
		App.Choose(App.OpenMenu(() => App.HotKey(0x206)), "+>");	// the mode keys
		Assert.True(App.Wait(() => !App.Box("ModesHotKey").Checked));
		App.Choose(App.OpenMenu(() => App.HotKey(0x206)), "+>");
		Assert.True(App.Wait(() => App.Box("ModesHotKey").Checked));
	}

	[Fact]
	public void J12_ChooseTheMonitor()
	{
		App.Show();
		App.Key(Keys.Control | Keys.D);
		Assert.Equal("Monitor. Stand-in DDC/CI monitor", App.Text);
		App.Mouse("OnMouseClick", MouseButtons.Left);			// the value set again
		Assert.StartsWith("Monitor - ", App.Text);
		// Ctrl with a double click names the monitor again.
		using (App.Hold(Keys.Control)) App.Call("OnDoubleClick", EventArgs.Empty);
		Assert.Equal("Monitor. Stand-in DDC/CI monitor", App.Text);
	}

	[Fact]
	public void J13_ShowAndHide()
	{
		App.Show();
		App.Call("SetForegroundWindow", App.Do(() => App.Form.Handle));	// as a window manager gives it
		App.Key(Keys.Escape);
		Assert.False(App.Shown);
		// Another form of the program holds the focus, which the hidden window must give back to
		// it.
		Form other = App.Do(() => { var form = new Form(); form.Show(); return form; });
		IntPtr focus = App.Do(() => other.Handle);
		Assert.True((bool)App.Call("SetForegroundWindow", focus));
		App.HotKey(0x204);										// Ctrl+Alt+W
		Assert.True(App.Shown);
		App.Call("SetForegroundWindow", App.Do(() => App.Form.Handle));	// the user works in the window
		App.Key(Keys.Escape);
		Assert.False(App.Shown);
		Assert.Equal(focus, (IntPtr)App.Call("GetForegroundWindow"));	// and gets the focus back
		App.HotKey(0x204);
		Assert.True(App.Shown);
		App.Key(Keys.Escape);
		App.Choose(App.OpenMenu(() => App.HotKey(0x206)), "50");	// the menu leaves the form visible at Opacity 0
		App.HotKey(0x204);
		// Showing the window again brings its opacity back to full.
		Assert.Equal(1.0, App.Do(() => App.Form.Opacity));
		App.Do(() => other.Close());
	}

	[Fact]
	public void J14_HelpAndLinks()
	{
		Assert.True(File.Exists(Path.Combine(App.Folder, "Monitor (Eng).txt")));
		// Key gives ProcessDialogKey's result, and true means the key was handled.
		Assert.True(App.Key(Keys.F1));							// each handed to Program.OpenProcess
		Assert.True(App.Key(Keys.F3));
		Assert.True(App.Key(Keys.F10));
		string ini = Path.Combine(App.Folder, "Monitor.ini");
		// The file is deleted first, so the checks show whether F2 itself writes it.
		File.Delete(ini);
		App.Key(Keys.F2);										// opens the file, writes nothing
		Assert.False(File.Exists(ini));
		using (App.Hold(Keys.Control)) App.Key(Keys.Control | Keys.F2);
		Assert.True(File.Exists(ini));
	}

	[Fact]
	public void J16_TrayIcon()
	{
		App.Show();
		App.HotKey(0x200);
		var icon = (NotifyIcon)App.Get("notifyIcon");
		// The tray icon's text repeats the value set and the current-values label.
		Assert.Equal("Brightness. " + App.Label, App.Do(() => icon.Text));
		// Each left click on the icon switches the window between shown and hidden.
		App.Call("Icon_MouseClick", icon, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		Assert.False(App.Shown);
		App.Call("Icon_MouseClick", icon, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		Assert.True(App.Shown);
		// The right click's menu is closed again without a choice.
		App.Choose(App.OpenMenu(() => App.Call("Icon_MouseClick", icon, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0))), null);
	}
}
