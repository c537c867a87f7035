/*
 * Unit tests of a DataManager built directly, without starting the game: CSV parsing into a keyed
 * table, and expansion of %prod% into a grouped or large-unit number.
 */
using Xunit;

public class DataManagerTests
{
	[Fact]
	public void CsvSkipsHeaderAndDuplicatesPadsShortRowsAndTurnsBackslashIntoNewline()
	{
		var dm = new DataManager();
		// The header line adds no key, the second k1 row and the empty-key row are dropped,
		// backslash becomes a newline, and k2's short row is padded to 4 columns.
		var table = dm.GetParseCheckedCSV("key,a,b\nk1,x\\y,2\nk1,dup,3\n,empty,4\nk2,z\n", 1, 4);
		Assert.Equal(new[] { "k1", "k2" }, table.Keys);
		Assert.Equal(new[] { "k1", "x\ny", "2", "" }, table["k1"]);
		Assert.Equal(4, table["k2"].Length);
	}

	[Theory]
	[InlineData(1234, "1,234")]
	[InlineData(123456789, "1億2,345万6,789")]
	[InlineData(20000000000000000, "2京")]
	public void RepShowsProdInTheLargeFormWhenItIsLarge(long prod, string shown)
	{
		var dm = new DataManager();
		dm.Prod = prod;
		Assert.Equal("prod " + shown, dm.Rep("prod %prod%"));
	}
}
