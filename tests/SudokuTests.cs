/*
 * Holds a known puzzle and its solution as 81-digit strings read row by row, with Parse turning
 * them into a Sudoku for these tests and the solver tests, and checks candidate tracking, the
 * no-repeat rule and console printing.
 */
using System;
using System.IO;
using Xunit;

namespace SolveSudoku.Tests
{
    public class SudokuTests
    {
        public const string Puzzle =
            "530070000600195000098000060800060003400803001700020006060000280000419005000080079";
        public const string Solution =
            "534678912672195348198342567859761423426853791713924856961537284287419635345286179";

        /// <summary>
        /// Cell i goes to row i / 9 and column i % 9, so index 40 is the centre (4,4); each digit
        /// is its character code minus '0', and '0' is an empty cell.
        /// </summary>
        public static Sudoku Parse(string cells)
        {
            Sudoku s = new Sudoku();
            for (int i = 0; i < 81; i++)
                s[i / 9, i % 9] = cells[i] - '0';
            return s;
        }

        [Fact]
        public void PlacingADigitRemovesItFromItsPeersOnly()
        {
            Sudoku s = new Sudoku();
            // Writing 0, the empty value, should remove nothing: (0,0) is no peer of (4,4), so the
            // loop still expects all 9 candidates there.
            s[0, 0] = 0;
            s[4, 4] = 5;
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 9; x++)
                {
                    // y / 3 == 1 and x / 3 == 1 pick the centre box, rows and columns 3 to 5;
                    // (4,4) itself also counts as a peer, so it too expects 8.
                    bool peer = y == 4 || x == 4 || (y / 3 == 1 && x / 3 == 1);
                    Assert.Equal(peer ? 8 : 9, s.ValidDigits(y, x));
                    for (int i = 0; i < s.ValidDigits(y, x); i++)
                        Assert.True(!peer || s.ValidDigit(y, x, i) != 5);
                }
        }

        /// <summary>
        /// Positions are cell indexes: 0 and 8 are (0,0) and (0,8), 0 and 72 are (0,0) and (8,0),
        /// and 10 and 20 are (1,1) and (2,2), which share only their box.
        /// </summary>
        [Theory]
        [InlineData(0, 8)] // same row
        [InlineData(0, 72)] // same column
        [InlineData(10, 20)] // same box
        public void ADigitTwiceIsInvalid(int first, int second)
        {
            Sudoku s = new Sudoku();
            s[first / 9, first % 9] = 7;
            Assert.True(s.Valid());
            s[second / 9, second % 9] = 7;
            Assert.False(s.Valid());
        }

        [Fact]
        public void PrintWritesDigitsAndCandidateMasks()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Print writes to Console.Out, so its output is captured here, and the real writer is
            // put back in finally, even if Print throws, so later tests still reach the console.
            Console.SetOut(output);
            try
            {
                Sudoku s = new Sudoku();
                s[0, 0] = 5;
                s.Print();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Splitting on '\n' may leave '\r' at each line end; the prefix and containment checks
            // below still hold when it does.
            string[] lines = output.ToString().Split('\n');
            Assert.Equal(new string('-', 57), lines[0]);
            Assert.StartsWith("|500|000|000|    | 3de 3de 3de| 3de", lines[1]);
            Assert.Contains("| 3fe 3fe 3fe|   1 << 2 =   4", lines[2]);
        }
    }
}
