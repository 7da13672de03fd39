using System;

namespace SolveSudoku
{
	/// <summary>
	/// Summary description for NewRandomSudoku.
	/// </summary>
	public class NewRandomSudoku
	{
		private Sudoku s;
		private int nodes;
		private int solutions;

		public Sudoku Sudoku
		{
			get { return s; }
			set { s = value; }
		}

		public int Nodes
		{
			get { return nodes; }
		}

		public NewRandomSudoku()
		{
			s = new Sudoku();
		}

		/// <summary>
		/// Adds random valid digits one at a time, keeping a digit only if the board stays
		/// solvable, and stops as soon as the solution is unique.
		/// </summary>
		public Sudoku Randomize()
		{
			Sudoku res = new Sudoku();
			SolveSudoku ss = new SolveSudoku();
			Random r = new Random();

			while (!res.Solved())
			{
				Sudoku tmp = new Sudoku(res);

				// Get pos of one empty square
				int col = r.Next(9);
				int row = r.Next(9);

				while (tmp[row, col] != 0)
				{
					col = r.Next(9);
					row = r.Next(9);
				}

				// Set the empty square to a random digit
				int valid = tmp.ValidDigits(row, col);
				// Picks an index from 0 to valid-1 among the cell's valid digits.
				tmp[row, col] = tmp.ValidDigit(row, col, r.Next(valid));

				ss.Sudoku = tmp;
				if (ss.Solve())
				{
					res = new Sudoku(tmp);

					// Check if we have sufficient amount of digits
					if (UniqueSolution(tmp))
						break;
				}
			}

			return res;
		}

		public bool UniqueSolution(Sudoku su)
		{
			solutions = 0;
			SearchUniqueSolution(su);

			return (solutions == 1);
		}

		/// <summary>
		/// Stops exploring once a second solution is found; UniqueSolution reads the solutions
		/// count, not the return value.
		/// </summary>
		public bool SearchUniqueSolution(Sudoku su)
		{
			nodes++;
			if (su.Solved())
			{
				solutions++;
				return true;
			}

			if (!su.Valid())
				return false;
			
			// Find an empty square with the least number of valid digits
			int row = -1;
			int col = -1;
			int valid = -1;
			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
				{
					if (su[i, j] == 0)
					{
						if ((valid == -1) || (su.ValidDigits(i, j) < valid))
						{
							valid = su.ValidDigits(i, j);
							row = i;
							col = j;
						}
					}
				}

			// Should not happen... since we check for solved first
			if (valid == -1)
				return false;

			// Try all possible digits
			for (int i = 0; i < valid; i++)
			{
				Sudoku next = new Sudoku(su);
				next[row, col] = next.ValidDigit(row, col, i);
				SearchUniqueSolution(next);
				
				if (solutions > 1)
					return true;
			}

			if (solutions == 1)
				return true;

			return false;
		}
	}
}
