/*
 * Checks that the game's static tables load when a GameSystem component is added, that a malformed
 * row makes the load fail and log its exception, and that the table lookups return the expected
 * rows. The tests share SysTable, Engine, Log and Account state. The malformed-row test therefore
 * writes the original file back and loads the tables again, so later tests see the normal data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TableTests : GameTest
{
	[Fact]
	public void BootLoadsEveryTable()
	{
		ForgetTables();
		new GameObject("GameSystem").AddComponent<GameSystem>();

		Assert.True(SysTable.loaded);
		Assert.Contains("DATA<ITEM>.Load()", Log.ToString());
		Assert.Equal("item_doublecoin", SysTable.Get<SysTable.ITEM>(25).PrefabName);
		Assert.Equal(10000, SysTable.Get<SysTable.CHARACTER>(3).Open_Point);
		Assert.Equal(0.01f, SysTable.Get<SysTable.PARTNERSKILL>(2).GetValue(1), 5);
		Assert.True(GameSystem.newLabelLimitTime > new DateTime(2026, 12, 13));
	}

	[Fact]
	public void BadRowStopsTheLoadWithItsErrorAndALaterLoadSucceeds()
	{
		// EVENT loads after DATACASH and FORTUNECANDY, whose lookups the retry fills again.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables", "EVENT.txt");
		string original = File.ReadAllText(file);
		try
		{
			// The third field "many" is not a number, which is what makes the load fail with the
			// FormatException asserted below.
			File.WriteAllText(file, "1,Event,many\n");
			Engine.Reset();
			ForgetTables();
			new GameObject("GameSystem").AddComponent<GameSystem>();

			Assert.False(SysTable.loaded);
			Assert.Contains("Error: System.FormatException", Log.ToString());

			// A line of spaces and tabs is blank.
			File.WriteAllText(file, original + " \t\n");
			Engine.Reset();
			// Load returns an empty string when it succeeds. The two finds that follow check that
			// this load filled the DATACASH and EVENT lookups again.
			Assert.Equal("", SysTable.Load());
			Assert.Equal(2, SysTable.DATACASH.Find("runner.gem10", 2).ID);
			Assert.Equal(2, SysTable.EVENT.FindEvent(SysTable.EVENT.CONDITIONTYPE.ATTENDANCE, 7).ID);
		}
		finally
		{
			// Runs even if an assert fails, because every other test reads the same shared tables.
			File.WriteAllText(file, original);
			Engine.Reset();
			LoadTables();
		}
	}

	[Fact]
	public void OpenConditionTellsWhatIsMissing()
	{
		string text;
		// OpenCondition returns true, with text naming the requirement, only while the character
		// is still locked. Character 1 gives false and empty text.
		Assert.False(SysTable.Get<SysTable.CHARACTER>(1).OpenCondition(out text));
		Assert.Equal("", text);
		Assert.False(SysTable.Get<SysTable.CHARACTER>(3).OpenCondition(out text));
		Assert.True(SysTable.Get<SysTable.CHARACTER>(4).OpenCondition(out text));
		Assert.Contains("4", text);

		SysTable.CHARACTER valkyrie = SysTable.Get<SysTable.CHARACTER>(2);
		int level = Account.Instance.Level;
		try
		{
			Assert.True(valkyrie.OpenCondition(out text));
			Assert.Contains("8", text);
			// Level 8 meets the requirement reported above, so the character no longer counts as
			// locked. The finally block restores the shared account level.
			Account.Instance.Level = 8;
			Assert.False(valkyrie.OpenCondition(out text));
		}
		finally
		{
			Account.Instance.Level = level;
		}
	}

	[Fact]
	public void SkillTextShowsPercentValueOrLevel()
	{
		Assert.Equal("Candy power up 5%", SysTable.Get<SysTable.CHARACTERSKILL>(1).GetText(1));
		Assert.Equal("Candy power up 15%", SysTable.Get<SysTable.CHARACTERSKILL>(1).GetText(10));
		Assert.Equal("Flies every 29 seconds", SysTable.Get<SysTable.CHARACTERSKILL>(2).GetText(2));
		Assert.Equal("Lucky start level 3", SysTable.Get<SysTable.CHARACTERSKILL>(13).GetText(3));
	}

	[Fact]
	public void CashAndEventRowsAreFoundByTheirKeys()
	{
		Assert.Equal(2, SysTable.DATACASH.Find("runner.gem10", 2).ID);
		// Find matches on both keys, so the same product id with 3 finds no row.
		Assert.Null(SysTable.DATACASH.Find("runner.gem10", 3));
		Assert.Equal(2, SysTable.EVENT.FindEvent(SysTable.EVENT.CONDITIONTYPE.ATTENDANCE, 7).ID);
		Assert.Null(SysTable.EVENT.FindEvent(SysTable.EVENT.CONDITIONTYPE.USER_LV, 7));
	}

	[Fact]
	public void RandomBoosterCanReturnEveryId()
	{
		HashSet<int> seen = new HashSet<int>();
		// The count only matches if every RANDOMBOOSTER id comes up at least once in 200 draws.
		for (int i = 0; i < 200; i++)
			seen.Add(SysTable.RANDOMBOOSTER.GetRandom().ID);

		Assert.Equal(SysTable.Count<SysTable.RANDOMBOOSTER>(), seen.Count);
	}
}
