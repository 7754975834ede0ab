/*
 * Runs a tray-resident window that adjusts a monitor's brightness, contrast and colour temperature
 * through a static Display object. It reacts to global hot keys, the tray icon, the mouse wheel,
 * context menus and keys typed into the form. Global hot keys arrive as WM_HOTKEY messages in
 * WndProc, which dispatches them by id range to HotKeyCall, to direct value setting or to preset
 * switching. An optional editor (list, name box, up-downs and colour combo) edits a list of
 * MonitorMode presets. Options are a set of enabled names plus five Display properties, loaded
 * from and saved to Monitor.ini in the working directory. Monitor setup is retried from a timer
 * until it succeeds, after which Application.Idle runs the periodic work such as value popups and
 * deferred screensaver, blanking or exit actions.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Specialized;

using Microsoft.Win32;


/// <summary>
/// A single form instance: most members are static and reach it through TheForm, which the
/// constructor sets before any control helper runs.
/// </summary>
class MainForm : Form
{
	/// <summary>
	/// A named preset of contrast, brightness and colour temperature with an optional hot key. A
	/// zero contrast or temperature means that value is left untouched when the preset is applied,
	/// and temperature is an index into Display.ColorNames.
	/// </summary>
	class MonitorMode
	{
		public	string	Name;
		public	Keys	HotKey;
		public	int		Contrast, Brightness, Temperature;

		public	MonitorMode (string name) {Name = name;}

		public	MonitorMode (string name, int contrast, int brightness, int temperature)
		{
			Brightness = brightness;
			Contrast = contrast;
			Temperature = temperature;

			Name = name;
		}

		/// <summary>
		/// Copies only the three values; the target keeps its own name and hot key.
		/// </summary>
		public	void		CopyTo		(MonitorMode mode)
		{
			mode.Contrast = Contrast;
			mode.Brightness = Brightness;
			mode.Temperature = Temperature;
		}

		/// <summary>
		/// Compares values only, so presets with different names or keys can be equal; the presets
		/// menu uses this to tick every preset that matches the monitor's current state.
		/// </summary>
		public	bool		Equals		(MonitorMode mode)
		{
			return
				mode.Contrast == Contrast &&
				mode.Brightness == Brightness &&
				mode.Temperature == Temperature;
		}

		public	override string	ToString	() {return ToString (true);}

		/// <summary>
		/// Builds brightness, contrast and colour in that order, joined with " :". Unless full is
		/// set, a brightness the display can't set shows " - ", and a contrast or colour it can't
		/// set is left out; a zero contrast or temperature also prints " - ". Numbers are
		/// right-aligned to three characters with at least two digits, so 5 becomes " 05". A named
		/// preset becomes the name, a tab and the values in parentheses, which is the shape
		/// LoadValues parses back.
		/// </summary>
		public	string			ToString	(bool full)
		{
			string	result = (full || Display.CanSetBrightness) ? string.Format ("{0,3:D2}", Brightness) : " - ";

			if (full || Display.CanSetContrast)
				result = Common.AddNext (result, (SetContrast ? string.Format ("{0,3:D2}", Contrast) : " - "), " :");

			if (full || Display.SetColor)
				result = Common.AddNext (result, (SetTemperature ? string.Format ("{0,5}", Display.ColorNames[Temperature]) : " - "), " :");

			return (Name == null ? result : AddName (result, Name));
		}

		/// <summary>
		/// Ensures a trailing space before the values are wrapped in parentheses, then prefixes the
		/// name and a tab.
		/// </summary>
		public	static string	AddName	(string text, string name)
		{
			if (! text.EndsWith (" "))
				text += " ";

			return name + '\t' + Common.Enclose (text, '(', ')');
		}

		/// <summary>
		/// Brightness is written only when asked for, temperature whenever it is nonzero, and
		/// contrast only when it is nonzero and asked for; callers derive both flags from the
		/// CanContrast and MBrightness options and from menu modifier keys.
		/// </summary>
		public	void	SetValues	(bool contrast, bool brightness)
		{
			Display	display = Display;

			if (brightness)
				display.SetBrightness (Brightness);

			if (SetTemperature)
				display.SetTemperature (Temperature);

			if (SetContrast && contrast)
				display.SetContrast (Contrast);
		}

		public	bool	SetContrast		{get {return Contrast != 0;}}
		public	bool	SetTemperature	{get {return Temperature != 0;}}
	}

	/// <summary>
	/// Names of the enabled boolean options: a name's presence means true, and SetBool keeps each
	/// name at most once.
	/// </summary>
	static	StringCollection	bools = new StringCollection ();
	/// <summary>
	/// Global hot key table. A key's position is both its hot key id offset (0x200 + index) and the
	/// action HotKeyCall runs for it. The order must stay in step with IsToUseHotKey, HotKeyCall
	/// and the blank lines SaveValues writes.
	/// </summary>
	static	Keys[]				hotKeys = new Keys[] {
		Keys.J, Keys.K, Keys.L, Keys.Q, Keys.W, Keys.E, Keys.R,
		Keys.Divide, Keys.Multiply, Keys.Subtract, Keys.Add,
		Keys.Oemplus, Keys.OemMinus, Keys.OemQuestion, Keys.OemQuotes,
		Keys.OemCloseBrackets, Keys.Oemcomma, Keys.OemPeriod};

	static	Display			Display = new Display ();
	/// <summary>
	/// currentMode mirrors the monitor's live values and has no name. quickMode is the preset named
	/// "Quick": the comma hot key fills it and the period hot key applies it.
	/// </summary>
	static	MonitorMode		currentMode = new MonitorMode (null), quickMode;
	static	bool			hidden = true;
	/// <summary>
	/// byWheel scales wheel steps, and a negative value turns the wheel off. addStep is the setStep
	/// index used by hot key value changes, and setMode indexes Modes. setShow holds layout bits (1
	/// editor open, 2 narrow form), and hotMode picks the modifier set for global hot keys.
	/// </summary>
	static	int				byWheel = 1, addStep = 2, setMode, setShow, hotMode;
	/// <summary>
	/// Step sizes indexed by the Step property: no modifier 1, Ctrl 2, Shift 5, Ctrl+Shift 10. The
	/// ini can replace them only with a list of the same length.
	/// </summary>
	static	int[]			setStep = new int[] {1, 2, 5, 10};
	static	ToolTip			toolTip;
	/// <summary>
	/// Description of the display found at the first successful setup; the info hot key compares it
	/// with the current one.
	/// </summary>
	static	string			primary;
	/// <summary>
	/// Drives the setup retries until SetupMonitor succeeds. The timer is then stopped and set to
	/// null, and a null timer is what the rest of the code tests to know that setup is done.
	/// </summary>
	static	System.Windows.Forms.Timer
							timer;
	/// <summary>
	/// Layout cursors: AddControl places left controls at itemLeft moving right, and right controls
	/// so they end at itemRight, moving left. rightLeft keeps the narrow form width and itemsWidth
	/// the full width.
	/// </summary>
	static	int				itemLeft, itemRight, rightLeft, itemsWidth, lineHeight;
	/// <summary>
	/// inUpdate stops CopyValues from re-entering while the list is rebuilt. showItems tells
	/// whether the editor is open, and hasColors is set when any preset sets a temperature.
	/// </summary>
	static	bool			inUpdate, showItems, hasColors;
	static	KeyText			hKey;
	static	TextBox			name;
	static	ListBox			items;
	static	ComboBox		color;
	static	NumericUpDown	udB, udC;
	/// <summary>
	/// The preset whose values the editor shows; CopyValues writes the editor back into it when the
	/// selection moves away.
	/// </summary>
	static	MonitorMode		oldMode;
	static	ArrayList		modes = new ArrayList ();
	static	NotifyIcon		notifyIcon;
	static	int				modeIndex = -1;

	/// <summary>
	/// show is popup text waiting for Application_Idle. monitorOff is a pending action code: 1
	/// screensaver, 2 blank screen, 3 toggle preset hot keys, and values above 10 count down to a
	/// deferred exit or restart.
	/// </summary>
	static	string	show;
	static	int		monitorOff;
	/// <summary>
	/// over stays true once Environment.TickCount has been seen negative. waiting suspends every
	/// hot key except W and E.
	/// </summary>
	static	bool	over, waiting;

	/// <summary>
	/// Only the first nine options get check boxes: the first five on the main line and the next
	/// four beside the editor. IsSetEmpty, IsToUseHotKey, the options menu and OnLoad's check box
	/// loop all depend on this order.
	/// </summary>
	static	string[]	optionNames = new string[] {
		"QuickHotKey", "HKeysHotKey", "DigitHotKey", "ShowOnStart", "AutoStartup",
		"ModesHotKey", "MBrightness", "CanContrast", "Temperature",
		"NModeHotKey", "WorksHotKey",
		"RSignHotKey", "USignHotKey", "SModeHotKey",
		"BlankHotKey", "SaverHotKey", "SInfoHotKey",
		"UsePercents", "WheelIfOver", "NWheelDelta",
		"BOnlyDigits", "RightDigits", "TaskbarIcon", "AsSeparated", "IsModesMenu",
		"TrySetLight", "TryContrast", "TrySetColor"};
	/// <summary>
	/// Copy of the built-in hotKeys, taken before LoadValues overwrites them, used as the fallback
	/// when a configured key can't be registered.
	/// </summary>
	static	Keys[]		defKeys;

	/// <summary>
	/// Turns true at the end of OnLoad and false on final exit. While it is false, option changes
	/// don't touch hot keys, check box events are ignored, and Exit does nothing.
	/// </summary>
	internal	static			bool	made;
	/// <summary>
	/// Starts false and turns true at the first deactivation; after that, activations move focus
	/// and deactivations forget the previous window.
	/// </summary>
	internal	static			bool	done;
	/// <summary>
	/// Foreground window to give focus back to when the form hides.
	/// </summary>
	static		IntPtr				hPrevWindow;
	static		StreamWriter		writer;
	public		static			MainForm	TheForm;

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "PostMessage", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	public static extern int PostMessage (IntPtr hWnd, int msg, IntPtr data, IntPtr plus);

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "RegisterHotKey", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	private static extern bool RegisterHotKey (IntPtr hWnd, int keyID, int mods, Keys vKey);

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "UnregisterHotKey", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	private static extern bool UnregisterHotKey (IntPtr hWnd, int keyID);

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "GetForegroundWindow", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	private static extern IntPtr GetForegroundWindow ();

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SetForegroundWindow", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	private static extern bool SetForegroundWindow (IntPtr hWnd);

	[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "WindowFromPoint", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
	private static extern IntPtr WindowFromPoint (Point point);

	public	static	bool	GetBool	(string name)	{return bools.Contains (name);}

	public	static	void	SetBool	(string name, bool data)
	{
		StringCollection	names = bools;

		if (data)
		{if (! GetBool (name)) names.Add (name);}
		else
			names.Remove (name);
	}

	/// <summary>
	/// Maps a hot key table index to the option that enables its group: 0–2 preset set keys, 3–6
	/// main keys, 7–8 value set select, 9–10 right sign keys, 11–12 upper sign keys, 13 info, 14
	/// screensaver, 15 blank, 16–17 quick preset.
	/// </summary>
	static	bool	IsToUseHotKey	(int index)
	{
		return
			GetBool (index < 3 ? "NModeHotKey" :
				index < 7 ? "WorksHotKey" :
				index < 9 ? "SModeHotKey" :
				index < 11 ? "RSignHotKey" :
				index < 13 ? "USignHotKey" :
				index < 14 ? "SInfoHotKey" :
				index < 15 ? "SaverHotKey" :
				index < 16 ? "BlankHotKey" :
				index < 18 ? "QuickHotKey" : null);
	}

	/// <summary>
	/// Five options live on the Display object instead of in the bools set; every other name is
	/// read from bools.
	/// </summary>
	static	bool	GetOption
	(
		string	name
	)
	{
		return
			name == "UsePercents"   ? Display.Percents :
			name == "Temperature" ? Display.SetColor :
			name == "TrySetLight"   ? Display.TrySetBr :
			name == "TryContrast"   ? Display.TrySetCo :
			name == "TrySetColor"   ? Display.TrySetTe :
			GetBool (name);
	}

	/// <summary>
	/// Stores the option and applies its side effects, then returns data unchanged so callers can
	/// pass it straight to ShowStatus.
	/// </summary>
	static	bool	SetOption
	(
		string	name,
		bool	data
	)
	{
		if (name == "UsePercents")
			Display.Percents = data;
		else if (name == "Temperature")
			Display.SetColor = data;
		else if (name == "TrySetLight")
			Display.TrySetBr = data;
		else if (name == "TryContrast")
			Display.TrySetCo = data;
		else if (name == "TrySetColor")
			Display.TrySetTe = data;
		else
		{
			SetBool (name, data);

			// Re-registration waits for made, because OnLoad registers every key itself after
			// LoadValues has set the options.
			if (made)
			{
				// Each group option re-registers just its slice of the hot key table; the end
				// index is exclusive.
				if (name == "NModeHotKey")
					RegisterHotKeys (0, 3);

				if (name == "WorksHotKey")
					RegisterHotKeys (3, 7);

				if (name == "SModeHotKey")
					RegisterHotKeys (7, 9);

				if (name == "RSignHotKey")
					RegisterHotKeys (9, 11);

				if (name == "USignHotKey")
					RegisterHotKeys (11, 13);

				if (name == "SInfoHotKey")
					RegisterHotKeys (13, 14);

				if (name == "SaverHotKey")
					RegisterHotKeys (14, 15);

				if (name == "BlankHotKey")
					RegisterHotKeys (15, 16);

				if (name == "QuickHotKey")
					RegisterHotKeys (16, 18);

				// -1 stands for the whole table and also enables or disables the QuickHotKey check
				// box.
				if (name == "HKeysHotKey")
					RegisterHotKeys (0, -1);

				if (name == "DigitHotKey" || name == "RightDigits")
					RegisterDigKeys ();

				// force makes each preset's key be registered or dropped again to match the new
				// setting, even though the key itself is unchanged.
				if (name == "ModesHotKey")
				{
					for (int i = 0; i < modes.Count; i ++)
					{
						MonitorMode	mode = (MonitorMode) modes[i];
						RegisterHotKey (mode, mode.HotKey, true);
					}
				}

				if (name == "TaskbarIcon" && notifyIcon != null)
					notifyIcon.Visible = data;
			}

			// The Run key entry is also written while loading, so it first follows the ini file
			// until OnLoad reads the registry back. When Program.Removable is set, it is never
			// touched.
			if (name == "AutoStartup" && ! Program.Removable)
			{
				RegistryKey	rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);

				if (data)
					rk.SetValue ("MonitorPlus", Application.ExecutablePath + " /run");
				else
					rk.DeleteValue ("MonitorPlus");

				rk.Close ();
			}
		}

		return data;
	}

	/// <summary>
	/// True for the last option of each group. SaveValues writes a blank line after it, and the
	/// options menu puts a separator before the next item.
	/// </summary>
	static	bool	IsSetEmpty (int index)
	{
		switch (index)
		{
			case  4: //"AutoStartup"
			case  8: //"Temperature"
			case 10: //"WorksHotKey"
			case 13: //"SModeHotKey"
			case 16: //"SInfoHotKey"
			case 19: //"NWheelDelta"
			case 21: //"RightDigits"
			case 24: //"IsModesMenu"

				return true;
		}

		return false;
	}

	/// <summary>
	/// Opens the physical monitor (during init an already open one is reused), reads its
	/// capabilities, and refreshes the shown values and which value check boxes are enabled. On the
	/// init path, used by the timer retry, success stops the timer, sets it to null and moves
	/// Application_Idle onto Application.Idle. A non-init call (Ctrl+D, or a double-click with
	/// Ctrl) passes a window handle to SetPhysicalMonitor and shows a wait cursor.
	/// </summary>
	void	SetupMonitor	(IntPtr hWnd, bool init)
	{
		// Local flag that shadows the static done and records whether capabilities were read.
		bool	done = false;

		Display	display = Display;

		if (! init)
			Cursor.Current = Cursors.WaitCursor;

		if (init && display.IsOpen || display.SetPhysicalMonitor (hWnd))
		{
			if (primary == null && init)
				primary = display.Description;

			if (done = display.GetCapabilities ())
			{
				// Waits 200 ms after the capability query before reading values back.
				System.Threading.Thread.Sleep (200);
				SetCurrentValues ();

				if (! init)
					SetCaption (display.Description);

				GetCheckBox ("Temperature").Enabled = display.CanSetColor;
				GetCheckBox ("CanContrast")	.Enabled = display.CanSetContrast;
				GetCheckBox ("MBrightness")	.Enabled = display.CanSetBrightness;
			}
		}

		if (! init)
		{
			Cursor.Current = Cursors.Arrow;
			return;
		}

		// Drops any popup text queued before setup finished, such as the empty text ShowValue
		// queues.
		show = null;

		System.Windows.Forms.Timer	t = timer;

		if (done)
		{
			t.Stop ();

			timer = null;

			// From now on the periodic work runs whenever the message loop goes idle instead of
			// every 4096 ms.
			Application.Idle += new EventHandler (Application_Idle);
		}
	}

	/// <summary>
	/// Builds the fixed main line: option check boxes on the right, the five buttons and the
	/// current value label from the left, and a hidden zero-size check box kept in Tag as the focus
	/// target. Sizes switch to a larger set when the default font is taller than 14 pixels, for
	/// example 216 and 330 instead of 196 and 300 for the editor column and the full width.
	/// </summary>
	public	MainForm ()
	{
		TheForm = this;

		ShowIcon		= false;
		MinimizeBox		= false;
		MaximizeBox		= false;
		ShowInTaskbar	= false;

		// PreviousWindow reads TheForm.Handle, so this call also creates the window handle.
		if (! Program.WaitSetup)
			PreviousWindow (true);

		bool		isSmaller = Control.DefaultFont.Height > 14;
		int			fontHeight = isSmaller ? 9 : 10;

		lineHeight = isSmaller ? 32 : 26;

		int	left = isSmaller ? 216 : 196;
		int	width = isSmaller ? 330 : 300;

		itemLeft = rightLeft = left;
		itemsWidth = itemRight = width;

		Font = new Font ("Arial", fontHeight);
		Font	fontN = new Font ("Lucida Console", fontHeight);

		toolTip = new ToolTip (); toolTip.ShowAlways = true;

		int	index = 0;

		// index counts only the boxes created. The first five are shown and placed from the right;
		// the next four are hidden and placed from the left until the editor opens.
		foreach (string name in optionNames)
		{
			if (index < 9)
			{
				CheckBox	box = new CheckBox ();

				box.Width = box.Height = box.Height - (isSmaller ? 3 : 5);

				AddControl (box, name, ! (box.Visible = index < 5));

				box.CheckedChanged += new EventHandler (CheckedChanged);

				box.Top += 1;

				index ++;
			}

			// Defaults before LoadValues: every option is on except AutoStartup and RightDigits.
			SetBool (name, name != "AutoStartup" && name != "RightDigits");
		}

		itemLeft = 6;

		string[]	texts = new string[] {"Sub", "Add", "Set", "For", "App"};

		foreach (string text in texts)
		{
			Button	button = new Button ();

			button.Font = fontN;

			button.Click += new EventHandler (Button_Clicked);

			button.Text = GetString ("Text_" + text);
			// Setting the width equal to the height makes the buttons square.
			button.Width = button.Height = button.Height - (isSmaller ? -1 : 3);

			// App starts hidden and placed from the right; ShowModeItems later moves it to the
			// editor's right edge.
			AddControl (button, text, button.Visible = (text != "App"));
		}

		Control	label = new Label ();

		AddControl (label, "Cur", true);

		((Label) label).TextAlign = ContentAlignment.MiddleLeft;

		((Label) label).DoubleClick   += new EventHandler (Label_DoubleClick);
		((Label) label).MouseClick += new MouseEventHandler (Label_MouseClick);

		// Zero-size check box kept in Tag; SetFocus gives it focus when the editor is closed, so
		// keys still reach ProcessDialogKey.
		CheckBox	hBox = new CheckBox (); Tag = hBox; hBox.Parent = this; hBox.Size = Size.Empty;

		StartPosition	= FormStartPosition.Manual;
		FormBorderStyle	= isSmaller ? FormBorderStyle.FixedSingle : FormBorderStyle.FixedToolWindow;
	}

	/// <summary>
	/// Finds only controls that SetToolTip has named, which happens only when an InHelp_ text
	/// exists for that name.
	/// </summary>
	public	static	CheckBox	GetCheckBox	(string name)
	{
		return TheForm.Controls[name] as CheckBox;
	}

	/// <summary>
	/// The form starts transparent; ShowWindow makes it opaque when it is shown.
	/// </summary>
	protected override void OnHandleCreated (EventArgs ea)
	{
		base.OnHandleCreated (ea);

		IsHidden = true;
	}

	/// <summary>
	/// Loads settings, creates the tray icon, registers hot keys, seeds default presets, syncs the
	/// check boxes and starts the setup retries. made is set last, so the option changes made here
	/// don't trigger SetOption's re-registration.
	/// </summary>
	protected override void OnLoad (EventArgs ea)
	{
		defKeys = (Keys[]) hotKeys.Clone ();

		LoadValues ();

		base.OnLoad (ea);

		IsHidden = true;

		NotifyIcon	icon = notifyIcon = new NotifyIcon ();

		icon.Icon = new Icon (GetType (), "Monitor.ico");
		icon.Visible = GetBool ("TaskbarIcon");

		icon.MouseClick += new MouseEventHandler (Icon_MouseClick);

		RegisterDigKeys ();
		RegisterHotKeys (0, -1);

		if (modes.Count == 0)
		{
			// Arguments are contrast and then brightness: Text has contrast 50, brightness 30 and
			// no temperature.
			AddMode ("Text",	Keys.T, 50, 30, 0);
			AddMode ("Web",		Keys.I, 50, 40, 0);
			AddMode ("Game",	Keys.G, 70, 70, 0);
			AddMode ("Photos",	Keys.P, 50, 50, 0);
			AddMode ("Cinema",	Keys.C, 60, 30, 0);
			AddMode ("Video",	Keys.V, 60, 60, 0);
			AddMode ("User",	Keys.U, 50, 20, 0);
		}

		// A Quick preset always exists; when it is added here, it is last in the list.
		if (quickMode == null)
			AddMode ("Quick", Keys.None, 90, 50, 0);

		RegistryKey	rk = Registry.CurrentUser.OpenSubKey ("Software\\Microsoft\\Windows\\CurrentVersion\\Run", false);

		// AutoStartup follows whether the Run key holds the program's entry, overriding the ini
		// value.
		SetBool ("AutoStartup", Array.IndexOf (rk.GetValueNames (), "MonitorPlus") >= 0);

		rk.Close ();

		foreach (string name in optionNames)
		{
			CheckBox	box = GetCheckBox (name);

			// Stops at the first option without a check box, which is the tenth name given the
			// constructor's order.
			if (box == null) break;

			box.Checked = GetOption (name);

			if (name == "AutoStartup")
				box.Enabled = ! Program.Removable;
		}

		SetFormLocation (0);

		// Retries SetupMonitor through Application_Idle every 4096 ms until it succeeds.
		System.Windows.Forms.Timer	t = timer = new System.Windows.Forms.Timer ();

		t.Tick += new EventHandler (Application_Idle);
		t.Interval = 4096;
		t.Start ();

		// Unless Program.WaitSetup is set, the first attempt runs now instead of after the first
		// tick.
		if (! Program.WaitSetup)
			Application_Idle (null, null);

		made = true;
	}

	/// <summary>
	/// The first deactivation only sets done; each later one forgets the remembered previous
	/// window, so hiding won't refocus it.
	/// </summary>
	protected override void OnDeactivate (EventArgs ea)
	{
		base.OnDeactivate (ea);

		if (done) hPrevWindow = IntPtr.Zero;

		done = true;
	}

	protected override void OnActivated (EventArgs ea)
	{
		base.OnActivated (ea);

		// After the first deactivation, each activation moves focus to the list or to the hidden
		// check box.
		if (done) SetFocus ();
	}

	/// <summary>
	/// Left controls advance itemLeft by their width, plus 4 pixels after a button. Right controls
	/// decrease itemRight first and are then aligned to it.
	/// </summary>
	private	static	void	AddControl (Control control, string name, bool left)
	{
		SetToolTip (control, name);
		SetControl (control);

		if (left)
		{
			control.Left = itemLeft; itemLeft += control.Width;

			if (control is Button) itemLeft += 4;
		}
		else
			control.Left = itemRight -= control.Width;
	}

	/// <summary>
	/// Centres the control vertically in lineHeight, with an odd spare pixel above: a spare of 7
	/// gives top 4.
	/// </summary>
	private	static	void	SetControl (Control control)
	{
		int	space = lineHeight - control.Height;

		control.Top = space / 2 + (space % 2);
	}

	/// <summary>
	/// Also parents the control to the form, which every caller relies on.
	/// </summary>
	private	static	void	SetToolTip (Control control, string name)
	{
		string	tip = GetString ("InHelp_" + name);

		if (tip == null)
			tip = name;
		else
			control.Name = name;

		control.Parent = TheForm;

		toolTip.SetToolTip (control, tip);
	}

	/// <summary>
	/// Toggles the preset editor below the main line and builds its controls on first use. The list
	/// goes on the left; the column starting at rightLeft holds the name box with the hot key
	/// field, the brightness and contrast up-downs, and the colour combo aligned to the list's
	/// bottom. Toggling swaps which check boxes are visible (0–4 without the editor, 5–8 with it)
	/// and resizes through SetFormLocation(1).
	/// </summary>
	void	ShowModeItems ()
	{
		if (items == null)
		{
			ListBox		list;	SetToolTip (list	= new ListBox (), "List");

			list.Left = 6; list.Top = lineHeight + 4; list.MouseDoubleClick += new MouseEventHandler (List_DoubleClick);

			list.SelectedIndexChanged += new EventHandler (SelectedIndexChanged);

			int	right = itemsWidth - 6;
			int	left = rightLeft;
			int	width = right - left;

			TextBox			werkey;	SetToolTip (werkey	= new TextBox (), "Name");
			KeyText			kKey;	SetToolTip (kKey	= new KeyText (), "HKey");

			kKey.Top = werkey.Top = list.Top; kKey.Width = 24; werkey.Width = width - 24 - 6;

			werkey.Left = left; kKey.Left = werkey.Right + 6;

			NumericUpDown	udB;	SetToolTip (udB		= new NumericUpDown (), "Brightness");
			NumericUpDown	udC;	SetToolTip (udC	= new NumericUpDown (), "Contrast");

			udC.TextAlign = udB.TextAlign = HorizontalAlignment.Center;

			udB.Top = udC.Top = werkey.Bottom + 6;
			udB.Width = udC.Width = (width - 6) / 2;
			udB.Left = left; udC.Left = right - udC.Width;

			ComboBox		combo;	SetToolTip (combo	= new ComboBox (), "Color");
			combo.Left = left;	combo.Width = width;

			foreach (string name in Display.ColorNames) combo.Items.Add (name);

			MainForm.udB = udB;
			MainForm.hKey = kKey;
			MainForm.color = combo;
			MainForm.name = werkey;
			MainForm.udC = udC;
			MainForm.items = list;

			combo.MaxDropDownItems = 9;
			combo.SelectedIndex = 0;

			// Filling the list selects an item, which fires SelectedIndexChanged and loads that
			// preset into the editor, so the static control fields must already be assigned.
			SetModeItems (modeIndex > 0 ? modeIndex : 0);

			combo.Top = list.Bottom - combo.Height;

			Control	apply = Controls["App"];	apply.Left = right - apply.Width;
		}

		// The form stays transparent during relayout and becomes visible afterwards only once made
		// is set.
		IsHidden	= true;
		Control		app = this.Controls["App"];

		SetCaption (null); app.Visible = showItems = ! showItems;

		for (int i = 0; i < 9; i ++)
			GetCheckBox (optionNames[i]).Visible = (i > 4) == showItems;

		SetFormLocation	(1);

		IsHidden = ! made;
	}

	/// <summary>
	/// Refills the list with every preset, recomputes hasColors and selects the given index, where
	/// -1 means the quick preset.
	/// </summary>
	static	void	SetModeItems (int selected)
	{
		ListBox	box = items;

		if (box != null)
		{
			hasColors = false;

			box.BeginUpdate (); box.Items.Clear ();

			for (int i = 0; i < modes.Count; i ++)
			{
				MonitorMode	mode = (MonitorMode) modes[i];

				box.Items.Add (mode);

				if (mode.SetTemperature)
					hasColors = true;
			}

			SelectIndex (selected);

			box.EndUpdate ();
		}
	}

	static	void	SelectIndex (int index)
	{
		ListBox	box = items;

		if (index == -1) index = modes.IndexOf (quickMode);

		if (box != null && index >= 0 && index < box.Items.Count && box.SelectedIndex != index)
			box.SelectedIndex = index;
	}

	/// <summary>
	/// Saves the editor into the previously selected preset, then loads the newly selected one.
	/// </summary>
	static	void	SelectedIndexChanged	(object sender, EventArgs ea)
	{
		MonitorMode	mode = (MonitorMode) items.SelectedItem;

		CopyValues (oldMode, mode); oldMode = mode;
		modeIndex = items.SelectedIndex;
	}

	static	void	List_DoubleClick	(object sender, MouseEventArgs ea)
	{
		if (ea.Button == MouseButtons.Left)
			SwitchToMode (modeIndex, false);
	}

	/// <summary>
	/// With oldMode, reads the editor and re-registers the preset's hot key from the key field.
	/// Only if the name or a value changed does it write them back and rebuild the list under
	/// inUpdate, so the selection event this causes doesn't recurse. With newMode, loads its values
	/// into the editor; a null name (the current values) leaves the name box as it was.
	/// </summary>
	static	void	CopyValues	(MonitorMode oldMode, MonitorMode newMode)
	{
		if (inUpdate) return;

		string		Name;

		if (oldMode != null)
		{
			Name = name.Text;

			int	contrast, brightness, color;
			GetValues (out contrast, out brightness, out color);
			RegisterHotKey (oldMode, hKey.Item, false);

			if ((Name != oldMode.Name) ||
				(oldMode.Contrast != contrast) ||
				oldMode.Brightness != brightness || oldMode.Temperature != color)
			{
				inUpdate = true;

				oldMode.Temperature = color;
				oldMode.Brightness = brightness;
				oldMode.Contrast = contrast;
				oldMode.Name = Name;

				SetModeItems (items.SelectedIndex);

				inUpdate = false;
			}
		}

		if (newMode != null)
		{
			color.SelectedIndex = newMode.Temperature;
			udB	.Value = newMode.Brightness;
			udC	.Value = newMode.Contrast;
			hKey.Item = newMode.HotKey;

			if ((Name = newMode.Name) != null)
				name.Text = Name;
		}
	}

	/// <summary>
	/// Ctrl loads the editor from the current monitor values, or from the selected preset with
	/// Shift, without saving. Shift alone stores the editor into the selected preset. Otherwise the
	/// editor values are sent to the display, skipping any that are zero.
	/// </summary>
	static	void	ApplySelected	()
	{
		MonitorMode	selected = (MonitorMode) items.SelectedItem;
		bool		S = Common.IsShift;

		if (Common.IsControl)
			CopyValues (null, S ? selected : currentMode);
		else
		if (S)
			CopyValues (selected, null);
		else
		{
			int			contrast, brightness, color;
			Display	display = Display;

			GetValues (out contrast, out brightness, out color);

			if (color      != 0) display.SetTemperature (color     );
			if (brightness != 0) display.SetBrightness (brightness);
			if (contrast   != 0) display.SetContrast	 (contrast  );

			SetCurrentValues (); SetCaption (null);
		}
	}

	static	void	GetValues	(out int contrast, out int brightness, out int temperature)
	{
		// The temperature is the combo index, matching the ColorNames position that presets store.
		temperature = color.SelectedIndex;
		brightness = (int) udB.Value;
		contrast = (int) udC.Value;
	}

	/// <summary>
	/// inCase 0 lays out the form at startup from the stored setShow bits. Any other value, once
	/// made is set, flips bit inCase (1 editor, 2 narrow) and recomputes the size. The narrow width
	/// is rightLeft, 30 less when no preset or option uses colour (196 − 30 = 166 at the normal
	/// font). The height covers the list when the editor is open, otherwise one line.
	/// </summary>
	void	SetFormLocation	(int inCase)
	{
		if (inCase == 0)
		{
			// Before made, setShow isn't toggled, so these calls follow the saved bits without
			// changing them.
			if ((setShow & 1) != 0)
				ShowModeItems ();
			else
				SetFormLocation (2);

			return;
		}

		if (made) setShow ^= inCase;

		ListBox	list		= items;
		bool	isItems	= showItems;

		bool	isValue	= (setShow & 2) != 0;
		int		width	= rightLeft - ((isValue && ! hasColors && ! Display.SetColor) ? 30 : 0);

		if (isItems) list.Width = width - list.Left - 6;

		ClientSize = new Size (isValue ? width : itemsWidth, isItems ? list.Bottom + 6 : lineHeight);

		if (made && isItems)
			Common.Location	(this);
		else
			Common.Location	(this, Size);

		if (made) SetFocus ();
	}

	/// <summary>
	/// Queues text for Application_Idle to pop up. While setup is still pending, an empty text is
	/// queued and Application_Idle runs once, so a setup attempt comes before the real text is
	/// queued.
	/// </summary>
	static	void	ShowValue	(string data)
	{
		if (data == null) return;

		// The lock serializes with Application_Idle's use of show and timer.
		lock (TheForm)
		{
			if (timer != null) {show = ""; TheForm.Application_Idle (null, null);}

			show = data.Replace ('\t', ' ');
		}
	}

	/// <summary>
	/// Runs from the timer until setup succeeds and from Application.Idle afterwards. It pops up
	/// queued text when the form isn't uppermost, then carries out a pending monitorOff action and
	/// resets the code to zero.
	/// </summary>
	void	Application_Idle	(object sender, EventArgs ea)
	{
		lock (TheForm)
		{
			if (timer != null)
			{
				SetupMonitor (IntPtr.Zero, true);

				// A timer that has just become null means this call completed setup: show the form
				// if ShowOnStart is set, else announce the current value set unless a popup is
				// already queued.
				if (timer == null)
				if (GetBool ("ShowOnStart"))
					ShowWindow (true);
				else
				if (show == null)
					SetMode (setMode);
			}

			if (show != null)
			{if (IsHidden) ValueForm.ShowValue (show); show = null;}

			int	mOff = monitorOff;

			if (mOff != 0)
			{
				// Codes above 10 count down by 2, with a 200 ms sleep per pass. 25 reaches 11
				// after seven passes and restarts through Exit(4); 24 reaches 12 and exits through
				// Exit(0), which saves first.
				if (mOff > 10)
				{
					if (mOff < 13) Exit (mOff % 2 != 0 ? 4 : 0);
					else {monitorOff = mOff - 2; System.Threading.Thread.Sleep (200);}

					return;
				}

				GetCurrentValues ();

				if (mOff == 3)
				{
					CheckBox	x = GetCheckBox ("ModesHotKey");

					x.Checked = ! x.Checked;
				}
				else
				{
					bool	saver = mOff == 1;	System.Threading.Thread.Sleep (333);

					// Broadcasts WM_SYSCOMMAND to all top-level windows (0xFFFF) after a 333 ms
					// pause: SC_SCREENSAVE for code 1, or SC_MONITORPOWER with 2 (off) for code 2.
					PostMessage (new IntPtr (0xFFFF), 0x112, new IntPtr (saver ? 0xF140 : 0xF170), new IntPtr (saver ? 0 : 2));
				}

				monitorOff = 0;
			}
		}
	}

	/// <summary>
	/// Sub and Add change the current value by setStep[Step]; Alt moves one size higher when the
	/// first size is 1 and the index is below 3. Set cycles the value set, backwards with Shift.
	/// For hides with Alt; otherwise it toggles the editor unless only Shift is held, and with
	/// Shift it toggles the narrow width. App applies the editor.
	/// </summary>
	private	void	Button_Clicked	(object sender, EventArgs ea)
	{
		bool	alt		= Common.IsAlt;
		bool	shift	= Common.IsShift;
		string	name	= ((Button) sender).Name;

		if (name == "App")
			ApplySelected ();
		else
		if (name == "Set")
			SetMode (setMode + Plus (shift));
		else
		if (name == "For")
			if (alt)
				ShowWindow (false);
			else
			{
				if (! shift || Common.IsControl)
					ShowModeItems ();

				if (shift)
					SetFormLocation (2);
			}
		else
		{
			int	step = Step;

			if (alt && setStep[0] == 1 && step < 3) step ++;

			SetNewValue (name == "Sub", step);
		}

		SetFocus ();
	}

	void	CheckedChanged	(object sender, EventArgs ea)
	{
		// Ignored until made is set, because OnLoad sets Checked from the stored options.
		if (! made) return;

		CheckBox	box = (CheckBox) sender;
		string		name = box.Name;

		ShowStatus (name, SetOption (name, box.Checked));
		SetFocus ();
	}

	/// <summary>
	/// A left click with no modifier toggles the window. Alt queues the screensaver, or blanking
	/// with Ctrl. Other modifiers exit through Exit(3), which restarts when Shift is held. A right
	/// click opens the context menu.
	/// </summary>
	private	void	Icon_MouseClick	(object sender, MouseEventArgs ea)
	{
		if (ea.Button == MouseButtons.Left)
		{
			if (Common.IsNone)
				ShowWindow (IsHidden);
			else
			if (Common.IsAlt)
				monitorOff = Common.IsControl ? 2 : 1;
			else
				Exit (3);
		}

		if (ea.Button == MouseButtons.Right) {SelectForMode (true, true, false); SetCurrentValues ();}
	}

	protected override void OnClosing	(System.ComponentModel.CancelEventArgs ea)
	{
		Exit (1);

		base.OnClosing (ea);
	}

	protected override void OnMove		(EventArgs ea)
	{
		if (Common.IsNone) Common.Location (this);
	}

	/// <summary>
	/// Without Alt, the wheel step is (1 + Step) × byWheel passed as a negative size: Shift with
	/// byWheel 1 sends −3, which SetNewValue reads as 3. With Alt, byWheel is ignored and setStep
	/// is used, one index higher when possible. sub is true when (Delta &lt; 0) equals NWheelDelta.
	/// Nothing happens while hidden, with a negative byWheel, in the editor when the step is 0, or,
	/// with WheelIfOver on, when the cursor is outside the form.
	/// </summary>
	protected override void OnMouseWheel(MouseEventArgs ea)
	{
		int	step = Step, by = byWheel;

		if (Common.IsAlt)
		{
			by = 0;

			if (setStep[0] == 1 && step < 3) step ++;
		}

		if (showItems && step <= 0) return;

		if (by >= 0 && ! hidden)
		if (! GetBool ("WheelIfOver") || Bounds.Contains (Control.MousePosition))
			SetNewValue (((ea.Delta < 0) == GetBool ("NWheelDelta")), by == 0 ? step : (-(1 + step) * by));
	}

	/// <summary>
	/// Runs the action for a hot key table index; the branch comments name the built-in keys. Text
	/// set by a branch is also popped up through ShowValue at the end.
	/// </summary>
	private	void	HotKeyCall	(int index)
	{
		int		step = addStep;
		string	text = null;

		MonitorMode	current = currentMode;
		MonitorMode	quick = quickMode;

		if (index < 3)	//	JKL
			SetMode (index);
		else
		if (index == 3)	//	Q
			Exit (2);
		else
		if (index == 4)	//	W
			ShowWindow (IsHidden);
		else
		if (index == 5)	//	E
		{
			// While waiting, WndProc ignores every hot key but W and E.
			if (waiting = ! waiting)
				text = Waiting;
			else
				SetNewCaption (SetCurrentValues ());

			SetCaption (null);
		}
		else
		if (index == 6)	//	R
			SelectForMode (false, false, GetBool ("DigitHotKey"));
		else
		if (index < 9)	//	/*
			SetMode (setMode + Plus (index == 7));
		else
		if (index < 11)	//	-+
			SetNewValue (index == 9, step);
		else
		if (index < 14)	//	=-/
		{
			// The first two sign keys cycle addStep through 0–3 with wrap-around (0 − 1 gives 3);
			// the third only reports. All three show the value set and the step size.
			bool	up;

			if (up = index < 13)
			{
				step = (step + Plus (index == 12));
				if (step < 0) step = 3;	if (step > 3) step = 0;
				addStep = step;
			}

			text = Common.AddNext (Modes[setMode], setStep[step], ". ± ");

			if (! up)
			{
				// With Caps Lock on, shows the current time and the system start time, computed as
				// now minus Environment.TickCount milliseconds. Once TickCount has been negative,
				// that subtraction no longer gives the start, and "… …" is shown from then on.
				if (Console.CapsLock)
				{
					string	cap = "…"; DateTime	now = DateTime.Now; int	ticks = Environment.TickCount;

					if ((over = (over || ticks < 0)))
						cap = "… …";
					else
					{
						DateTime	then = now - System.TimeSpan.FromMilliseconds (ticks);

						cap = Common.AddNext (then.ToShortTimeString (), then.ToShortDateString (), "  ");
					}

					text = Common.AddNext (now.ToShortTimeString (), cap, " … ");
				}
				else
				{
					text = Common.AddNext (text, current.ToString (false), ". ");

					// When the form is hidden or not narrow, and the display differs from the one
					// found at start, its description is put in front. Common.Substring gets the
					// position of the second space, or else the first, or else the full length.
					if (hidden || (setShow & 2) == 0)
					{
						string	now;

						if (primary != (now = Display.Description))
						{
							int	x = now.IndexOf (' ');
							int	y = x > 0 ? now.IndexOf (' ', x + 1) : 0;

							text = Common.AddNext (Common.Substring (now, y > 0 ? y : (x > 0 ? x : now.Length)), text, "  ");
						}
					}
				}
			}

			SetCaption (text);
		}
		else
		if (index < 16)	//	']
			monitorOff = index - 13;
		else
		if (index < 18)	//	,.
		{
			// Comma stores the current monitor values into the quick preset. Period applies the
			// quick preset, but only when it sets a contrast.
			if (index == 16)	//	,
			{
				current.CopyTo (quick);
				SetModeItems (-1);
			}
			else
			if (quick.SetContrast) quick.SetValues (true, true);

			SetNewCaption (quick.ToString (false));
		}

		ShowValue (text);
	}

	/// <summary>
	/// Handles WM_HOTKEY (0x312). Ids from 0x200 are hot key table entries, ids from 0x100 are
	/// digit keys, and lower ids are preset list indices. Any exception from the action is
	/// discarded.
	/// </summary>
	protected override void WndProc (ref Message msg)
	{
		int	X = msg.Msg;

		if (X == 0x312)
		{
			int	key = msg.WParam.ToInt32 ();
			// For example, id 0x205 gives num 5 (the E action), id 0x103 sets value 3, and id 2
			// applies the third preset.
			int	num = key - 512;

			if (! waiting || num == 4 || num == 5)
				try
				{
					// A hot key that arrives before setup completes first retries the setup.
					if (timer != null)
						SetupMonitor (IntPtr.Zero, true);

					if (num >= 0)
						HotKeyCall (num);
					else
					if (key >= 256)
						SetNewValue (key - 256);
					else
						SwitchToMode (key, false);
				}
				catch {}
		}

		base.WndProc (ref msg);
	}

	/// <summary>
	/// Handles keys while the form has focus, except unmodified keys typed into the name box with
	/// the editor open. Escape hides. Return with no modifier repositions; with Alt it toggles the
	/// window or, in the editor, applies the selected preset; Ctrl toggles the editor and Shift the
	/// narrow width. Anything unhandled goes to the base class.
	/// </summary>
	protected	override	bool	ProcessDialogKey	(Keys keyData)
	{
		Keys	mod  = keyData & Keys.Modifiers;
		Keys	sign = keyData & Keys.KeyCode;

		bool	isItems = showItems;

		string	file = null;
		bool	shift	= Common.IsShift;
		bool	ctrl	= Common.IsControl;
		bool	none	= (mod == Keys.None);
		bool	alt		= (mod == Keys.Alt);

		if (! none || ! isItems || ! name.Focused)
		{
			// The sense is opposite to SetFormLocation's: here true means the wide layout, where
			// letter toggles and Alt hot key capture work.
			bool	isValue = (setShow & 2) == 0;

			if (sign == Keys.Escape)
			{
				ShowWindow (false);
				return true;
			}

			if (sign == Keys.Return)
			{
				if (none) Common.Location (this, Size);

				if (alt)
				if (! isItems)
					ShowWindow (hidden);
				else
					SwitchToMode (modeIndex, false);

				if (ctrl) ShowModeItems ();
				if (shift) SetFormLocation (2);

				return true;
			}

			bool	isApps = (sign == Keys.Apps);

			if (isApps || sign == Keys.Space)
			{
				// Space applies the editor only when it is open in the wide layout without Alt;
				// otherwise, and always for the Apps key, the context menu opens.
				if (isApps || alt || ! isItems || ! isValue)
					SelectForMode (false, true, false);
				else
					ApplySelected ();

				return true;
			}

			if (sign > Keys.Space)
			{
				if (sign == Keys.F4)
				{
					Exit (1);
					return true;
				}

				if (sign == Keys.Subtract || sign == Keys.Add)
				{
					SetNewValue (sign == Keys.Subtract, Step); return true;
				}

				bool	isDown	= sign == Keys.Down;
				bool	isUp	= sign == Keys.Up;

				if (! isItems)
					if (isDown || isUp)
					{SetNewValue (isDown, Step); return true;}

				if (sign == Keys.F2)
				{
					// F2 saves first when Ctrl or Shift is held, then opens the ini file through
					// the shared file opening at the end.
					if (Step != 0) SaveValues ();	file = "Monitor.ini";
				}

				if (shift)
				if (sign == Keys.B || sign == Keys.D) {ToggleOption ("BOnlyDigits"); return true;}

				if (none)
				{
					switch (sign)
					{
						// F1 opens the help text for the current language, F10 a mail link and F3
						// the program folder.
						case Keys.F1	: file = string.Format ("Monitor ({0}).txt", Program.InRussian ? "Rus" : "Eng"); break;
						case Keys.F10	: file = "mailto:author@monitor-plus.example?subject=Monitor Plus"; break;
						case Keys.F3	: file = Application.StartupPath; break;
						case Keys.F5	: // Screensaver
						case Keys.F6	: // Blank screen

							// F5 gives code 1 and F6 code 2.
							monitorOff = (int) (sign - Keys.F5 + 1);

							return true;
					}

					if (isValue)
					{
						string	name;

						// Without the editor, letters toggle main-line options; with it, they
						// toggle editor options. A disabled check box takes the key without
						// changing.
						if (! isItems)
							switch (sign)
							{
								case Keys.S	: name = "ShowOnStart";	break;
								case Keys.A	: name = "AutoStartup";	break;

								case Keys.Q	: name = "QuickHotKey";	break;
								case Keys.H	: name = "HKeysHotKey";	break;
								case Keys.D	: name = "DigitHotKey";	break;

								default:	name = null;	break;
							}
						else
							switch (sign)
							{
								case Keys.M	: name = "ModesHotKey";	break;

								case Keys.T	: name = "Temperature";	break;
								case Keys.C	: name = "CanContrast";	break;
								case Keys.B	: name = "MBrightness";	break;

								default:	name = null;	break;
							}

						if (name != null)
						{
							CheckBox	box = GetCheckBox (name);

							if (box.Enabled)
								box.Checked = ! box.Checked;

							return true;
						}
					}
				}

				// Alt+Up or Alt+Down moves the list selection unless the colour combo has focus.
				if (alt && isItems && (isUp || isDown) && ActiveControl != color)
					{SelectIndex (items.SelectedIndex + Plus (isUp)); return true;}

				// In the wide editor, Alt with any key KeyText accepts sets the preset's hot key
				// field.
				if (alt && isItems && isValue && KeyText.IsValid (sign))
					{hKey.Item = sign; return true;}
				
				if (mod == Keys.Control)
				{
					// Ctrl with a top-row or number-pad digit sets a value directly: Ctrl+7 and
					// Ctrl+NumPad7 both pass 7.
					int	num = ((sign >= Keys.D0 && sign <= Keys.D9) ? sign - Keys.D0 : (sign >= Keys.NumPad0 && sign <= Keys.NumPad9) ? sign - Keys.NumPad0 : - 1);

					if (num >= 0)
						{SetNewValue (num); return true;}

					if (sign == Keys.D)
						{SetupMonitor (Handle, false); return true;}

					// Ctrl with any key from the hot key table runs the same action as that global
					// hot key.
					int	index = Array.IndexOf (hotKeys, sign);

					if (index >= 0)
						{HotKeyCall (index); return true;}
				}
			}

			if (file != null) {Program.OpenProcess (file); return true;}
		}

		return base.ProcessDialogKey (keyData);
	}

	/// <summary>
	/// Index into setStep from the held modifiers: Ctrl adds 1 and Shift adds 2, so Ctrl+Shift
	/// gives 3.
	/// </summary>
	static			int				Step
	{
		get
		{
			int	result = 0;	if (Common.IsControl) result ++;	if (Common.IsShift) result += 2;

			return result;
		}
	}

	/// <summary>
	/// The getter treats the form as hidden when the window under a point 2 pixels inside its
	/// top-left corner is not the form. The setter makes the form fully transparent or fully
	/// opaque.
	/// </summary>
	bool	IsHidden
	{
		get
		{
			return WindowFromPoint (Location + new Size (2, 2)) != Handle;
		}

		set
		{
			Opacity = ((AllowTransparency = value) ? 0 : 1);
		}
	}

	/// <summary>
	/// Acts only when the requested state differs from the current one, or before made. Showing
	/// remembers the previous foreground window, refreshes the values and repositions; hiding gives
	/// focus back. A show request always activates the form.
	/// </summary>
	public void ShowWindow (bool show)
	{
		if (! made || hidden == show)
		{
			hidden = ! show;	PreviousWindow (show);

			if (show)
			{
				SetCurrentValues ();

				Common.Location	(this);
			}

			SetCaption (null);	IsHidden = hidden; Visible = show; TopMost = show;
		}

		if (show) Activate ();
	}

	/// <summary>
	/// When showing, remembers the foreground window once, never the form itself. When hiding,
	/// refocuses it unless it is already in front, then forgets it.
	/// </summary>
	private static void PreviousWindow (bool show)
	{
		IntPtr	current = GetForegroundWindow ();
		IntPtr	mHandle = TheForm.Handle;
		IntPtr	xHandle = hPrevWindow;
		bool	no = xHandle == IntPtr.Zero;

		if (show)
		{if (no && current != mHandle) xHandle = current;}
		else
		if (! no && xHandle != current) {SetForegroundWindow (xHandle); xHandle = IntPtr.Zero;}

		hPrevWindow = xHandle;
	}

	private	void	SetFocus ()
	{
		if (showItems)
			items.Focus ();
		else
			((Control) Tag).Focus ();
	}

	/// <summary>
	/// kind 1 comes from closing or F4, 2 from the Q hot key, 3 from the tray icon, and 4 or 0 from
	/// the deferred countdown. Shift with an odd kind, or kind 4, means restart. The tray icon is
	/// disposed in every case past the made check. When hidden, kinds 2 and 3 only show a marker
	/// and start the countdown; otherwise clearing made makes the Exit call from OnClosing return
	/// at once.
	/// </summary>
	public	static	void	Exit	(int kind)
	{
		if (! made) return;

		if (notifyIcon != null) notifyIcon.Dispose ();

		bool	mod = (kind == 4) || (Common.IsShift && ((kind & 1) != 0));

		if (hidden && (kind & 2) != 0)
		{
			ValueForm.ShowValue (mod ? "−>" : "−−");
			monitorOff = mod ? 25 : 24;
		}
		else
		{
			made = false;

			if (mod)
				Application.Restart ();
			else
			{SaveValues (); Application.Exit ();}
		}
	}

	/// <summary>
	/// Reads a public static string field by name, or null if there is none; the Text_, InHelp_,
	/// Status_, InMenu_ and Ini_ texts are all found this way.
	/// </summary>
	private	static	string	GetString (string name)
	{
		FieldInfo	field = typeof (MainForm).GetField (name, BindingFlags.Public | BindingFlags.Static);

		return field == null ? null : (string) field.GetValue (null);
	}

	/// <summary>
	/// Overwrites a public static field by name and ignores unknown names; GetString then returns
	/// the new text.
	/// </summary>
	public	static	void	SetTypeField (string name, object data)
	{
		FieldInfo	field = typeof (MainForm).GetField (name, BindingFlags.Public | BindingFlags.Static);

		if (field != null)	field.SetValue (null, data);
	}

	private	static	void	WriteLine (object data) {writer.WriteLine (Common.ToString (data));}

	private	static	void	WriteData (string name, object data)
	{
		WriteLine (Common.AddNext (name, data, " = "));
	}

	/// <summary>
	/// Writes a blank line, the section header with its Ini_ comment, and a dashed line that
	/// LoadValues skips.
	/// </summary>
	private	static	void	InSection	(string name)
	{
		WriteLine (null);
		WriteLine (Common.AddNext (Common.Enclose (name, '[', ']'), GetString ("Ini_" + name), " ; "));
		WriteLine (new string ('-', 8));
	}

	/// <summary>
	/// Writes Monitor.ini in UTF-8 with the sections Value, Bools, Modes and HKeys. A non-null
	/// writer makes a second call do nothing. Any exception ends writing silently, and the writer
	/// is closed and cleared in every case.
	/// </summary>
	static	void	SaveValues	()
	{
		if (writer == null) 
		try
		{
			int		i;
			string	name = null;

			System.Drawing.FontConverter		X = new System.Drawing.FontConverter		();
			System.Drawing.ColorConverter		C = new System.Drawing.ColorConverter		();
			System.ComponentModel.DoubleConverter	D = new System.ComponentModel.DoubleConverter	();

			writer = new StreamWriter ("Monitor.ini", false, Encoding.UTF8);

			WriteLine ("; " + Ini_Start);

			InSection ("Value");

			// Version 3 tells LoadValues to read the whole hot key list.
			WriteData ("Version",	3);
			WriteData ("SetMode",	setMode);
			WriteData ("SetShow",	setShow);
			WriteData ("HotMode",	hotMode);
			WriteData ("ByWheel",	byWheel); WriteLine (null);
			WriteData ("Seconds",	ValueForm.WaitTime);
			WriteData ("Opacity",	D.ConvertToInvariantString	(ValueForm.MOpacity	));
			WriteData ("TextClr",	C.ConvertToInvariantString	(ValueForm.ColorText));
			WriteData ("LineClr",	C.ConvertToInvariantString	(ValueForm.ColorLine));
			WriteData ("BackClr",	C.ConvertToInvariantString	(ValueForm.ColorBack));
			WriteData ("MsgFont",	X.ConvertToInvariantString	(ValueForm.TextFont	)); WriteLine (null);

			foreach (int step in setStep)
				name = Common.AddNext (name, step, ",");

			WriteData ("SetStep", name);

			InSection ("Bools");

			i = 0;

			foreach (string optionName in optionNames)
			{
				name = optionName; WriteData (name, GetOption (name));

				// Blank lines mark option groups, the same groups the options menu separates.
				if (IsSetEmpty (i ++))
				    WriteLine (null);
			}

			InSection ("Modes");

			int	count = modes.Count; i = 0;

			foreach (MonitorMode mode in modes)
			{
				// A blank line sets off the quick preset when it is the last in the list.
				if (i ++ == count - 1 && mode.Name == "Quick") WriteLine (null);

				// Each preset is saved as its full ToString, then " : " and its hot key, the form
				// LoadValues parses.
				WriteLine (Common.AddNext (mode, mode.HotKey, " : "));
			}

			InSection ("HKeys");

			for (i = 0; i < hotKeys.Length; i ++)
			{
				WriteLine (hotKeys[i]);

				if (i == 2 || i == 6 || i == 10 || i == 13 || i == 15) WriteLine (null);
			}
		}
		catch {}
		finally
		{
			if (writer != null) writer.Close ();

			writer = null;
		}
	}

	/// <summary>
	/// Reads Monitor.ini line by line, if it exists. Blank lines and lines starting with ';' or '-'
	/// are skipped, '[' starts a section, and a later ';' cuts the line. Each line is parsed in its
	/// own try, so a bad line is skipped and the rest still load.
	/// </summary>
	static	void	LoadValues	()
	{
		if (! File.Exists ("Monitor.ini")) return;

		string	data, name, value;

		int			index = 0, size = 0;
		System.Drawing.FontConverter	X = new System.Drawing.FontConverter	();
		System.Drawing.ColorConverter	C = new System.Drawing.ColorConverter	();
		System.ComponentModel.DoubleConverter
									D = new System.ComponentModel.DoubleConverter ();
		StreamReader	reader = new StreamReader ("Monitor.ini", true);
		string			section = null;

		while ((data = reader.ReadLine ()) != null)
			try
			{
				if (Common.IsEmpty (data = Common.Trim (data)))	continue;

				char	key	= data[0]; if (key == ';' || key == '-') continue;

				if (key == '[')	{section = Common.Substring (data, 1, data.IndexOf (']')); index = 0; continue;}

				name = value = null;

				int	colon = data.IndexOf (';');
				int	equal = data.IndexOf ('=');

				if (colon > 0) data = Common.Substring (data, colon);

				if (equal > 0)
				{
					value = data.Substring (equal + 1).Trim ();
					 name = Common.Substring (data, equal).Trim ();
				}

				switch (section)
				{
					// Bools lines go through SetOption, so side effects such as the Run key entry
					// apply while loading.
					case "Bools"	: SetOption (name, bool.Parse (value)); break;

					case "Value"	:

						switch (name)
						{
							// Version has to come before HKeys, because it controls how many hot
							// keys are read.
							case "Version"	: size   = Common.Parse (value); break;
							case "SetMode"	: setMode   = Common.Parse (value); break;
							case "SetShow"	: setShow   = Common.Parse (value); break;
							case "HotMode"	: hotMode   = Common.Parse (value); break;
							case "ByWheel"	: byWheel   = Common.Parse (value); break;
							case "Seconds"	: ValueForm.WaitTime   = Common.Parse (value); break;
							case "MsgFont"	: ValueForm.TextFont   = (Font)	X.ConvertFromInvariantString (value); break;
							case "Opacity"	: ValueForm.MOpacity   = (double) D.ConvertFromInvariantString	(value); break;
							case "TextClr"	: ValueForm.ColorText  = (Color) C.ConvertFromInvariantString	(value); break;
							case "LineClr"	: ValueForm.ColorLine  = (Color) C.ConvertFromInvariantString	(value); break;
							case "BackClr"	: ValueForm.ColorBack  = (Color) C.ConvertFromInvariantString	(value); break;

							case "SetStep"	:

								ArrayList	list = new ArrayList ();

								foreach (string text in value.Split (','))
									list.Add (Common.Parse (text));

								// A SetStep list whose count differs from the built-in one is
								// ignored.
								if (setStep.Length == list.Count)
									setStep = (int[]) list.ToArray (typeof (int));

							break;
						}

					break;

					case "HKeys"	:

						// Without Version 3, only the first 14 hot keys are read and the rest keep
						// their built-in keys; index restarts at every section header.
						if ((index < 14 || size == 3) && index < hotKeys.Length)
							hotKeys[index++] = Common.GetKeys (data);

					break;

					case "Modes"	:

						try
						{
							// Splits "name(brightness : contrast : temperature) : key". The name
							// is everything before '(', brightness lies between '(' and the first
							// ':', contrast between the first and second ':', temperature between
							// the second ':' and ')', and the key after the first ':' following
							// ')'.
							int	lName = data.IndexOf ('(');
							int	rName = data.IndexOf (')');

							int		cSep = data.IndexOf (':', lName);
							int		rSep = data.IndexOf (':', cSep + 1);
							int		kSep = data.IndexOf (':', rName);

							name = Common.Substring (data, lName).Trim ();

							value = (kSep > 0) ? data.Substring (kSep + 1).Trim () : null;

							int		contrast	= Common.Parse (Common.Substring (data, cSep,   rSep));
							int		brightness	= Common.Parse (Common.Substring (data, lName,  cSep));
							int		temperature	= Common.Parse (Common.Substring (data, rSep, rName  ));

							// The file holds the numeric colour name, which is looked up in
							// ColorNames to get back an index; a name not found becomes 0, meaning
							// unset.
							if (temperature > 0)
								temperature = Array.IndexOf (Display.ColorNames, temperature.ToString ());

							if (temperature < 0) temperature = 0;

							AddMode (name, Common.GetKeys (value), contrast, brightness, temperature);
						}
						catch {}

					break;
				}
			}
			catch {}

		reader.Close ();
	}

	/// <summary>
	/// Appends a preset, records the one named "Quick" as quickMode, and registers its key, using
	/// its list position as the id.
	/// </summary>
	static	void	AddMode	(string name, Keys hotKey, int contrast, int brightness, int temperature)
	{
		MonitorMode	mode = new MonitorMode (name, contrast, brightness, temperature);
		modes.Add (mode);

		if (name == "Quick") quickMode = mode;

		RegisterHotKey (mode, hotKey, false);
	}

	/// <summary>
	/// A preset's hot key id is its list index. Unless forced, an unchanged key is skipped. The old
	/// registration is always dropped. The new key is kept when preset keys are off, when it is
	/// None, or when registration succeeds; otherwise the preset keeps its old key, which is
	/// registered again.
	/// </summary>
	static	void	RegisterHotKey	(MonitorMode mode, Keys hotKey, bool force)
	{
		if (! force && mode.HotKey == hotKey) return;

		bool	also = GetBool ("ModesHotKey");
		int		index = modes.IndexOf (mode);

		UnregisterHotKey (TheForm.Handle, index);

		if (! also || (int) hotKey == 0 || RegisterHotKey (index, hotKey)) mode.HotKey = hotKey;	else

		if (also && (int) mode.HotKey != 0) RegisterHotKey (index, mode.HotKey);
	}

	/// <summary>
	/// Sets a value directly, as digit keys and menu numbers do. With BOnlyDigits it always targets
	/// set 0; otherwise setMode % 2, so the temperature set (2) also maps to 0.
	/// </summary>
	static	void	SetNewValue	(int data)
	{
		SetNewValue (GetBool ("BOnlyDigits") ? 0 : (setMode % 2), data, 0, 0);
	}

	/// <summary>
	/// A non-negative step is an index into setStep; a negative one is used as the literal size, as
	/// the wheel passes it.
	/// </summary>
	static	void	SetNewValue	(bool sub, int step)
	{
		SetNewValue (setMode, 0, Plus (sub), (step >= 0) ? setStep[step] : -step);
	}

	static	void	SetNewValue	(int setMode, int data, int plus, int step)
	{
		// Display.SetNewValue makes the change and returns the text shown after the value set's
		// name.
		ShowValues (Modes[setMode], Display.SetNewValue (setMode, data, plus, step));
	}

	/// <summary>
	/// Pops up an option change labelled by its Status_ text, or else its InMenu_ text, followed by
	/// Yes or No. An option with neither text shows nothing.
	/// </summary>
	static	void	ShowStatus	(string name, bool data)
	{
		string	N = GetString ("Status_" + name);

		if (N == null)
			N = GetString ("InMenu_" + name);

		if (N != null)
			ShowValues (N, YesNo[data ? 0 : 1]);
	}

	static	void	SetMode	(int data)
	{
		// Wraps around the value sets the display supports: with contrast but no colour the
		// maximum is 1, so 2 becomes 0 and −1 becomes 1.
		int	max = Display.SetColor ? 2 : (Display.CanSetContrast ? 1 : 0);
		setMode = (data < 0 ? max : (data > max ? 0 : data));	ShowValues (Modes[setMode], Display.GetTheValue (setMode));
	}

	static	void	ShowValues	(string name, string data)	{SetNewCaption (Common.AddNext (name, data, " : "));}

	static	void	SetNewCaption	(string data)
	{
		// With percents on, appends " %" when Common.Parse gives 1–100 and the text doesn't end
		// with ')' or Yes/No, which leaves preset texts and option statuses alone.
		if (Display.Percents && ! data.EndsWith (')'.ToString ()) && ! data.EndsWith (YesNo[0]) && ! data.EndsWith (YesNo[1]))
		{int value = Common.Parse (data); if (value > 0 && value <= 100) data += " %";}

		SetCurrentValues ();

		SetCaption (data);

		ShowValue (data);
	}

	/// <summary>
	/// With null, shows the waiting text or the current value set's name. With the narrow layout
	/// and the large font, the title holds the text alone; otherwise Caption is joined to it by ".
	/// " for messages or " - " for the idle name. Windows version 6.2 gets a leading space.
	/// </summary>
	static	void	SetCaption	(string data)
	{
		bool	on = (data != null);
		string	current = (on ? data.Replace ('\t', ' ') : (waiting ? Waiting : Modes[setMode]));

		if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
			current = ' ' + current;

		TheForm.Text = ((setShow & 2) != 0 && Control.DefaultFont.Height > 14) ? current : Common.AddNext (Caption, current, on ? ". " : " - ");
	}

	private	void	Label_MouseClick	(object sender, MouseEventArgs ea) {OnMouseClick (ea);}

	protected	override void	OnMouseClick	(MouseEventArgs ea)
	{
		if (ea.Button == MouseButtons.Right) {SelectForMode (true, true, false); return;}

		if (Common.IsControl)
			ShowModeItems ();
		else
		if (Common.IsShift)
			SetFormLocation (2);
		else
		if (Common.IsAlt)
			ShowWindow (false);
		else
			SetCaption (null);
	}

	/// <summary>
	/// Double-clicks on the label are handled like double-clicks on the form; clicks are routed to
	/// OnMouseClick in the same way.
	/// </summary>
	private	void	Label_DoubleClick	(object sender, EventArgs ea) {OnDoubleClick (null);}

	protected	override void	OnDoubleClick	(EventArgs ea)
	{
		if (Common.IsControl)
			SetupMonitor (IntPtr.Zero, false);
		else
			ShowWindow (false);
	}

	/// <summary>
	/// Builds and shows one of three context menus: options (alter with Alt or Ctrl), presets, or
	/// direct values. named, IsModesMenu, Caps Lock and Shift are combined by XOR, so each one
	/// flips between presets and values. A mouse call with Alt held does nothing.
	/// </summary>
	public void SelectForMode (bool mouse, bool alter, bool named)
	{
		if (Common.IsAlt && mouse) return;

		ContextMenu		menu = new ContextMenu ();

		MonitorMode		current = currentMode;

		MenuItem		m;
		EventHandler	E = new EventHandler (Menu_SelectItem);

		if (alter && (Common.IsAlt || Common.IsControl))
		{
			// Lists the options from the tenth on that have an InMenu_ text, each item tagged with
			// the option's name.
			for (int i = 9; i < optionNames.Length; i ++)
			{
				string	name	= optionNames[i];

				string	text	= GetString ("InMenu_" + name);

				if (text == null) continue;

				if (IsSetEmpty (i - 1) && menu.MenuItems.Count != 0)
					menu.MenuItems.Add ("-");

				m = menu.MenuItems.Add (text, E); m.Checked = GetOption (name); m.Tag = name;
			}
		}
		else
		{
			int i, n;
			
			if (named ^ GetBool ("IsModesMenu") ^ Console.CapsLock ^ Common.IsShift)
			{
				i = 0;

				if ((n = modes.Count) == 0) return;

				while (i < n)
				{
					MonitorMode	mode = (MonitorMode) modes[i ++];

					m = new MenuItem (mode.ToString (false), E);

					m.Tag = mode;	menu.MenuItems.Add (m);	m.Checked = current.Equals (mode);

					// With AsSeparated, a separator follows every third preset as long as at least
					// two presets remain after it.
					if (GetBool ("AsSeparated") && i %3 == 0 && i < n - 1) menu.MenuItems.Add ("-");
				}

				menu.MenuItems.Add ("-");
				// The last item shows the current values under the ForMenu text; its Tag is null,
				// so choosing it only restores the previous window.
				menu.MenuItems.Add (MonitorMode.AddName (current.ToString (false), ForMenu), E);
			}
			else
			{
				// Tags 3, 2 and 1 become monitorOff codes (toggle preset keys, blank,
				// screensaver); tags 10–100 set values 1–10.
				int	value = setMode == 0 || GetBool ("BOnlyDigits") ? Display.Brightness : Display.Contrast;

				m = menu.MenuItems.Add ("+>", E); m.Tag = 3; m.Checked = GetBool ("ModesHotKey");
				menu.MenuItems.Add ("―", E).Tag = 2;
				menu.MenuItems.Add (".…", E).Tag = 1;
				menu.MenuItems.Add ("-");

				for (i = 1; i <= 10; i ++)
				{
					int		num = i * 10;
					string	str = num.ToString ();

					// The 100 entry is labelled "00". A separator goes before the entry just above
					// a value that is not a multiple of ten, otherwise before 60: value 47 puts it
					// before 50, value 50 before 60. The entry equal to the value is ticked.
					if (i == 10) str = str.Substring (1);
					else
					if (i == (value > 10 && value % 10 != 0 ? (value / 10) + 1 : 6))
						menu.MenuItems.Add ("-");

					m = menu.MenuItems.Add (str, E);

					m.Checked = (num == value); m.Tag = num;
				}
			}
		}

		PreviousWindow (true);
		Visible = true;
		Activate ();

		Point	p = Point.Empty;
		LeftRightAlignment	a = LeftRightAlignment.Right;

		// Mouse calls open the menu at the cursor. When the form is hidden and its right edge is
		// within 4 pixels of the primary screen's width, the menu opens at the client's
		// bottom-right corner, extending leftward; otherwise it opens at the top-left.
		if (mouse)
		p = PointToClient (Control.MousePosition);
		else
		if (hidden)
		{
			if (Right >= SystemInformation.PrimaryMonitorSize.Width - 4)
				{p = (Point) ClientSize; a = LeftRightAlignment.Left;}
		}

		menu.Show (this, p, a);
	}

	/// <summary>
	/// Integer tags below 10 become monitorOff codes, and larger ones set the value tag / 10.
	/// String tags toggle options, and preset tags apply the preset with the menu modifier rules.
	/// The previous window is refocused after any choice.
	/// </summary>
	static	void	Menu_SelectItem	(object sender, EventArgs ea)
	{
		MenuItem	item = (MenuItem) sender;
		object		data = item.Tag;

		if (data != null)
			if (data is int)
			{
				int	num = (int) data;
				if (num < 10)
					monitorOff = num;
				else
					SetNewValue (num / 10);
			}
			else
				if (data is string)
					ToggleOption ((string) data);
				else
					SwitchToMode (modes.IndexOf (data), true);

		PreviousWindow (false);
	}

	static	void	ToggleOption (string name) {ShowStatus (name, SetOption (name, ! GetOption (name)));}

	static	void	GetCurrentValues	()
	{
		MonitorMode	Mode = currentMode;	Display display = Display;

		Mode.Contrast = display.Contrast;
		Mode.Brightness = display.Brightness;
		Mode.Temperature = display.Temperature;
	}

	/// <summary>
	/// Refreshes currentMode and returns the value set's name joined to the values. It also sets
	/// the tray tooltip and, while shown, resizes and recentres the Cur label.
	/// </summary>
	static	string	SetCurrentValues	()
	{
		GetCurrentValues ();

		string	value = currentMode.ToString (false);
		string	text = Common.AddNext (Modes[setMode], value, ". ");

		if (notifyIcon != null) notifyIcon.Text = text;

		if (! hidden)
		{
			Control	control = TheForm.Controls["Cur"];

			control.Text = value; Common.SetSize (control, Size.Empty); SetControl (control);
		}

		return text;
	}

	static	int		Plus			(bool sub) {return sub ? -1 : 1;}

	static	void	SwitchToMode	(int index, bool menu)
	{
		// Out-of-range indices are ignored. From the menu, Ctrl keeps contrast unchanged and Shift
		// keeps brightness unchanged.
		if (index >= 0 && index < modes.Count)
		{
			MonitorMode	mode = (MonitorMode) modes[index];

			mode.SetValues
				(GetBool ("CanContrast") && (! menu || ! Common.IsControl),
				 GetBool ("MBrightness") && (! menu || ! Common.IsShift));

			SelectIndex (index); SetNewCaption (mode.ToString (false));
		}
	}

	/// <summary>
	/// Registers table entries in [index, next) with ids 0x200 + index. An entry is registered only
	/// when its key is nonzero and both HKeysHotKey and its group option are on; otherwise, once
	/// made, it is unregistered. A key that fails to register is replaced by its built-in key from
	/// defKeys, stored back into hotKeys and tried again.
	/// </summary>
	static	void	RegisterHotKeys	(int index, int next)
	{
		bool	set = GetBool ("HKeysHotKey");

		Keys[]	keys = hotKeys;

		if (next < 0)
		{
			next = keys.Length;
			GetCheckBox ("QuickHotKey").Enabled = set;
		}

		while (index < next)
		{
			int	keyID = 0x200 + index;

			if (set && IsToUseHotKey (index))
			{
				Keys	key	    = keys[index];
				Keys	defKey	= defKeys[index];

				if ((int) key != 0 && ! RegisterHotKey (keyID, key) && key != defKey)
					RegisterHotKey (keyID, keys[index] = defKey);
			}
			else
			if (made)
				UnregisterHotKey (TheForm.Handle, keyID);
				
			index ++;
		}
	}

	/// <summary>
	/// Digit keys 0–9 use ids 0x100 + i with the top-row key codes (0x30 + i) or, with RightDigits,
	/// the number-pad codes (0x60 + i). Once made, all ten are unregistered before any are
	/// registered again.
	/// </summary>
	static	void	RegisterDigKeys	()
	{
		for (int i = 0; i < 10; i ++)
		{
			int		keyID = 0x100 + i;

			if (made)
				UnregisterHotKey (TheForm.Handle, keyID);

			if (GetBool ("DigitHotKey"))
				RegisterHotKey (keyID, (Keys) Enum.ToObject (typeof (Keys), (GetBool ("RightDigits") ? 0x60 : 0x30) + i));
		}
	}

	static	bool	RegisterHotKey	(int keyID, Keys key)
	{
		// hotMode selects the modifiers: 0 (or any other value) Ctrl+Alt, 1 Ctrl+Win, 2 Alt+Win, 3
		// Shift+Win, 4 Win alone, each with MOD_NOREPEAT (0x4000).
		int	mode = hotMode;	return RegisterHotKey (TheForm.Handle, keyID, mode == 4 ? 0x4008 : mode == 3 ? 0x400C : mode == 2 ? 0x4009 : mode == 1 ? 0x400A : 0x4003, key);
	}

	/// <summary>
	/// User-visible texts. As public static fields they can be replaced through SetTypeField and
	/// are read by name through GetString.
	/// </summary>
	public	static	string	Caption			= "Monitor";	public	static	string	Waiting		= "Not active";
	public	static	string	ForMenu			= "Exit";		public	static	string	Remarks		= "Read Remarks.txt !";
	public	static	string	Windows			= "For Windows Vista, …";						public	static	string	Running		= "Is working (in memory)";

	/// <summary>
	/// Modes is indexed by setMode; YesNo[0] is shown for true.
	/// </summary>
	public	static	string[]	Modes		= new string[] {"Brightness", "Contrast", "Temperature"};	public static	string[]	YesNo	= new string[] {"Yes", "No"};

	public	static	string	Ini_Start		= "Application reads this file on start and writes it on close";
	public	static	string	Ini_Modes		= "All modes (can be added or removed here)";	public static	string	Ini_Bools	= "Options (Name = True, False)";
	public	static	string	Ini_HKeys		= "Hot keys (from the order)";					public static	string	Ini_Value	= "Different values";

	public	static	string	Text_Sub		= "−";	public	static	string	Text_Add		= "+";
	public	static	string	Text_Set		= "=";	public	static	string	Text_For		= "…";
	public	static	string	Text_App		= ">";

	public	static	string	Status_ShowOnStart	= "On start";
	public	static	string	Status_AutoStartup	= "Auto run";
	public	static	string	Status_CanContrast	= "Contrast";
	public	static	string	Status_MBrightness	= "Brightness";
	public	static	string	Status_Temperature	= "Temperature";
	public	static	string	Status_ModesHotKey	= "Modes keys";
	public	static	string	Status_DigitHotKey	= "Digit keys";
	public	static	string	Status_HKeysHotKey	= "Hotkey set";
	public	static	string	Status_QuickHotKey	= "Quick mode";

	public	static	string	InMenu_NModeHotKey	= "For mode keys";
	public	static	string	InMenu_WorksHotKey	= "Main hot keys";
	public	static	string	InMenu_RSignHotKey	= "Right sign keys";
	public	static	string	InMenu_USignHotKey	= "Upper sign keys";
	public	static	string	InMenu_SModeHotKey	= "Select mode keys";
	public	static	string	InMenu_BlankHotKey	= "Blank screen key";
	public	static	string	InMenu_SaverHotKey	= "Screensaver key";
	public	static	string	InMenu_SInfoHotKey	= "Show info key";
	public	static	string	InMenu_UsePercents	= "Use percents";
	public	static	string	InMenu_WheelIfOver	= "If over form";
	public	static	string	InMenu_NWheelDelta	= "Invert wheel";
	public	static	string	InMenu_BOnlyDigits	= "Bright digits";
	public	static	string	InMenu_RightDigits	= "Right digits";
	public	static	string	InMenu_AsSeparated	= "Separated menu";
	public	static	string	InMenu_IsModesMenu	= "Show modes menu";
	public	static	string	InMenu_TaskbarIcon	= "Taskbar icon";
	public	static	string	InMenu_TrySetLight	= "Try brightness";
	public	static	string	InMenu_TryContrast	= "Try contrast";
	public	static	string	InMenu_TrySetColor	= "Try color";

	public	static	string	InHelp_ShowOnStart	= "Show it on start";
	public	static	string	InHelp_AutoStartup	= "Start with Windows";
	public	static	string	InHelp_CanContrast	= "Set contrast from modes";
	public	static	string	InHelp_MBrightness	= "Set brightness from modes";
	public	static	string	InHelp_Temperature	= "Set color temperature at all";
	public	static	string	InHelp_ModesHotKey	= "Use modes hot keys";
	public	static	string	InHelp_DigitHotKey	= "Use digits hot keys";
	public	static	string	InHelp_HKeysHotKey	= "Use common hotkey set";
	public	static	string	InHelp_QuickHotKey	= "Use quick mode hot keys";
	/// <summary>
	/// A control is named only when its InHelp_ entry exists, which is how Controls["App"],
	/// Controls["Cur"] and GetCheckBox find their controls.
	/// </summary>
	public	static	string	InHelp_For			= "Show or hide ...";
	public	static	string	InHelp_Sub			= "Decrease value (-, Click. Ctrl, Shift)";
	public	static	string	InHelp_Add			= "Increase value (+, Click. Ctrl, Shift)";
	public	static	string	InHelp_Set			= "Next set (Brightness, Contrast, Color)";
	public	static	string	InHelp_App			= "Apply values (Space, Click. Ctrl, Shift)";
	public	static	string	InHelp_Cur			= "Current values (Brightness : Contrast : Color)";
	public	static	string	InHelp_List			= "Modes. Name ( B : C : T ). Alt-Enter";
	public	static	string	InHelp_Brightness	= "Brightness";
	public	static	string	InHelp_Contrast		= "Contrast";
	public	static	string	InHelp_Color		= "Color";
	public	static	string	InHelp_Name			= "Name";
	public	static	string	InHelp_HKey			= "Ctrl-Alt-…";
}
