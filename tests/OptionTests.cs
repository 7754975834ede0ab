using Microsoft.Win32;
using System.Windows.Forms;
using Xunit;

/// <summary>The options: check boxes, letter keys and the options menu.</summary>
public class OptionTests
{
	static object RunValue()
	{
		using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
			return run.GetValue("MonitorPlus");
	}

	[Fact]
	public void J7_Options()
	{
		App.Show();
		App.Key(Keys.D);										// the letter D: digit keys
		Assert.Equal("Monitor. Digit keys : No", App.Text);
		Assert.False(App.Box("DigitHotKey").Checked);
		Assert.Equal(-1, X.Press("Control_L", "Alt_L", "3"));	// no longer a hot key
		App.Key(Keys.D);
		Assert.Equal("Monitor. Digit keys : Yes", App.Text);
		Assert.Equal(0x103, X.Press("Control_L", "Alt_L", "3"));
		App.Key(Keys.A);										// auto start: the Run value
		Assert.EndsWith(" /run", (string)RunValue());
		App.Key(Keys.A);
		Assert.Null(RunValue());
		App.HotKey(5);											// Video: contrast 60 %
		using (App.Hold(Keys.Control))
			App.Choose(App.OpenMenu(() => App.Mouse("OnMouseClick", MouseButtons.Right)), "Use percents");
		Assert.Equal("Monitor. Use percents : No", App.Text);
		App.HotKey(0x201);
		Assert.Equal("Monitor. Contrast : 48", App.Text);		// in the monitor's own units, of 80
		App.Call("ToggleOption", "UsePercents");
		App.Call("ToggleOption", "TaskbarIcon");
		Assert.False(App.Do(() => ((NotifyIcon)App.Get("notifyIcon")).Visible));
		App.Call("ToggleOption", "TaskbarIcon");
		Assert.True(App.Do(() => ((NotifyIcon)App.Get("notifyIcon")).Visible));
	}
}
