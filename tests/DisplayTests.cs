using System;
using System.Reflection;
using Xunit;

/// <summary>The program's Display on the stand-in monitor: brightness 0..100, contrast 0..80,
/// colour temperatures 5000, 6500, 7500 and 9300 K.</summary>
public class DisplayTests
{
	/// <summary>Opened as SetupMonitor opens it, which reads the values, and so the ranges, first.</summary>
	static Display Open()
	{
		Assert.NotNull(App.Form);								// the form starts on the monitor as the stand-in begins it
		var display = new Display();
		Assert.True(display.SetPhysicalMonitor(IntPtr.Zero) && display.GetCapabilities());
		Assert.InRange(display.Brightness + display.Contrast, 0, 200);
		return display;
	}

	[Fact]
	public void Values_AreInPercentsOrInTheMonitorsUnits()
	{
		Display display = Open(), fresh = new Display();		// fresh has read no range yet
		Assert.True(fresh.SetPhysicalMonitor(IntPtr.Zero) && fresh.GetCapabilities());
		fresh.SetBrightness(50);
		Assert.Equal(50, display.Brightness);
		fresh.SetContrast(50);									// a percent, either way
		Assert.Equal(50, display.Contrast);
		Display.Percents = false;
		Assert.Equal(40, display.Contrast);
		display.NewContrast(5);									// a step in the monitor's units
		Display.Percents = true;
		Assert.Equal(56, display.Contrast);						// 45 of 80
		display.SetContrast(33);								// 26 of 80 is 32.5 %: halves to even
		Assert.Equal(32, display.Contrast);
	}

	[Fact]
	public void SetNewValue_ClampsToTheRangeAndTakesZeroAsAHundred()
	{
		Display display = Open();
		Assert.Equal("100", display.SetNewValue(1, 0, 1, 200));
		Assert.Equal("0", display.SetNewValue(1, 0, -1, 200));
		Assert.Equal("100", display.SetNewValue(0, 0, 0, 0));
		Assert.Equal("30", display.SetNewValue(0, 3, 0, 0));
	}

	[Fact]
	public void NewTemperature_SkipsWhatTheMonitorLacks()
	{
		Display display = Open();
		Display.SetColor = true;
		Assert.True(display.SetTemperature(3));
		Assert.Equal("7500", display.SetNewValue(2, 0, 1, 0));
		Assert.Equal("9300", display.SetNewValue(2, 0, 1, 0));	// past 8200
		Assert.False(display.NewTemperature(1));				// nothing above
		Assert.Equal("7500", display.SetNewValue(2, 0, -1, 0));
		Assert.False(display.SetTemperature(5));
		Assert.Equal("7500", display.GetTheValue(2));
		Display.SetColor = false;
	}

	[Fact]
	public void TrySet_ForcesAControlTheMonitorDoesNotReport()
	{
		Display display = Open();
		display.SetContrast(50);
		typeof(Display).GetField("capabilities", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(display, 2);
		Assert.Equal(0, display.Contrast);
		Display.TrySetCo = true;
		Assert.Equal(50, display.Contrast);
		Display.TrySetCo = false;
	}
}
