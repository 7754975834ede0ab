using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

/// <summary>
/// Монитор, с которым происходят взаимодействия
/// </summary>
class Display
{
	/// <summary>
	/// Значения яркости и контраста в процентах
	/// </summary>
	public static bool Percents = true;
	/// <summary>
	/// When on, colour temperature may be set; GetCapabilities clears it if the monitor cannot set
	/// it.
	/// </summary>
	public static bool SetColor = false;
	/// <summary>
	/// Index 0 means no temperature; indexes 1 to 8 match the monitor's temperature index, which
	/// must stay below 9 for this lookup.
	/// </summary>
	public static string[] ColorNames = "None;4000;5000;6500;7500;8200;9300;10000;11500".Split(';');

	// не смогло - предполагать вариант без настроек
	public static bool TrySetBr = false;
	/// <summary>
	/// These force the matching control on when the monitor's capability flags do not report it.
	/// </summary>
	public static bool TrySetCo = false;
	public static bool TrySetTe = false;

	// экстернальные функции
	/// <summary>Получить хендл монитора, содержащего окно</summary>
	/// <param name="hWnd">Хэндл заданного окна</param>
	/// <param name="flags">Способ определения монитора</param>
	/// <returns>Хэндл монитора</returns>
	[DllImport("User32.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern IntPtr MonitorFromWindow(IntPtr hWnd, uint flags);

	/// <summary>Получить физические мониторы монитора</summary>
	/// <param name="hMonitor">Хэндл монитора</param>
	/// <param name="count">Количество физических мониторов, подключенных к логическому</param>
	/// <param name="physicalMonitor">Дескриптор физического монитора</param>
	/// <returns></returns>
	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, UInt32 count, out PhysicalMonitor physicalMonitor);

	/// <summary>Получить функции управления физического монитора</summary>
	/// <param name="hMonitor">Хэндл монитора</param>
	/// <param name="capabilities">Битовые флаги функций</param>
	/// <param name="colors">Битовые флаги цветовых масштабов</param>
	/// <returns></returns>
	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool GetMonitorCapabilities(IntPtr hMonitor, out int capabilities, out int colors);

	/// <summary>Разрушить массив мониторов</summary>
	/// <param name="count">Количество физических мониторов, подключенных к логическому</param>
	/// <param name="physicalMonitor">Дескриптор физического монитора</param>
	/// <returns></returns>
	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool DestroyPhysicalMonitors(uint count, ref PhysicalMonitor physicalMonitor);

	/// <summary>
	/// The Set/Get functions below work on the physical-monitor handle, not the one from
	/// MonitorFromWindow.
	/// </summary>
	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool SetMonitorContrast(IntPtr hMonitor, int contrast);

	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool GetMonitorContrast(IntPtr hMonitor, out int minValue, out int theValue, out int maxValue);

	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool SetMonitorBrightness(IntPtr hMonitor, int brightness);

	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool GetMonitorBrightness(IntPtr hMonitor, out int minValue, out int theValue, out int maxValue);

	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool SetMonitorColorTemperature(IntPtr hMonitor, int index);

	[DllImport("Dxva2.dll", CallingConvention = CallingConvention.StdCall)]
	private static extern bool GetMonitorColorTemperature(IntPtr hMonitor, out int index);

	/// <summary>
	/// Auto charset follows the platform, so on current Windows the 128-character description is
	/// Unicode.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	private struct PhysicalMonitor
	{
		public IntPtr hMonitor;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public String Description;
	}

	/// <summary>
	/// Static, so all Display instances share the last opened physical monitor handle.
	/// </summary>
	private static IntPtr hMonitor;

	private PhysicalMonitor physicalMonitor = new PhysicalMonitor();
	/// <summary>Битовые флаги функций</summary>
	private int capabilities;
	/// <summary>Битовые флаги цветовых масштабов</summary>
	private int colors;

	/// <summary>Минимальное значение контрастности</summary>
	private int minContrast;
	/// <summary>Текущее значение контрастности</summary>
	private int theContrast;
	/// <summary>Максимальное значение контрастности</summary>
	private int maxContrast;

	/// <summary>Минимальное значение яркости</summary>
	private int minBrightness;
	/// <summary>Текущее значение яркости</summary>
	private int theBrightness;
	/// <summary>Максимальное значение яркости</summary>
	private int maxBrightness;

	/// <summary>Текущая температура цвета от монитора</summary>
	private int temperature;

	public Display() { }
	~Display()
	{
		CloseMonitor();
	}

	/// <summary>закрыть монитор</summary>
	private void CloseMonitor()
	{
		// Only one physical monitor is ever requested, so a count of 1 is passed to release it.
		if (IsOpen) DestroyPhysicalMonitors(1, ref physicalMonitor);
	}

	/// <summary>Получить возможности монитора</summary>
	/// <returns></returns>
	public bool GetCapabilities()
	{
		if (IsOpen && GetMonitorCapabilities(hMonitor, out capabilities, out colors))
		{
			// Colour temperature is kept enabled only when the monitor supports it or TrySetTe
			// forces it.
			SetColor &= CanSetColor;
			return true;
		}
		return false;
	}

	public bool SetPhysicalMonitor(IntPtr hWnd)
	{
		try
		{
			PhysicalMonitor mn = new PhysicalMonitor();
			// Flag 1 picks the primary monitor when the window is on none; only the first physical
			// monitor is taken.
			if (GetPhysicalMonitorsFromHMONITOR(MonitorFromWindow(hWnd, 1), 1, out mn))
			{
				// The previous monitor is released only after the new one was obtained, so a
				// failure keeps the old one open.
				CloseMonitor();
				hMonitor = mn.hMonitor;
				physicalMonitor = mn;
				return true;
			}
		}
		catch { }
		return false;
	}

	public string Description { get { return physicalMonitor.Description; } }
	/// <summary>
	/// A monitor counts as open when it has a non-empty description.
	/// </summary>
	public bool IsOpen { get { return !String.IsNullOrEmpty(Description); } }
	public bool CanSetBrightness {get { return  TrySetBr || (capabilities & 2) != 0; } }
	public bool CanSetContrast { get { return TrySetCo || (capabilities & 4) != 0; } }
	public bool CanSetColor { get { return TrySetTe || (capabilities & 8) != 0; } }

	/// <summary>
	/// Temperature index n maps to bit n-1 of the colour flags; index 1 tests bit 0.
	/// </summary>
	public bool IsEnabled(int color) { return (colors & (1 << (color - 1))) != 0; }

	/// <summary>контраст в процентах</summary>
	public int Contrast
	{
		get
		{
			if (!GetContrast()) return 0;
			// In percent mode, raw 60 of max 80 gives 75; with Percents off the raw value is
			// returned.
			return MulDiv(theContrast, 100, maxContrast);
		}
	}
	public void SetContrast(int data)
	{
		// force scales even with Percents off, so a set value is always a percent: 50% of max 80
		// is 40. The range is read first, so the scale is this monitor's.
		GetContrast();
		SetMonitorContrast(MulDiv(data, maxContrast, 100, true), false);
	}
	public void NewContrast(int step)
	{
		// In percent mode the step is in percent, otherwise in raw units; the value read by
		// Contrast is reused, so no second read is needed.
		SetMonitorContrast(MulDiv(Contrast + step, maxContrast, 100), false);
	}
	private bool GetContrast()
	{
		return CanSetContrast && GetMonitorContrast(hMonitor, out minContrast, out theContrast, out maxContrast); 
	}
	private void SetMonitorContrast(int setValue, bool getValue)
	{
		if (!CanSetContrast) return;
		// Reads the range first so the clamp below uses current min and max.
		if (getValue) GetContrast();

		if (setValue > maxContrast) setValue = maxContrast;
		if (setValue < minContrast) setValue = minContrast;

		// Nothing is written when the clamped value equals the current one.
		if (setValue != theContrast) SetMonitorContrast(hMonitor, setValue);
	}


	/// <summary>яркость в процентах</summary>
	public int Brightness
	{
		get
		{
			if (!GetBrightness()) return 0;
			// 0 is returned when reading fails or the control is unavailable.
			return MulDiv(theBrightness, 100, maxBrightness);
		}
	}
	public void SetBrightness(int data)
	{
		GetBrightness();
		SetMonitorBrightness(MulDiv(data, maxBrightness, 100, true), false);
	}
	public void NewBrightness(int step)
	{
		SetMonitorBrightness(MulDiv(Brightness + step, maxBrightness, 100), false);
	}
	private bool GetBrightness()
	{
		return CanSetBrightness && GetMonitorBrightness(hMonitor, out minBrightness, out theBrightness, out maxBrightness);
	}
	private void SetMonitorBrightness(int setValue, bool getValue)
	{
		if (!CanSetBrightness) return;
		if (getValue) GetBrightness();

		if (setValue > maxBrightness) setValue = maxBrightness;
		if (setValue < minBrightness) setValue = minBrightness;

		if (setValue != theBrightness) SetMonitorBrightness(hMonitor, setValue);
	}

	/// <summary>
	/// Температура цвета
	/// </summary>
	public int Temperature
	{
		get
		{
			if (!SetColor || !GetMonitorColorTemperature(hMonitor, out temperature)) return 0;
			return temperature;
		}
	}
	public bool NewTemperature(int plus)
	{
		// Steps past indexes the monitor does not support until one is enabled or the range 1..8
		// ends.
		for (int t = Temperature + plus; t > 0 && t < 9; t += plus) if (IsEnabled(t)) return SetTemperature(t);
		return false;
	}
	public bool SetTemperature(int index)
	{
		return index > 0 && index < 9 && SetColor && IsEnabled(index) && SetMonitorColorTemperature(hMonitor, index);
	}



		                                           // установить значение или изменить на шаг
	public string SetNewValue(int setMode, int data, int plus, int step)
	{
		bool isPlus = plus != 0;					// иначе установка
		bool isBright = setMode == 0;				// яркость?
		bool isContru = setMode == 1;				// контраст?
													// нужно значит с 1% до 100%
		if (data == 0 && (isContru || isBright)) data = 10;

		if (isBright)
		{
			if (isPlus)	NewBrightness(plus * step); else SetBrightness(data * 10);
		}
		else
		if (isContru)
		{
			if (isPlus)	NewContrast(plus * step); else SetContrast(data * 10);
		}
		else
		{
			if (isPlus)	NewTemperature(plus);
			else		SetTemperature(data);
		}
		return GetTheValue(setMode);
	}
	public string GetTheValue(int setMode)
	{
		switch (setMode)
		{
			case 1: var c = Contrast; return c.ToString();
			case 0: return Brightness.ToString();
		}
		// Any mode other than 0 or 1 shows the colour temperature name.
		return ColorNames[Temperature];
	}

	private static int MulDiv(int val, int mul, int div) { return MulDiv(val, mul, div, false); }
	private static int MulDiv(int val, int mul, int div, bool force)
	{
		// A zero or negative divisor gives 0 rather than throwing.
		if (div <= 0) return 0;
		if (!force) if (!Percents) return val;
		// Rounds to the nearest whole number, halves to even: 25 * 10 / 100 gives 2.
		return Convert.ToInt32((double)val * mul / div);
	}
}
