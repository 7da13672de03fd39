namespace SolveSudoku
{
	/// <summary>
	/// Summary description for SolveSudoku.
	/// </summary>
	public class SolveSudoku
	{
		private Sudoku s;
		private int nodes;
		/// <summary>
		/// Search budget; past it Solve gives up and returns false even if a solution exists.
		/// </summary>
		private const int maxNodes = 5000;

		public Sudoku Sudoku
		{
			get { return s; }
			set { s = value; }
		}

		public int Nodes
		{
			get { return nodes; }
		}

		public SolveSudoku()
		{
			s = new Sudoku();
		}

		public bool Solve()
		{
			nodes = 0;
			return SearchSolution(s);
		}

		private bool SearchSolution(Sudoku su)
		{
			nodes++;
			if (su.Solved())
			{
				// On success s holds a copy of the solved board; on failure it keeps the board
				// passed in.
				s = new Sudoku(su);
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
						// Branching on the cell with the fewest candidates keeps the search tree
						// small.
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
				if (SearchSolution(next))
					return true;

				if (nodes > maxNodes)
					return false;
			}

			return false;
		}
	}
}
