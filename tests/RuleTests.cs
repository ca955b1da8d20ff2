/*
 * Checks the game's rules against the running screens. Each test starts the game through Start,
 * sometimes setting player fields first, then taps named objects or calls screen methods directly
 * and compares what is shown. Rows and Cells turn the letter grid into a short string,
 * OfferedHints does the same for the hint menu and Span for the fold mesh, so expected values can
 * be written as literals. The session test runs a local BackendServer and stops it in a finally
 * block, so a failing assertion leaves no server running.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: row splitting, the level badge and progress bar, hint prices, the email
/// check, the server session and the fold mesh.
/// </summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// The grid's columns and cell width, then each row's cells: a shown letter, "_" for a slot to type,
	/// a space between words; "|" starts the second row when it is shown.
	/// </summary>
	private string Rows()
	{
		FUIEditorGrid first = Screen._LetterGridFirstRow;
		FUIEditorGrid second = Screen._LetterGridSecondRow;
		string rows = first._Columns + "x" + first._CellWidth + " " + Cells(first);
		// A shown second row is appended after "|" even when it holds no cells, which is why the
		// narrow "DJ MAGNIFICENT" layout below ends in a bare "|".
		return second.gameObject.activeSelf ? rows + "|" + Cells(second) : rows;
	}

	private static string Cells(FUIEditorGrid row)
	{
		string cells = "";
		foreach(Transform child in row.transform)
		{
			CGuessLetterGUI cell = child.GetComponent<CGuessLetterGUI>();
			// A shown letter wins over the dot, so a revealed slot reads as its letter even if its
			// dot is still active; a cell with neither is the gap between words.
			cells += cell._Letter.gameObject.activeSelf ? cell._Letter.text : cell._Dot.activeSelf ? "_" : " ";
		}
		return cells;
	}

	[Fact]
	public void LevelsTakeOneRowTwoStandardRowsOrTheNarrowGrid()
	{
		Start(p => p._Progress = 11);
		// Both layouts are about the same total width: 10 columns of 60 make 600, and 14 columns
		// of 42 make 588.
		Assert.Equal("10x60 ____ _|_____", Rows());

		(string thumb, string rows)[] picked =
		{
			("Thumb 009", "10x60 PINK FLOYD"),
			("Thumb 003", "10x60 PULP|FICTION"),
			("Thumb 007", "14x42 THE LORD OF|THE RINGS"),
			("Thumb 010", "14x42 ARNOLD|SCHWARZENEGGER"),
			("Thumb 004", "10x60 TIGER|WOODS"),
		};
		// Only rows longer than ten cells switch to the narrow grid. "THE LORD OF" has 11 cells
		// and "SCHWARZENEGGER" has 14, so both take 14x42, while "PULP|FICTION" fits in two rows
		// of at most ten.
		foreach((string thumb, string rows) in picked)
		{
			Tap("Thumbs");
			Tap(thumb);
			Assert.Equal(rows, Rows());
		}
	}

	[Fact]
	public void AnOverflowingRestTakesTheNarrowGridAndExposeSkipsTheArticle()
	{
		Start(p => { p._Progress = 7; p._Coins = 15; });
		Assert.Equal("14x42 ___ ____ __|___ _____", Rows());
		// The index counts letters only, not spaces: the three-letter article takes indices 0 to
		// 2, so the first letter after it is 3, which is the L that Expose reveals below along
		// with the last letter.
		Assert.Equal(3, Screen.GetFirstLetterIndexAfterArticle());

		Tap("UseHint");
		Tap("Expose");
		Assert.Equal("14x42 ___ L___ __|___ ____S", Rows());
	}

	[Fact]
	public void PeopleNamesShowTheirFirstAndLastLettersButTigerIsTypedWhole()
	{
		Start(p => { p._Progress = 4; p._AdFree = true; });
		// A one-word name takes the plain layout; a short name with a long surname fills the narrow first row.
		Screen.PopulateLetters("MADONNA", "people");
		Assert.Equal("10x60 _______", Rows());
		Screen.PopulateLetters("DJ MAGNIFICENT", "people");
		Assert.Equal("14x42 D_ __________T|", Rows());

		// The typed answer fills only the blank slots: Tiger's level shows no letters, so all ten
		// are typed, while Elvis's shows E and S, so only "LVI" and then "PRESLEY" are typed.
		Screen.LoadLevel(4, true);
		Assert.Equal("10x60 _____|_____", Rows());
		TypeAnswer("TIGERWOODS");
		Assert.Equal(5, Player._Progress);

		Tap("Next");
		Assert.Equal("10x60 E___S|_______", Rows());
		TypeAnswer("LVIPRESLEY");
		Assert.Equal(6, Player._Progress);
	}

	[Fact]
	public void LevelBadgeCountsTensAndTheBarLightsTheUnits()
	{
		Start();
		Screen.SetPlayerLevel(10);
		// The badge is the level divided by ten, rounded up, in two digits: 10 gives 01, 11 gives
		// 02 and 100 gives 10.
		Assert.Equal("01", Screen._Level.text);
		Screen.SetPlayerLevel(11);
		Assert.Equal("02", Screen._Level.text);
		Screen.SetPlayerLevel(100);
		Assert.Equal("10", Screen._Level.text);

		// The bar lights the units of the level from the first segment onward: 13 lights 3. A
		// multiple of ten, such as 20, fills all ten segments instead of none.
		Screen.SetProgressBar(13);
		Assert.Equal(3, Screen._ProgressBar.Count(s => s._Color.a == 1f));
		Assert.True(Screen._ProgressBar.Take(3).All(s => s._Color.a == 1f));
		Screen.SetProgressBar(20);
		Assert.Equal(10, Screen._ProgressBar.Count(s => s._Color.a == 1f));
	}

	private string OfferedHints()
	{
		return string.Join(" ", Game._HintsScreen._UseButtons.Where(b => b.collider2D.enabled).Select(b => b.name));
	}

	[Fact]
	public void HintsAreOfferedForTheirPriceAndAUsedOneStaysOff()
	{
		Start(p => p._Coins = 14);
		Tap("UseHint");
		// At 14 coins nothing is offered, and at 15 Expose and RemoveLetters appear. So both cost
		// at most 15, and Solve costs more than 15 but no more than 30.
		Assert.Equal("", OfferedHints());

		Player._Coins = 15;
		Game._HintsScreen.UpdateHints();
		Assert.Equal("Expose RemoveLetters", OfferedHints());
		Player._Coins = 30;
		Game._HintsScreen.UpdateHints();
		Assert.Equal("Expose RemoveLetters Solve", OfferedHints());

		// Once used, Expose stays off for the level, even after the coins rise to 100 and the menu
		// is opened again.
		Tap("Expose");
		Player._Coins = 100;
		Tap("UseHint");
		Assert.Equal("RemoveLetters Solve", OfferedHints());
	}

	[Fact]
	public void EmailCheckAcceptsAddressesWithADottedDomainOnly()
	{
		foreach(string good in new[] { "ann@example.com", "j-doe@mail.example.co.uk", "x_1@a-b.io" })
		{
			Assert.True(CNotifyForm.IsValidEmailAddressByRegex(good), good);
		}
		foreach(string bad in new[] { null, "", "ann", "ann@example", "@example.com", "ann@.com", "ann.example.com" })
		{
			Assert.False(CNotifyForm.IsValidEmailAddressByRegex(bad), bad);
		}
	}

	[Fact]
	public void ASessionBoundRequestWaitsForTheSessionTheServerHandsOut()
	{
		BackendServer server = new BackendServer();
		server.Start(0);
		try
		{
			Start();
			Game._BackendHelper._ServerUrl = "http://127.0.0.1:" + server.Port;
			List<int> statuses = new List<int>();
			CBackendHelper.OnRequestCompleted answer = (ht, status) => statuses.Add(status);

			Game._BackendHelper.Get("ping", answer);
			// Without a session the request is answered with 401 at once, before any time passes.
			// Since nothing "[Backend]" is printed afterwards, it never reached the server.
			Assert.Equal(new[] { 401 }, statuses);
			Driver.Settle(0.2f);
			Assert.DoesNotContain("[Backend]", Printed());

			Game._BackendHelper.StoreEmail("ann@example.com", answer);
			Driver.Settle(0.2f);
			Game._BackendHelper.Get("ping", answer);
			Driver.Settle(0.2f);
			// StoreEmail gets 200, and the following ping now reaches the server, which is what
			// the printed 404 proves.
			Assert.Equal(new[] { 401, 200, 404 }, statuses);
			Assert.Contains("[Backend] GET /ping -> 404", Printed());
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void UrlValuesAreEscapedSearchTextIsLiteralAndServerNumbersReadAsInt()
	{
		// Arguments come in name/value pairs, and a pair whose value is null is left out. The
		// space becomes "+", "&" becomes %26, "=" becomes %3D and the number 2 is written as plain
		// text.
		Assert.Equal("find?q=Ann+%26+Bo%3D1&n=2", CUtils.CreateGetUrl("find", "q", "Ann & Bo=1", "skip", null, "n", 2));
		// The count starts at 1: the dots in "a.b.c" sit at 1 and 3, so the second one is at 3.
		// "(" is matched as plain text, and with only one in "(a)" the second is not found, giving
		// -1.
		Assert.Equal(3, "a.b.c".NthIndexOf(".", 2));
		Assert.Equal(-1, "(a)".NthIndexOf("(", 2));
		// Server numbers arrive from BSON as long.
		Assert.Equal(200, new System.Collections.Hashtable { { "status", 200L } }.GetInt("status"));
	}

	/// <summary>
	/// The x and y ranges of one of the mesh's three rows of vertices.
	/// </summary>
	private static string Span(Vector3[] vertices, int row, int stripes)
	{
		// The vertices are stored row by row, stripes vertices to a row. Adding 0f turns a -0
		// coordinate into 0, so the format prints "0" rather than "-0".
		Vector3[] part = vertices.Skip(row * stripes).Take(stripes).ToArray();
		return string.Format("{0:0}..{1:0} {2:0}..{3:0}", part.Min(v => v.x) + 0f, part.Max(v => v.x) + 0f,
			part.Min(v => v.y) + 0f, part.Max(v => v.y) + 0f);
	}

	[Fact]
	public void FoldMeshSpansTheScreenAtZeroAndFoldsToItsMiddleAtOne()
	{
		Start();
		CFoldAnimator fold = Game._FoldAnimator;
		int n = fold._StripeCount;
		// Width 640, height 880 (the transition at 640x1136), squeeze 0.8, anchored top left.
		string[,] expected =
		{
			{ "0..640 -880..-880", "0..640 -440..-440", "0..640 0..0" },
			{ "0..640 0..0", "64..576 0..0", "0..640 0..0" },
			{ "0..0 -880..0", "320..320 -880..0", "640..640 -880..0" },
			{ "0..0 -880..0", "0..0 -792..-88", "0..0 -880..0" },
		};
		int c = 0;
		foreach(EFoldDirection direction in new[] { EFoldDirection.FOLD_OUT, EFoldDirection.HORIZONTAL_IN })
		{
			foreach(float progress in new[] { 0f, 1f })
			{
				// FOLD_OUT at 1 collapses every row to y 0 and squeezes the middle row to 80% of
				// 640, which is 512 wide and centred: 64 to 576. HORIZONTAL_IN at 1 squeezes the
				// middle column's 880 height to 704, which leaves 88 at each end: -792 to -88.
				fold.AnimateProgress(direction, progress);
				Mesh mesh = fold.GetComponent<MeshFilter>().mesh;
				Assert.Equal(3 * n, mesh.vertices.Length);
				for(int row = 0; row < 3; row++)
				{
					Assert.Equal(expected[c, row], Span(mesh.vertices, row, n));
				}
				// Index n + n/2 is the middle vertex of the middle row. It takes the shadow colour
				// only when fully folded, while the first vertex stays white.
				Assert.Equal(progress == 0 ? Color.white : fold._Shadow, mesh.colors[n + n / 2]);
				Assert.Equal(Color.white, mesh.colors[0]);
				c++;
			}
		}
	}
}
