/*
 * Checks plain data helpers with no engine frames, so the class has no EngineTest base. It covers
 * FileNameUtil splitting paths, PolygonCollisionData reading points under two cultures, and
 * ChapterExpand looking up groups by id.
 */
using System;
using System.Globalization;
using LorroVia;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void FileNamesSplitIntoNameAndExtension()
	{
		// Both '\' and '/' count as folder separators, and a bare name comes back unchanged.
		Assert.Equal("c.png", FileNameUtil.GetFileNameFromPath(@"a\b/c.png"));
		Assert.Equal("c.png", FileNameUtil.GetFileNameFromPath("c.png"));
		// The extension starts at the last dot, so "a.b.png" gives ".png" and removing it leaves
		// "a.b".
		Assert.Equal(".png", FileNameUtil.GetFileExtraName("a.b.png"));
		Assert.True(FileNameUtil.IsExtraNameFile("0123.png", ".png"));
		Assert.Equal("a.b", FileNameUtil.RemoveFileExtraName("a.b.png"));
	}

	[Fact]
	public void PolygonPointsPairUpAndDropAnOddTrailingNumber()
	{
		PolygonCollisionData polygon = new PolygonCollisionData { points = "1,2,-3.5,4,9" };

		// The five numbers in "1,2,-3.5,4,9" make two (x, y) pairs, and the trailing 9 is dropped.
		Assert.Equal(new[] { new Vector2(1, 2), new Vector2(-3.5f, 4) }, polygon.GetPoints());

		// A device whose culture writes decimals with a comma reads the data the same way.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so "-3.5" would misread if the parse followed the
		// current culture. CurrentCulture is shared by later code on this thread, hence the
		// restore in finally.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal(new[] { new Vector2(1, 2), new Vector2(-3.5f, 4) }, polygon.GetPoints());
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ChapterExpandFindsGroupsByIdAndRefusesADuplicate()
	{
		ChapterExpand expand = new ChapterExpand();
		// The entry has id 3, three floats and a name. The second float is what reads back as
		// hpDegree.
		expand.AddData(3, 0.5f, 1.2f, 1.1f, "dash");

		Assert.Equal(1.2f, expand.GetData(3).hpDegree);
		Assert.Null(expand.GetData(4));
		// A second AddData with the same id 3 throws ArgumentException.
		Assert.Throws<ArgumentException>(() => expand.AddData(3, 0, 1, 1, null));
	}
}
