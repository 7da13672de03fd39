/*
 * Exercises SolveSudoku and NewRandomSudoku against the puzzle and solution kept in SudokuTests,
 * covering a successful solve, a dead end, random puzzle making and the uniqueness check, and then
 * checks that the three seed data files agree with each other.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace SolveSudoku.Tests
{
    public class SolverTests
    {
        [Fact]
        public void SolveFindsTheSolution()
        {
            SolveSudoku solve = new SolveSudoku();
            solve.Sudoku = SudokuTests.Parse(SudokuTests.Puzzle);
            Assert.True(solve.Solve());
            Assert.True(solve.Sudoku == SudokuTests.Parse(SudokuTests.Solution));
            Assert.True(solve.Sudoku.Solved());
            // Nodes must be positive after a solve, so the solver has to count its work rather
            // than leave the count at zero.
            Assert.True(solve.Nodes > 0);
        }

        [Fact]
        public void SolveFailsWithoutASolution()
        {
            // 1-8 in the first row and 9 below the last cell leave that cell no digit.
            SolveSudoku solve = new SolveSudoku();
            solve.Sudoku = SudokuTests.Parse("123456780" + "000000009" + new string('0', 63));
            // No digit repeats yet, so the grid passes Valid; the false result must come from
            // Solve finding no digit for cell (0,8), not from the rule check.
            Assert.True(solve.Sudoku.Valid());
            Assert.False(solve.Solve());
        }

        [Fact]
        public void RandomizeMakesAUniquePuzzle()
        {
            NewRandomSudoku nrs = new NewRandomSudoku();
            Sudoku s = nrs.Randomize();
            Assert.True(s.Valid());
            Assert.False(s.Solved());
            Assert.True(nrs.UniqueSolution(s));
        }

        [Fact]
        public void UniqueSolutionRejectsTwoSolutions()
        {
            // Rows 3 and 4 hold 1 and 3 in columns 5 and 8 either way round.
            char[] cells = SudokuTests.Solution.ToCharArray();
            // Indexes 32 and 35 are row 3, columns 5 and 8, and 41 and 44 are row 4 in the same
            // columns; both rows lie in one band of boxes, so the two fillings are equally valid.
            cells[32] = cells[35] = cells[41] = cells[44] = '0';
            Assert.False(new NewRandomSudoku().UniqueSolution(SudokuTests.Parse(new string(cells))));
        }

        [Fact]
        public void SeedDatabaseAgrees()
        {
            bool[] completed;
            int gamePos;
            byte[,,] games;
            ArrayList difficulty;
            // done.dat holds two objects written one after the other, so they must be read from
            // the same stream in this order: the completed flags first, then the game position.
            using (FileStream fs = File.OpenRead("done.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                completed = (bool[])bf.Deserialize(fs);
                gamePos = (int)bf.Deserialize(fs);
            }
            using (FileStream fs = File.OpenRead("sudokus.dat"))
                games = (byte[,,])new BinaryFormatter().Deserialize(fs);
            using (FileStream fs = File.OpenRead("diff.dat"))
                difficulty = (ArrayList)new BinaryFormatter().Deserialize(fs);

            // The seed must hold position -1, no completed game, and exactly one completed flag
            // and one difficulty entry for each stored game.
            Assert.Equal(-1, gamePos);
            Assert.Equal(difficulty.Count, completed.Length);
            Assert.Equal(difficulty.Count, games.GetLength(0));
            Assert.DoesNotContain(true, completed);
            // The game part of each entry must index a stored game; for example, 10067 names game
            // 67, which needs at least 68 games.
            foreach (int entry in difficulty)
                Assert.InRange(entry % 10000, 0, games.GetLength(0) - 1);
        }
    }
}
