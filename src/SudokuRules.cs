namespace SolveSudoku
{
    /// <summary>
    /// The rule Valid checks: a digit 1-9 appears only once in any row, column or box. 0 is an
    /// empty cell.
    /// </summary>
    public partial class Sudoku
    {
        bool ValidRow(int y)
        {
            int seen = 0;
            for (int x = 0; x < 9; x++)
                if (Repeats(ref seen, sudoku[y, x]))
                    return false;
            return true;
        }

        bool ValidColumn(int x)
        {
            int seen = 0;
            for (int y = 0; y < 9; y++)
                if (Repeats(ref seen, sudoku[y, x]))
                    return false;
            return true;
        }

        /// <summary>
        /// boxRow and boxCol number the boxes 0 to 2.
        /// </summary>
        bool ValidBox(int boxRow, int boxCol)
        {
            int seen = 0;
            for (int i = 0; i < 9; i++)
                if (Repeats(ref seen, sudoku[boxRow * 3 + i / 3, boxCol * 3 + i % 3]))
                    return false;
            return true;
        }

        /// <summary>
        /// Marks digit as seen and tells whether it was seen already. Bit 0, an empty cell, is
        /// never marked.
        /// </summary>
        static bool Repeats(ref int seen, int digit)
        {
            int bit = (1 << digit) & ~1;
            bool repeated = (seen & bit) != 0;
            seen |= bit;
            return repeated;
        }
    }
}
