using System;
using Xunit;

public class SunsetTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	[Fact]
	public void SunsetOfNewYork()
	{
		Location ny = new SunsetSettings().GetLocation();
		AstronomicalTime t = new SunsetTimes().GetSunset(new DateTime(2026, 12, 13), ny, new DaylightSavingsTime());
		Assert.Equal("16:29", t.ToString());
	}
}
