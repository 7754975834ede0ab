using System.IO;
using Xunit;

/// <summary>Start, settings and exit: the tests' own form as it started, and Monitor.exe run as a
/// process of its own where a start or an exit is the job.</summary>
public class StartTests
{
	const string Shown = "Монитор - Яркость";

	[Fact]
	public void J1_Start()
	{
		Assert.Equal("Monitor - Brightness", App.Caption);
		Assert.Equal(" 60 : 50", App.Values);
		using (var first = new Child("", remarks: true))
			Assert.True(first.Shows("Монитор"));				// the Remarks message
		using (var autostart = new Child("/run"))
		{
			Assert.False(autostart.Shows(Shown, 3));			// setup waits for the 4096 ms timer
			Assert.True(autostart.Shows(Shown));
			string key = Path.Combine(autostart.Home, ".mono/registry/CurrentUser/software/alrotor's.oftware/monitor plus/values.xml");
			Assert.Contains(">" + autostart.Folder + "<", File.ReadAllText(key));
		}
	}

	[Fact]
	public void J15_ExitWritesTheSettings()
	{
		Assert.Contains("Game\t( 70 : 70 : - )", Restart(null));	// without a file, the built-in modes
	}

	/// <summary>The [HKeys] section: the default keys, with A first and Z seventeenth.</summary>
	const string HotKeys = "A\nK\nL\nQ\nW\nE\nR\nDivide\nMultiply\nSubtract\nAdd\nOemplus\nOemMinus\nOemQuestion\nOemQuotes\nOemCloseBrackets\nZ\nOemPeriod";

	/// <summary>Starts Monitor.exe, ends it with Ctrl+Alt+Q and gives the Monitor.ini it wrote.</summary>
	static string Restart(string ini)
	{
		using (var run = new Child("", ini))
		{
			Assert.True(run.Shows(Shown));
			run.HotKey(Shown, 0x203);
			Assert.True(run.Ends());
			return File.ReadAllText(run.Ini);
		}
	}

	[Fact]
	public void J8_SettingsSurviveARestart()
	{
		string ini = Restart("[Value]\nVersion = 3\nSeconds = 5\nSetStep = 1,3,6,9\n[Bools]\nUsePercents = False\n" +
							 "[Modes]\nNight\t( 20 : 30 :  5000) : N\n[HKeys]\n" + HotKeys);
		Assert.Contains("Seconds = 5\n", ini.Replace("\r", ""));
		Assert.Contains("SetStep = 1,3,6,9", ini);
		Assert.Contains("UsePercents = False", ini);
		Assert.Contains("Night\t( 20 : 30 : 5000 ) : N", ini);
		Assert.DoesNotContain("Game", ini);
		Assert.Contains("[HKeys] ; Клавиши (Заданные порядком)\n--------\nA\n", ini.Replace("\r", ""));
		Assert.Contains("\nZ\n", ini.Replace("\r", ""));
	}

	[Fact]
	public void LoadValues_SkipsWhatItCannotUse()
	{
		string ini = Restart("[Value]\nVersion = 2\nSetStep = 1,3\n[Bools]\nUsePercents = Perhaps\nNWheelDelta = False\n" +
							 "[Modes]\nBroken line\nNight\t( 20 : 30 : - ) : N\n[HKeys]\n" + HotKeys).Replace("\r", "");
		Assert.Contains("SetStep = 1,2,5,10", ini);				// not as many steps as the built-in table
		Assert.Contains("UsePercents = True", ini);				// a bad line leaves the default
		Assert.Contains("NWheelDelta = False", ini);			// and the next line is read
		Assert.Contains("Night\t( 20 : 30 : - ) : N", ini);
		Assert.DoesNotContain("Broken", ini);
		Assert.Contains("--------\nA\n", ini);					// an old Version reads 14 hot keys
		Assert.DoesNotContain("\nZ\n", ini);
	}
}
