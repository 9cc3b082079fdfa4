/*
 * Parses delimited text into a string[rows, columns] grid. Lines split on either "\r\n" or "\n".
 * The column count comes from the widest row, and cells a short row lacks stay null. A delimiter
 * other than a comma can be passed, and null text gives a null grid.
 */
using Xunit;

public class CsvParserTests
{
	[Fact]
	public void ParsesRowsIntoAGridWithShortRowsPaddedWithNull()
	{
		string[,] grid = new CsvParser().Parse("id,name,hp\r\n1,bat\n2,golem,30");

		Assert.Equal(3, grid.GetLength(0));
		Assert.Equal(3, grid.GetLength(1));
		Assert.Equal("name", grid[0, 1]);
		Assert.Equal("bat", grid[1, 1]);
		Assert.Null(grid[1, 2]);
		Assert.Equal("30", grid[2, 2]);
	}

	[Fact]
	public void TakesAnyDelimiterAndGivesNullForNoText()
	{
		string[,] grid = new CsvParser().Parse("a;b", ";");

		Assert.Equal(new[,] { { "a", "b" } }, grid);
		Assert.Null(new CsvParser().Parse(null));
	}

	[Fact]
	public void TakesMoreThanFiveHundredLines()
	{
		// Lines "0" through "500" make 501 rows, one past 500, and the last row holds "500".
		string[,] grid = new CsvParser().Parse(string.Join("\n", System.Linq.Enumerable.Range(0, 501)));

		Assert.Equal(501, grid.GetLength(0));
		Assert.Equal("500", grid[500, 0]);
	}
}
