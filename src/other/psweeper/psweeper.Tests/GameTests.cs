/*
 * Drives the psweeper game through the Host plug-in and reads the board as the string content of
 * the buttons b00 to b99. Small helpers read one cell by row and column, treat a visible new-game
 * button as a lost game, click cells in row order until a loss, and start the clock with a safe
 * first click followed by a wait of over a second. Each test builds its own Plugin, but the stubs
 * keep the dispatcher's timers and the open child windows in static state, so all tests share
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Host;
using Xunit;

namespace psweeper.Tests
{
    // Each test starts psweeper through the host's own start and clicks as the host does.
    public class GameTests
    {
        /// <summary>
        /// Searches the whole tree under the root visual by Name; it gives null when no element has
        /// that name or when that element is not a T.
        /// </summary>
        static T Find<T>(Plugin plugin, string name) where T : class
        {
            return ((FrameworkElement)plugin.App.RootVisual).FindName(name) as T;
        }

        /// <summary>
        /// Cell names are "b" followed by the row digit and then the column digit, so b37 is row 3,
        /// column 7; coordinates off the 10x10 board give null, which the neighbour scan relies on
        /// at the edges.
        /// </summary>
        static string Cell(Plugin plugin, int i, int j)
        {
            if (i < 0 || j < 0 || i > 9 || j > 9)
                return null;
            return (string)Find<Button>(plugin, "b" + i + j).Content;
        }

        static bool Lost(Plugin plugin)
        {
            // The tests take a visible new-game button to mean the game is over, and
            // AssertNewBoard checks that a fresh board hides it.
            return Find<Button>(plugin, "btnnew").Visibility == Visibility.Visible;
        }

        // Clicks the cells in order until a mine ends the game.
        static void PlayUntilLost(Plugin plugin)
        {
            // n runs from 0 to 99, with n / 10 as the row and n % 10 as the column, so n = 47
            // clicks b47; the loop stops as soon as a loss shows.
            for (int n = 0; n < 100 && !Lost(plugin); n++)
                plugin.Click("b" + n / 10 + n % 10);
        }

        // A safe first click, on a new board after each mine, then a wait of over a second.
        static Plugin StartClock()
        {
            Plugin plugin = new Plugin();
            // The n == 0 test forces one pass before any game is lost; after that, each loss gives
            // a new board and a try at the next cell (b00, then b01, and so on) until a click
            // leaves the game running.
            for (int n = 0; n < 100 && (n == 0 || Lost(plugin)); n++)
            {
                // On the first pass a fresh board hides btnnew, so Plugin.Click finds no visible
                // button and clicks nothing.
                plugin.Click("btnnew");
                plugin.Click("b" + n / 10 + n % 10);
            }
            // The wait lets a later pump find a timer tick due, so the clock can move past 00:00.
            Thread.Sleep(1100);
            return plugin;
        }

        static void AssertNewBoard(Plugin plugin)
        {
            for (int n = 0; n < 100; n++)
                Assert.Equal("", Cell(plugin, n / 10, n % 10));
            Assert.Equal("Minesweeper", Find<TextBlock>(plugin, "txtmsg").Text);
            Assert.Equal("00:00", Find<TextBlock>(plugin, "txttime").Text);
            Assert.False(Lost(plugin));
        }

        [Fact]
        public void StartShowsABlankBoard()
        {
            Plugin plugin = new Plugin();

            AssertNewBoard(plugin);
            Assert.Equal(Visibility.Visible, Find<Button>(plugin, "btnhelp").Visibility);
        }

        [Fact]
        public void RevealedCellsCountTheMinesAroundThemAndZerosOpenTheirNeighbours()
        {
            Plugin plugin = new Plugin();
            bool zeroSeen = false;
            // Plays up to 50 games to a loss, stopping once a game shows a revealed 0; after a
            // loss the mines show as X, so each count can be checked against them.
            for (int game = 0; game < 50 && !zeroSeen; game++)
            {
                plugin.Click("btnnew");
                PlayUntilLost(plugin);
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        // Only numeric cells are checked; empty cells, X and off-board null are
                        // skipped.
                        if (!int.TryParse(Cell(plugin, i, j), out int count))
                            continue;
                        int mines = 0;
                        // The 3x3 scan also visits the cell itself, which is a number and so never
                        // adds a mine.
                        for (int di = -1; di <= 1; di++)
                        {
                            for (int dj = -1; dj <= 1; dj++)
                            {
                                string neighbour = Cell(plugin, i + di, j + dj);
                                if (neighbour == "X")
                                    mines++;
                                // Around a 0, every on-board neighbour must be an opened number.
                                if (count == 0 && neighbour != null)
                                    Assert.True(int.TryParse(neighbour, out _), "b" + (i + di) + (j + dj) + " next to the 0 at b" + i + j);
                            }
                        }
                        // For example, a 2 needs exactly two X among its eight neighbours.
                        Assert.Equal(count, mines);
                        zeroSeen |= count == 0;
                    }
                }
            }
            // Fails if none of the 50 games revealed a 0.
            Assert.True(zeroSeen);
        }

        [Fact]
        public void ClockRunsAfterTheFirstSafeClick()
        {
            Plugin plugin = StartClock();

            // Pump runs any timer tick that is due, and StartClock's wait makes one due.
            plugin.Pump();

            Assert.Matches(@"^\d\d:\d\d$", Find<TextBlock>(plugin, "txttime").Text);
            Assert.NotEqual("00:00", Find<TextBlock>(plugin, "txttime").Text);
        }

        // The score counts each opened cell once, however often it is reached or clicked.
        [Fact]
        public void AMineEndsTheGame()
        {
            Plugin plugin = StartClock();
            // Clicks again every cell that already shows a number, to check the score per the
            // comment above; ToList fixes that set before the clicks.
            foreach (int n in Enumerable.Range(0, 100).Where(n => int.TryParse(Cell(plugin, n / 10, n % 10), out _)).ToList())
                plugin.Click("b" + n / 10 + n % 10);
            PlayUntilLost(plugin);

            string[] board = Enumerable.Range(0, 100).Select(n => Cell(plugin, n / 10, n % 10)).ToArray();
            // The game must show exactly 11 mines.
            Assert.Equal(11, board.Count(cell => cell == "X"));
            // Substring(3) takes the seconds of mm:ss, and Math.Max keeps the divisor at least 1;
            // for example, 20 opened cells at 00:04 give 20 * 50 / 4 = 250 with integer division.
            int secs = Math.Max(1, int.Parse(Find<TextBlock>(plugin, "txttime").Text.Substring(3)));
            Assert.Equal("You lost ! Score : " + board.Count(cell => int.TryParse(cell, out _)) * 50 / secs, Find<TextBlock>(plugin, "txtmsg").Text);
            // Clicks the first still-empty cell; a lost board must not change. If no cell is
            // empty, IndexOf gives -1, which builds the name b0-1, and no button has that name.
            plugin.Click("b" + Array.IndexOf(board, "") / 10 + Array.IndexOf(board, "") % 10);
            Assert.Equal(board, Enumerable.Range(0, 100).Select(n => Cell(plugin, n / 10, n % 10)));
        }

        [Fact]
        public void NewStartsAFreshBoard()
        {
            Plugin plugin = StartClock();
            PlayUntilLost(plugin);
            // The clock ran, so the 00:00 checked after New comes from the reset.
            Assert.NotEqual("00:00", Find<TextBlock>(plugin, "txttime").Text);

            plugin.Click("btnnew");

            AssertNewBoard(plugin);
        }

        [Fact]
        public void HelpShowsItsTextsUntilOkOrCancelClosesIt()
        {
            Plugin plugin = new Plugin();
            plugin.Click("btnhelp");

            foreach (string name in new[] { "textBlock1", "textBlock2", "textBlock3" })
                Assert.NotEqual("", ((TextBlock)plugin.Window.FindName(name)).Text);
            // While a child window is open, Plugin.Click looks for names only inside it.
            Assert.True(plugin.Click("OKButton"));
            Assert.Null(plugin.Window);
            plugin.Click("btnhelp");
            Assert.True(plugin.Click("CancelButton"));
            Assert.Null(plugin.Window);
        }

        [Fact]
        public void AnExceptionInAClickIsHandledAndReportedToThePage()
        {
            Plugin plugin = new Plugin();
            ApplicationUnhandledExceptionEventArgs report = null;
            plugin.App.UnhandledException += (sender, e) => report = e;
            // Adds a second, throwing handler to b00; Plugin.Run catches the exception and raises
            // UnhandledException.
            Find<Button>(plugin, "b00").Click += (sender, e) => throw new InvalidOperationException("a \"broken\" click");
            // The stub's HtmlWindow.Eval writes to standard error, so the page's report is
            // captured there.
            TextWriter console = Console.Error;
            StringWriter page = new StringWriter();
            Console.SetError(page);
            try
            {
                plugin.Click("b00");
            }
            finally
            {
                // Restores standard error even if the exception is left unhandled and the click
                // rethrows it.
                Console.SetError(console);
            }

            Assert.True(report.Handled);
            // The expected script turns double quotes into single ones and CRLF into a literal \n,
            // so a "broken" click reads 'broken' inside the string.
            string message = (report.ExceptionObject.Message + report.ExceptionObject.StackTrace).Replace('"', '\'').Replace("\r\n", @"\n");
            Assert.Equal("throw new Error(\"Unhandled Error in Silverlight Application " + message + "\");" + Environment.NewLine, page.ToString());
        }
    }
}
