/*
 * Unit checks of Common's string and key helpers, called directly with no form or thread involved,
 * each covering the edge cases of blank, empty or unknown input.
 */
using System;
using System.Windows.Forms;
using Xunit;

public class CommonTests
{
	[Fact]
	public void Parse_KeepsDigitsAndALeadingMinus()
	{
		// A minus counts only before the first digit, so "5-3" reads as 53, while "-" alone and
		// text without digits give 0.
		Assert.Equal(-12, Common.Parse("x-1a2"));
		Assert.Equal(53, Common.Parse("5-3"));
		Assert.Equal(0, Common.Parse("-"));
		Assert.Equal(0, Common.Parse("abc"));
		Assert.Equal(0, Common.Parse(""));
	}

	[Fact]
	public void AddNextAndEnclose_AddOnlyWhatIsMissing()
	{
		Assert.Equal("a, b", Common.AddNext("a", "b", ", "));
		Assert.Equal("b", Common.AddNext(null, "b", ", "));
		Assert.Equal("a", Common.AddNext("a", " ", ", "));
		Assert.Equal("(x)", Common.Enclose("x)", '(', ')'));
		Assert.Equal("(x)", Common.Enclose("(x)", '(', ')'));
		Assert.Equal("", Common.Enclose("", '(', ')'));
	}

	[Fact]
	public void Substring_TakesAnEndIndexOrACount()
	{
		// Three arguments take an end index, so 1 to 4 gives "bcd"; two take a count, and a count
		// past the length gives the whole string.
		Assert.Equal("bcd", Common.Substring("abcdef", 1, 4));
		Assert.Equal("ab", Common.Substring("abcdef", 2));
		Assert.Equal("abc", Common.Substring("abc", 5));
	}

	[Fact]
	public void GetKeys_ReadsAKeyName()
	{
		Assert.Equal(Keys.Oemplus, Common.GetKeys("oemplus"));
		Assert.Equal(Keys.None, Common.GetKeys(" "));
		Assert.Throws<ArgumentException>(() => Common.GetKeys("NoSuchKey"));
	}
}
