using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>Stepping and setting the monitor's values, and choosing the value set.</summary>
public class ValueTests
{
	[Fact]
	public void J2_StepAValue()
	{
		App.Show();
		App.Call("SetForegroundWindow", App.Do(() => App.Form.Handle));
		X.Press("Control_L", "Alt_L", "j");						// the window gets the Ctrl and Alt releases
		Assert.True(App.Wait(() => App.Do(() => Control.ModifierKeys) == Keys.None));
		App.HotKey(0x200);										// Ctrl+Alt+J: brightness
		App.Key(Keys.Control | Keys.D5);
		App.Click("Add");
		Assert.Equal(51, App.Brightness);
		Assert.Equal("Monitor. Brightness : 51 %", App.Text);
		using (App.Hold(Keys.Control | Keys.Shift)) App.Click("Sub");	// the largest step
		Assert.Equal(41, App.Brightness);
		using (App.Hold(Keys.Alt)) App.Click("Add");			// one step more
		Assert.Equal(43, App.Brightness);
		App.Key(Keys.Down);
		Assert.Equal(42, App.Brightness);
		App.Do(() => Cursor.Position = App.Form.Bounds.Location + new Size(20, 30));
		App.Mouse("OnMouseWheel", MouseButtons.None, -120);		// inverted wheel: down is less
		Assert.Equal(41, App.Brightness);
		using (App.Hold(Keys.Alt | Keys.Control | Keys.Shift))	// Alt adds no step past the largest
		{
			App.Click("Sub");
			Assert.Equal(31, App.Brightness);
			App.Mouse("OnMouseWheel", MouseButtons.None, 120);
		}
		Assert.Equal(41, App.Brightness);
		App.HotKey(0x20A);										// Ctrl+Alt+Num+: the hot keys' step
		Assert.Equal(46, App.Brightness);
		App.Key(Keys.Control | Keys.D0);
		App.Click("Add");
		Assert.Equal(100, App.Brightness);							// clamped to the monitor's range
	}

	[Fact]
	public void J3_SetAValueFromADigit()
	{
		App.HotKey(0x201);										// contrast
		App.Key(Keys.Control | Keys.D3);						// digits set brightness
		Assert.Equal(30, App.Brightness);
		App.HotKey(0x100);										// Ctrl+Alt+0: 100 %
		Assert.Equal(100, App.Brightness);
		using (App.Hold(Keys.Shift)) App.Key(Keys.Shift | Keys.B);	// digits for the current set
		App.Key(Keys.Control | Keys.NumPad4);
		Assert.Equal(40, App.Contrast);
		App.Choose(App.OpenMenu(() => App.HotKey(0x206)), "70");	// Ctrl+Alt+R: the value menu
		Assert.Equal(70, App.Contrast);
		using (App.Hold(Keys.Shift)) App.Key(Keys.Shift | Keys.B);
		Assert.Equal("Monitor. Bright digits : Yes", App.Text);
	}

	[Fact]
	public void J4_ChooseTheValueSet()
	{
		App.HotKey(0x200);
		Assert.StartsWith("Monitor. Brightness : ", App.Text);
		App.Click("Set");
		Assert.StartsWith("Monitor. Contrast : ", App.Text);
		App.Click("Set");										// without Temperature, round to brightness
		Assert.StartsWith("Monitor. Brightness : ", App.Text);
		App.Do(() => App.Box("Temperature").Checked = true);
		using (App.Hold(Keys.Shift)) App.Click("Set");			// back from brightness
		Assert.StartsWith("Monitor. Temperature : ", App.Text);
		App.HotKey(0x208);										// Ctrl+Alt+Num*: the next, round again
		Assert.StartsWith("Monitor. Brightness : ", App.Text);
		App.HotKey(0x202);										// Ctrl+Alt+L
		Assert.StartsWith("Monitor. Temperature : ", App.Text);
		App.Do(() => App.Box("Temperature").Checked = false);
		App.HotKey(0x202);
		Assert.StartsWith("Monitor. Brightness : ", App.Text);
	}

	[Fact]
	public void SetMode_OffersContrastOnlyWhereTheMonitorCanSetIt()
	{
		object display = App.Get("Display");
		FieldInfo capabilities = typeof(Display).GetField("capabilities", BindingFlags.NonPublic | BindingFlags.Instance);
		App.Do(() => capabilities.SetValue(display, 2));		// brightness only
		App.HotKey(0x201);
		Assert.StartsWith("Monitor. Brightness : ", App.Text);
		App.Do(() => capabilities.SetValue(display, 2 | 4 | 8));
		App.HotKey(0x201);
		Assert.StartsWith("Monitor. Contrast : ", App.Text);
		App.HotKey(0x207);										// Ctrl+Alt+Num/: the previous
		App.HotKey(0x207);										// from brightness round to contrast
		Assert.StartsWith("Monitor. Contrast : ", App.Text);
	}

	[Fact]
	public void SetNewCaption_AddsPercentToPlainValuesOnly()
	{
		App.Call("SetNewCaption", "Brightness : 1");
		Assert.Equal("Monitor. Brightness : 1 %", App.Text);
		App.Call("SetNewCaption", "Brightness : 0");
		Assert.Equal("Monitor. Brightness : 0", App.Text);
		App.Call("SetNewCaption", "Temperature : 6500");
		Assert.Equal("Monitor. Temperature : 6500", App.Text);
		App.Call("SetNewCaption", "Dim\t( 05 : - )");			// a mode's text
		Assert.Equal("Monitor. Dim ( 05 : - )", App.Text);
		Display.Percents = false;
		App.Call("SetNewCaption", "Brightness : 50");
		Display.Percents = true;
		Assert.Equal("Monitor. Brightness : 50", App.Text);
	}
}
