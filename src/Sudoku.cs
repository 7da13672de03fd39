/*
 * Represents a Sudoku grid as a 9x9 digit array plus a parallel 9x9 array of candidate bitmasks.
 * The indexer is the write path that keeps the masks in step: each digit it stores is removed as a
 * candidate from its row, column and 3x3 box. ValidDigits and ValidDigit read those masks so a
 * caller can list the digits still open for a cell. Equality and hashing look only at the digits,
 * and Valid and Solved check the filled grid.
 */
using System;

namespace SolveSudoku
{
    /// <summary>Holds a 9x9 grid. Where 0 indicates uncertain, any other
    /// value is a solution to that cell.
    /// </summary>
    [Serializable()]
    public partial class Sudoku
    {
        int[,] sudoku = new int[9, 9]; // 2 dims: y & x
        /// <summary>
        /// Bit d set means digit d is still a candidate for that cell; bit 0 is never used as a
        /// candidate.
        /// </summary>
        int[,] limits = new int[9, 9];       // bit set for solution candidates >0

        public Sudoku()
        {
            for(int y = 0; y < 9; y++)
                for (int x = 0; x < 9; x++)
                {
                    sudoku[y, x] = 0;
                    // 0x3FE sets bits 1 through 9, so every digit starts as a candidate.
                    limits[y, x] = 0x3FE;
                }
        }

        /// <summary>
        /// Compares only the digits; two grids with equal digits but different candidate masks are
        /// equal.
        /// </summary>
        public static bool operator == (Sudoku s1, Sudoku s2)
        {
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 9; x++)
                    if (s1[y, x] != s2[y, x])
                        return false;


            return true;
        }

        public static bool operator !=(Sudoku s1, Sudoku s2)
        {
            return !(s1 == s2);
        }

        public override bool Equals(object obj)
        {
            Sudoku other = obj as Sudoku;
            // Casting to object avoids calling the overloaded == on a null operand.
            if ((object)other == null)
                return false;
            return (this == other);
        }

        public override int GetHashCode()
        {
            // Each row is read as a nine-digit decimal number, for example 120000009 for the
            // digits 1,2,0,0,0,0,0,0,9. That number is shifted left by 2*y and XORed into h, which
            // is then truncated to int.
            Int64 h = 0;
            for (int y = 0; y < 9; y++)
            {
                Int64 hy = 0;
                for (int x = 0; x < 9; x++)
                {
                    hy *= 10;
                    hy += this[y, x];
                }
                h ^= hy << (y*2);
            }
            return (int)h;
        }

        public Sudoku(Sudoku s)
        {
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 9; x++)
                {
                    // Copies every element, so the new grid's arrays are independent of the
                    // source's.
                    sudoku[y, x] = s.sudoku[y, x];
                    limits[y, x] = s.limits[y, x];
                }
        }

        public int this[int y, int x]
        {
            get { return sudoku[y, x]; }
            set
            {
                sudoku[y, x] = value;
                // The digit is no longer a candidate in its row, column and box. Setting 0
                // clears only bit 0, which is unused, so no mask changes.
                int mask = ~(1 << value);
                // The masks are also cleared for the cell itself. Overwriting a digit never
                // restores the old digit's bits.
                for (int i = 0; i < 9; i++)
                {
                    limits[y, i] &= mask;
                    limits[i, x] &= mask;
                    // The box corner is (y/3*3, x/3*3) and i walks it row by row. For y=4, x=7 and
                    // i=5 this is cell (4,8).
                    limits[y / 3 * 3 + i / 3, x / 3 * 3 + i % 3] &= mask;
                }
            }
        }

        public int ValidDigits(int y, int x)
        {
            return LimitCount(limits[y, x]);
        }

        /// <summary>
        /// Returns the candidate at zero-based position count, in ascending order. With candidates
        /// {2,5,9}, count 1 gives 5, and count 3 or more throws.
        /// </summary>
        public int ValidDigit(int y, int x, int count)
        {
            int limit = limits[y, x];
            int digitsFound = 0;
            for (int i = 1; i < 10; i++)
                if((limit & (1 << i)) > 0)
                {
                    if (digitsFound == count)
                        return i;
                    digitsFound++;
                }
            throw new ArgumentException("Invalid count value");
        }

        public void Print()
        {
            for (int i = 0; i < 57; i++)
                Console.Write("-");
            Console.Write("\n");
            for (int y = 0; y < 9; y++)
            {
                for (int x = 0; x < 9; x++)
                {
                    if (x % 3 == 0)
                        Console.Write("|");
                    Console.Write("{0}", sudoku[y, x]);
                }
                Console.Write("|    ");
                for (int x = 0; x < 9; x++)
                {
                    if (x % 3 == 0)
                        Console.Write("|");
                    // Masks are printed in hex. The trailing legend gives the hex value of each
                    // digit's bit, so the masks can be read by eye.
                    Console.Write(" {0,3}", limits[y,x].ToString("x"));
                }
                int power = 1 << (y + 1);
                Console.Write("|   1 << {0} = {1,3}\n", y + 1, power.ToString("x"));
                if ((y+1) % 3 == 0)
                {
                    for (int i = 0; i < 57; i++)
                        Console.Write("-");
                    Console.Write("\n");                
                }
            }
        }

        public bool Valid()
        {
            for (int y = 0; y < 9; y++)
            {
                if (!ValidRow(y))
                    return false;

                if (!ValidColumn(y))
                    return false;

                // y also serves as the box number: y=5 gives box row 1, box column 2.
                if (!ValidBox(y / 3, y % 3))
                    return false;
            }

            return true;
        }

        public bool Solved()
        {
            // Empty cells do not fail Valid, so Solved separately requires that no cell is 0.
            if (Valid())
            {
                for (int y = 0; y < 9; y++)
                    for (int x = 0; x < 9; x++)
                        if (sudoku[y, x] == 0)
                            return false;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Sums one table entry for each of the three low 4-bit groups, which covers bits 0 to 11
        /// and so the whole candidate mask. ValidDigits returns this sum as the number of
        /// candidates.
        /// </summary>
        static int LimitCount(int limit)
        {
            int[] bitLookUpTable = new int[] { 0, 1, 1, 2, 1, 2, 2, 3, 1, 2, 2, 3, 2, 3, 3, 4 };

            int sum = 0;
            for (int i = 0; i < 3; i++)
            {
                sum += bitLookUpTable[limit & 0xF];
                limit >>= 4;
            }
            return sum;
        }
    }

}
