using Xunit;

public class StartTests
{
	[Fact]
	public void J1_StartShowsTheMonitorsValues()
	{
		Assert.Equal("Monitor - Brightness", App.Caption);
		Assert.Equal(" 60 : 50", App.Values);
	}
}
