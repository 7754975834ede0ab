using Xunit;

/// <summary>The global hot keys: info, step and pause, and which keys each option registers.</summary>
public class HotKeyTests
{
	[Fact]
	public void J10_InfoStepAndPause()
	{
		App.Show();
		App.HotKey(0x200);
		App.HotKey(0x20D);										// Ctrl+Alt+/: info
		Assert.Equal("Monitor. Brightness. ± 5. " + App.Label, App.Text);
		App.HotKey(0x20B);										// Ctrl+Alt+=: the next step
		Assert.Equal("Monitor. Brightness. ± 10", App.Text);
		App.HotKey(0x20B);										// round to the first
		Assert.Equal("Monitor. Brightness. ± 1", App.Text);
		App.HotKey(0x20C);										// Ctrl+Alt+−: back, round again
		App.HotKey(0x20C);
		Assert.Equal("Monitor. Brightness. ± 5", App.Text);
		App.HotKey(0x205);										// Ctrl+Alt+E: pause
		Assert.Equal("Monitor - Not active", App.Text);
		App.HotKey(0x201);										// only W and E act
		Assert.Equal("Monitor - Not active", App.Text);
		App.HotKey(0x205);
		Assert.Equal("Monitor - Brightness", App.Text);
	}

	[Fact]
	public void Info_NamesAMonitorThatIsNotThePrimaryOne()
	{
		App.Show();
		App.HotKey(0x200);
		App.Set("primary", "Another monitor");
		App.HotKey(0x20D);
		App.Set("primary", "Stand-in DDC/CI monitor");
		Assert.Equal("Monitor. Stand-in DDC/CI  Brightness. ± 5. " + App.Label, App.Text);
	}

	[Fact]
	public void HotKeyGroups_AreRegisteredByTheirOptions()
	{
		// an option, a key of its group, and the id that WndProc decodes for it
		var groups = new[]
		{
			new { Option = "NModeHotKey", Key = "k", Id = 0x201 }, new { Option = "WorksHotKey", Key = "w", Id = 0x204 },
			new { Option = "SModeHotKey", Key = "KP_Multiply", Id = 0x208 }, new { Option = "USignHotKey", Key = "equal", Id = 0x20B },
			new { Option = "SInfoHotKey", Key = "slash", Id = 0x20D }, new { Option = "SaverHotKey", Key = "apostrophe", Id = 0x20E },
			new { Option = "BlankHotKey", Key = "bracketright", Id = 0x20F }, new { Option = "QuickHotKey", Key = "period", Id = 0x211 },
			new { Option = "DigitHotKey", Key = "4", Id = 0x104 }, new { Option = "ModesHotKey", Key = "g", Id = 2 },
			new { Option = "HKeysHotKey", Key = "comma", Id = 0x210 },
		};
		foreach (var group in groups)
		{
			Assert.Equal(group.Id, X.Press("Control_L", "Alt_L", group.Key));
			App.Call("ToggleOption", group.Option);
			Assert.Equal(-1, X.Press("Control_L", "Alt_L", group.Key));
			App.Call("ToggleOption", group.Option);
		}
		Assert.Equal(-1, X.Press("Control_L", "Alt_L", "KP_4"));
		App.Call("ToggleOption", "RightDigits");				// the numeric pad's digits
		Assert.Equal(0x104, X.Press("Control_L", "Alt_L", "KP_4"));
		App.Call("ToggleOption", "RightDigits");
	}
}
