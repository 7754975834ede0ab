/*
 * Tests of the modes on the one shared form. Every step runs on the form's thread through App. The
 * editor's controls are reached by their field names, modes are switched by WM_HOTKEY ids, and
 * menus are opened and chosen through App.OpenMenu and Choose. Modes and check boxes changed here
 * stay changed on that form, so each test sets its check boxes back before it ends.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>The modes: editing them, switching to them, and their text.</summary>
public class ModeTests
{
	[Fact]
	public void J5_EditTheModes()
	{
		App.Show();
		App.Click("For");										// the modes list
		var list = (ListBox)App.Get("items");
		App.Do(() => list.SelectedIndex = 6);					// User
		// All three editor values change in one step on the form's thread, before the hot key is
		// given to the mode.
		App.Do(() =>
		{
			((TextBox)App.Get("name")).Text = "Night";
			((NumericUpDown)App.Get("udB")).Value = 25;
			((NumericUpDown)App.Get("udC")).Value = 35;
		});
		App.Key(Keys.Alt | Keys.N);								// the mode's hot key
		App.Click("App");										// > applies the editor's values
		Assert.Equal(25, App.Brightness);
		Assert.Equal(35, App.Contrast);
		App.Key(Keys.Alt | Keys.Down);							// leaving the mode stores the edits
		// The selection moving from 6 to 7 shows that Alt+Down left the edited mode.
		Assert.Equal(7, App.Do(() => list.SelectedIndex));
		Assert.Equal("Night\t( 25 : 35 : - )", App.Do(() => list.Items[6].ToString()));
		// X.Press gives the id the form registered, and Ctrl+Alt+N now maps to 6, the list index
		// of the edited mode.
		Assert.Equal(6, X.Press("Control_L", "Alt_L", "n"));
		using (App.Hold(Keys.Control)) App.Click("App");		// the current values into the editor
		Assert.Equal(25, App.Do(() => ((NumericUpDown)App.Get("udB")).Value));
		App.Click("For");										// back to the options
		Assert.False(App.Do(() => App.Form.Controls["App"].Visible));
	}

	[Fact]
	public void J6_SwitchToAMode()
	{
		App.HotKey(2);											// Ctrl+Alt+G: Game
		// The caption shows the mode's text with its tab turned into a space.
		Assert.Equal("Monitor. Game ( 70 : 70 )", App.Text);
		Assert.Equal(70, App.Brightness);
		Assert.Equal(70, App.Contrast);
		App.Choose(App.OpenMenu(() => App.Mouse("OnMouseClick", MouseButtons.Right)), "Cinema");
		Assert.Equal(30, App.Brightness);
		Assert.Equal(60, App.Contrast);
		// Quick stores 30 : 60 before Web changes the values, so Ctrl+Alt+. below can bring them
		// back.
		App.HotKey(0x210);										// Ctrl+Alt+,: Quick takes the current values
		App.HotKey(1);											// Web
		Assert.Equal(40, App.Brightness);
		App.HotKey(0x211);										// Ctrl+Alt+.: back to them
		Assert.Equal("Monitor. Quick ( 30 : 60 )", App.Text);
		Assert.Equal(30, App.Brightness);
		Assert.Equal(60, App.Contrast);
	}

	[Fact]
	public void SwitchToMode_SetsWhatTheOptionsAllow()
	{
		App.HotKey(1);											// Web: 40 : 50
		// With CanContrast off, Game changes only the brightness, and the contrast keeps Web's 50.
		App.Do(() => App.Box("CanContrast").Checked = false);
		App.HotKey(2);											// Game: 70 : 70
		Assert.Equal(70, App.Brightness);
		Assert.Equal(50, App.Contrast);
		App.Do(() => App.Box("CanContrast").Checked = true);
		// With MBrightness off, Cinema leaves the brightness at Game's 70.
		App.Do(() => App.Box("MBrightness").Checked = false);
		App.HotKey(4);											// Cinema: 30 : 60
		Assert.Equal(70, App.Brightness);
		Assert.Equal(60, App.Contrast);
		App.Do(() => App.Box("MBrightness").Checked = true);
		var menu = App.OpenMenu(() => App.Mouse("OnMouseClick", MouseButtons.Right));
		using (App.Hold(Keys.Control)) App.Choose(menu, "Web");	// Ctrl on a menu's mode: no contrast
		Assert.Equal(40, App.Brightness);
		Assert.Equal(60, App.Contrast);
	}

	/// <summary>
	/// CallOn matches methods by name and argument count, so one argument picks the mode's
	/// ToString(bool) and not the parameterless one.
	/// </summary>
	static string Text(object mode, bool full)
	{
		return (string)App.CallOn(mode, "ToString", full);
	}

	[Fact]
	public void MonitorMode_ShowsATemperatureOnlyWhereSet()
	{
		Type type = typeof(MainForm).GetNestedType("MonitorMode", BindingFlags.NonPublic);
		// As the expected texts show, the third argument is shown first and the second after it,
		// and a zero shows as a dash.
		object warm = Activator.CreateInstance(type, "Warm", 40, 50, 2), dim = Activator.CreateInstance(type, "Dim", 0, 5, 0);
		Assert.Equal("Warm\t( 50 : 40 )", Text(warm, false));
		Assert.Equal("Warm\t( 50 : 40 : 5000 )", Text(warm, true));
		Assert.Equal("Dim\t( 05 : -  : - )", Text(dim, true));
		// With SetColor on, the short text also carries the temperature.
		Display.SetColor = true;
		Assert.Equal("Warm\t( 50 : 40 : 5000 )", Text(warm, false));
		Assert.Equal("Dim\t( 05 : -  : - )", Text(dim, false));
		Display.SetColor = false;
	}

	[Fact]
	public void KeyText_TakesOneLetterOnly()
	{
		App.Do(() =>
		{
			// The box is made and typed into on the form's thread, and a failing Assert inside Do
			// reaches the test through Invoke.
			var box = new KeyText();
			Action<char> type = c => App.CallOn(box, "OnKeyPress", new KeyPressEventArgs(c));
			Func<Keys, bool> input = k => (bool)App.CallOn(box, "IsInputKey", k);
			type('1');
			Assert.Equal("", box.Text);
			// A second letter replaces the first, so only C remains, and the Cyrillic letter
			// changes nothing.
			type('b');
			type('c');
			type('Ж');											// a letter of another layout: no key
			Assert.Equal(Keys.C, box.Item);
			// A digit is not an input key, but Delete is, and it clears the key.
			Assert.False(input(Keys.D1));
			Assert.True(input(Keys.Delete));
			Assert.Equal(Keys.None, box.Item);
		});
	}
}
