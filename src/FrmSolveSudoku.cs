/*
 * Runs a Sudoku game on a 9x9 grid of text boxes and keeps a database of generated puzzles in the
 * user's application data folder. At startup the constructor copies the three data files there if
 * the puzzle file is missing, then loads the puzzles, their difficulty order and the progress.
 * Menu handlers move a position through the difficulty-sorted list and load that puzzle's clues as
 * read-only cells. Every edit is checked for validity and solvedness, and a solve that matches the
 * loaded clues marks that position completed and saves it. Generating puzzles runs on a worker
 * thread that reaches the UI only through Invoke.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;

namespace SolveSudoku
{
	/// <summary>
	/// Summary description for FrmSolveSudoku.
	/// </summary>
	public class FrmSolveSudoku : System.Windows.Forms.Form
	{
		/// <summary>
		/// File names are relative to Application.UserAppDataPath; on first run the same names are
		/// copied from Application.StartupPath.
		/// </summary>
		const string sudokuFile = "sudokus.dat";
		const string difficultyFile = "diff.dat";
		const string doneFile = "done.dat";

		private System.Windows.Forms.Panel panelBoard;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem miSolve;
		private System.Windows.Forms.MenuItem miNew;
		private System.Windows.Forms.MenuItem miGenerateGames;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem miNewGame;
		private System.Windows.Forms.MenuItem miNextDifficulty;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem miReTry;
		private System.Windows.Forms.MenuItem miPrevDifficulty;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Indexed by position in the sorted difficulty list, not by game id, so it lines up with
		/// gamePos.
		/// </summary>
		private bool[] completed;
		/// <summary>
		/// Position in the sorted difficulty list of the current game; -1 means no stored game has
		/// been loaded yet.
		/// </summary>
		private int gamePos = -1;
		/// <summary>
		/// Indexed [game id, row, col]; 0 marks an empty cell, and every other value is a given
		/// clue.
		/// </summary>
		private byte[,,] games;
		/// <summary>
		/// Each entry packs (search nodes / 10) * 10000 + game id, for example 237 nodes and id 42
		/// give 230042, so Level yields 23 and GameId yields 42.
		/// </summary>
		private ArrayList difficulty;
		/// <summary>
		/// Set while the solver writes its answer into the cells, so the TextChanged handler does
		/// not announce a win or mark the game completed.
		/// </summary>
		private bool computerSolved = false;

		private FrmProgress progress;

		/// <summary>
		/// Indexed [row, col]; the TabIndex of each box is row * 9 + col.
		/// </summary>
		private TextBox[,] board = new TextBox[9,9];

		public FrmSolveSudoku()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			string dataDir = Application.UserAppDataPath;

			if (!File.Exists(dataDir + "\\" + sudokuFile))
			{
				string[] files = {sudokuFile, difficultyFile, doneFile};

				try 
				{
					// File.Copy does not overwrite, and a failure partway leaves the earlier files
					// copied.
					foreach(string file in files)
						File.Copy(Application.StartupPath + "\\" + file, dataDir + "\\" + file);
				}
				catch (Exception e)
				{
					MessageBox.Show("Failed to copy data files for user!\n\nException:\n"
						+ e.Message, "Error");
				}
			}

			try 
			{
				// Read status file
				using (FileStream fs = new FileStream(dataDir + "\\" + doneFile, 
					FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter bf = new BinaryFormatter();
					completed = (bool[])bf.Deserialize(fs);
					// Read order must match the write order in SaveStatus and GenerateGames: the
					// completed array first, then the position.
					gamePos = (int)bf.Deserialize(fs);
				}

				// Read sudoku file
				using (FileStream fs = new FileStream(dataDir + "\\" + sudokuFile, 
					FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter bf2 = new BinaryFormatter();
					games = (byte[,,])bf2.Deserialize(fs);
				}

				// Read difficulty/order file
				using (FileStream fs = new FileStream(dataDir + "\\" + difficultyFile, 
					FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter bf3 = new BinaryFormatter();
					difficulty = (ArrayList)bf3.Deserialize(fs);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Failed to load completed games file!\n\nException:\n"
					+ e.Message, "Error");
			}

			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
				{
					// CreateTextBox takes y before x, so i is the row; i/3 adds one pixel per box
					// boundary to leave thicker black lines, for example row 3 sits at 7 + 72 + 1
					// = 80.
					board[i,j] = CreateTextBox(7 + i*24 + i/3, 7 + j*24 + j/3, i*9+j);
					panelBoard.Controls.Add(board[i,j]);
				}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmSolveSudoku));
			this.panelBoard = new System.Windows.Forms.Panel();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miGenerateGames = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miNew = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miReTry = new System.Windows.Forms.MenuItem();
			this.miNewGame = new System.Windows.Forms.MenuItem();
			this.miNextDifficulty = new System.Windows.Forms.MenuItem();
			this.miPrevDifficulty = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.miSolve = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// panelBoard
			// 
			this.panelBoard.BackColor = System.Drawing.Color.Black;
			this.panelBoard.Location = new System.Drawing.Point(8, 8);
			this.panelBoard.Name = "panelBoard";
			this.panelBoard.Size = new System.Drawing.Size(232, 232);
			this.panelBoard.TabIndex = 1;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																						 this.menuItem1,
																																						 this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							this.miGenerateGames,
																																							this.menuItem5,
																																							this.miExit});
			this.menuItem1.Text = "&File";
			// 
			// miGenerateGames
			// 
			this.miGenerateGames.Index = 0;
			this.miGenerateGames.Text = "&Generate games";
			this.miGenerateGames.Click += new System.EventHandler(this.miGenerateGames_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "-";
			// 
			// miExit
			// 
			this.miExit.Index = 2;
			this.miExit.Text = "E&xit";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							this.miNew,
																																							this.menuItem2,
																																							this.miReTry,
																																							this.miNewGame,
																																							this.miNextDifficulty,
																																							this.miPrevDifficulty,
																																							this.menuItem4,
																																							this.miSolve});
			this.menuItem3.Text = "&Game";
			// 
			// miNew
			// 
			this.miNew.Index = 0;
			this.miNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.miNew.Text = "&New empty";
			this.miNew.Click += new System.EventHandler(this.miNew_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// miReTry
			// 
			this.miReTry.Index = 2;
			this.miReTry.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
			this.miReTry.Text = "&Try again";
			this.miReTry.Click += new System.EventHandler(this.miReTry_Click);
			// 
			// miNewGame
			// 
			this.miNewGame.Index = 3;
			this.miNewGame.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
			this.miNewGame.Text = "New &game";
			this.miNewGame.Click += new System.EventHandler(this.miNewGame_Click);
			// 
			// miNextDifficulty
			// 
			this.miNextDifficulty.Index = 4;
			this.miNextDifficulty.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			this.miNextDifficulty.Text = "Next difficulty level";
			this.miNextDifficulty.Click += new System.EventHandler(this.miNextDifficulty_Click);
			// 
			// miPrevDifficulty
			// 
			this.miPrevDifficulty.Index = 5;
			this.miPrevDifficulty.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.miPrevDifficulty.Text = "Previous difficulty level";
			this.miPrevDifficulty.Click += new System.EventHandler(this.miPrevDifficulty_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 6;
			this.menuItem4.Text = "-";
			// 
			// miSolve
			// 
			this.miSolve.Index = 7;
			this.miSolve.Text = "&Solve current game";
			this.miSolve.Click += new System.EventHandler(this.miSolve_Click);
			// 
			// FrmSolveSudoku
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(250, 249);
			this.Controls.Add(this.panelBoard);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "FrmSolveSudoku";
			this.Text = "SolveSudoku by Jane Doe";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new FrmSolveSudoku());
		}

		/// <summary>
		/// Builds one 24x24 single-character cell; its TabIndex doubles as the cell's index in
		/// miSolve_Click.
		/// </summary>
		private TextBox CreateTextBox(int y, int x, int tabIndex)
		{
			TextBox tb = new TextBox();

			tb.BorderStyle =  BorderStyle.FixedSingle;
			tb.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular,
				GraphicsUnit.Point, 0);
			tb.Location = new Point(x,y);
			tb.MaxLength = 1;
			tb.Multiline = false;
			tb.Name = tabIndex.ToString();
			tb.Size = new Size(24, 24);
			tb.TabIndex = tabIndex;
			tb.Text = "";
			tb.TextAlign = HorizontalAlignment.Center;
			tb.TextChanged += new System.EventHandler(textBox_TextChanged);

			return tb;
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs after every change to any cell, including changes made in code. An invalid entry is
		/// cleared, which fires this handler again with an empty cell.
		/// </summary>
		private void textBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!Valid())
			{
				((TextBox)sender).Text = "";
				MessageBox.Show("Invalid board, digits 1-9 must only\nappear once in any row, column or box.",
					"Error");
			}
			else
			{
				Sudoku s = GetSudoku();
				if (s.Solved() && !computerSolved)
				{
					if (gamePos != -1)
					{
						bool result = true;
						// The solve counts only if every clue of the loaded game is unchanged, so
						// editing a given cell cannot earn completion.
						int game = GameId(gamePos);
						for (int i = 0; i < 9; i++)
							for (int j = 0; j < 9; j++)
							{
								byte b = games[game, i, j];
								if ((b != 0) && (b != s[i, j]))
									result = false;
							}

						if (result)
						{
							completed[gamePos] = true;
							SaveStatus();
						}
					}

					// Locks the finished board until a new or loaded game unlocks it.
					foreach (TextBox tb in board)
					{
						tb.ReadOnly = true;
					}

					MessageBox.Show("Game solved!");
				}
			}
		}

		/// <summary>
		/// With MaxLength 1, checking the first character covers the whole entry, and GetSudoku's
		/// int.Parse then always sees a digit.
		/// </summary>
		private bool Valid()
		{
			// Check that only digits are entered
			foreach (TextBox tb in board)
			{
				if (tb.Text == "")
					continue;

				if ((tb.Text[0] < '1') || (tb.Text[0] > '9'))
					return false;
			}

			// Now check the board
			Sudoku s = GetSudoku();
			return s.Valid();
		}

		private void miSolve_Click(object sender, System.EventArgs e)
		{
			// Locked before solving; each cell gets its own lock back only if solving fails.
			bool[] locked = new bool[81];
			// Remembers each cell's lock by its TabIndex, 0 to 80.
			foreach (TextBox tb in board)
			{
				locked[tb.TabIndex] = tb.ReadOnly;
				tb.ReadOnly = true;
			}

			Sudoku s = GetSudoku();
			SolveSudoku solve = new SolveSudoku();
			solve.Sudoku = s;
			
			bool result = solve.Solve();
			if (result)
			{
				// Each Text assignment below fires textBox_TextChanged; the flag keeps those calls
				// from counting as a player's solve.
				computerSolved = true;
				for (int i = 0; i < 9; i++)
					for (int j = 0; j < 9; j++)
					{
						board[i, j].Text = solve.Sudoku[i, j].ToString();
					}
				computerSolved = false;

				MessageBox.Show("Sudoku solved, searching " + solve.Nodes + " nodes.");
			}
			else
			{
				foreach (TextBox tb in board)
				{
					tb.ReadOnly = locked[tb.TabIndex];
				}

				MessageBox.Show("Failed to solve sudoku!", "Error");
			}
		}

		/// <summary>
		/// Also used by SetSudoku and LoadGame to clear and unlock every cell before new clues are
		/// written.
		/// </summary>
		private void miNew_Click(object sender, System.EventArgs e)
		{
			foreach (TextBox tb in board)
			{
				tb.ReadOnly = false;
				tb.Text = "";
			}
		}

		private void SetSudoku(Sudoku s)
		{
			miNew_Click(null, null);

			// Now set the digits
			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
				{
					if (s[i, j] != 0)
					{
						string digit = s[i, j].ToString();
						board[i, j].Text = digit;
						// Nonzero cells are the puzzle's clues and cannot be edited.
						board[i, j].ReadOnly = true;
					}
				}
		}

		private Sudoku GetSudoku()
		{
			Sudoku s = new Sudoku();
			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
				{
					if (board[i, j].Text != "")
						s[i, j] = int.Parse(board[i, j].Text);
				}

			return s;
		}

		/// <summary>
		/// Runs on a worker thread, so every change to the progress form goes through Invoke. The
		/// loop checks Abort before each game, and an aborted run saves only the games made so far.
		/// </summary>
		private void GenerateGames()
		{
			Invoke((MethodInvoker)delegate { progress.Progress.Maximum = 10000; });
			// The old positions mean nothing for a new database, so the saved position is reset.
			gamePos = -1;

			games = new byte[10000, 9, 9];
			completed = new bool[10000];
			difficulty = new ArrayList();

			NewRandomSudoku nrs = new NewRandomSudoku();
			SolveSudoku ss = new SolveSudoku();

			for (int n = 0; (n < 10000) && !progress.Abort; n++)
			{
				completed[n] = false;
				Sudoku s = nrs.Randomize();

				ss.Sudoku = s;
				ss.Solve();

				// Store nodes and game id
				difficulty.Add((ss.Nodes/10)*10000 + n);

				for (int i = 0; i < 9; i++)
					for (int j = 0; j < 9; j++)
						games[n,i,j] = (byte)s[i,j];

				// The progress bar Maximum of 10000 matches the loop bound, so each game adds one
				// step.
				Invoke((MethodInvoker)delegate { progress.Progress.Value += 1; });
			}

			// An aborted run keeps one completed flag per game made.
			Array.Resize(ref completed, difficulty.Count);

			difficulty.Sort();

			// Save result
			try
			{
				string dataDir = Application.UserAppDataPath;

				// Save sudoku file
				using (FileStream fs = new FileStream(dataDir + "\\" + sudokuFile, 
					FileMode.Create, FileAccess.Write))
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Serialize(fs, games);
				}

				// Save difficulty/order file
				using (FileStream fs = new FileStream(dataDir + "\\" + difficultyFile, 
					FileMode.Create, FileAccess.Write))
				{
					BinaryFormatter bf3 = new BinaryFormatter();
					bf3.Serialize(fs, difficulty);
				}

				// Save status file
				using (FileStream fs = new FileStream(dataDir + "\\" + doneFile, 
					FileMode.Create, FileAccess.Write))
				{
					BinaryFormatter bf2 = new BinaryFormatter();
					bf2.Serialize(fs, completed);
					bf2.Serialize(fs, gamePos);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Failed to save generated games!\n\nException:\n"
					+ e.Message, "Error");
			}

			// Closes the progress form and re-enables the main form disabled in
			// miGenerateGames_Click.
			Invoke((MethodInvoker)delegate
			{
				progress.Close();
				Enabled = true;
				BringToFront();
				Activate();
			});
		}

		private void miGenerateGames_Click(object sender, System.EventArgs e)
		{
			int total = completed.Length;
			int done = 0;
			foreach (bool game in completed)
			{
				if (game)
					done++;
			}

			string info = "Are you sure you want to generate new games?\n" +
				"You have completed " + done + " of the " + total +
				" games in the current database.\n\n" +
				"Generating new games can take several hours.";
			DialogResult result = MessageBox.Show(info, "Info", MessageBoxButtons.YesNo);
			if (result == DialogResult.No)
				return;

			progress = new FrmProgress();
			progress.Text = "Generating new games";
			progress.Show();
			// The main form stays disabled while the modeless progress form runs; GenerateGames
			// enables it again when done.
			Enabled = false;

			ThreadStart ts = new ThreadStart(GenerateGames);
			Thread thread = new Thread(ts);
			thread.Start();
		}

		private void miReTry_Click(object sender, System.EventArgs e)
		{
			if (gamePos == -1)
			{
				MessageBox.Show("No game tried, starting with first game.", "Info");
				gamePos = 0;
				LoadGame();
				return;
			}
			LoadGame();
		}

		/// <summary>
		/// Searches from the current position itself, so an unfinished current game is loaded
		/// again.
		/// </summary>
		private void miNewGame_Click(object sender, System.EventArgs e)
		{
			if (gamePos == -1)
			{
				gamePos = 0;
				LoadGame();
				return;
			}

			// Find next uncompleted game
			int n = gamePos;
			while ((n < completed.Length) && completed[n])
				n++;

			if (n >= completed.Length)
			{
				MessageBox.Show("No more games left!", "Info");
				return;
			}

			gamePos = n;
			LoadGame();
		}

		private void miNextDifficulty_Click(object sender, System.EventArgs e)
		{
			if (gamePos == -1)
			{
				MessageBox.Show("No previous games played, starting with first game.", "Info");
				gamePos = 0;
				LoadGame();
				return;
			}

			// Search until entering new difficulty range
			int n = gamePos;
			// Positions are sorted by level, so passing every position with the current level
			// reaches the next harder level.
			int level = Level(n);
			while ((n < completed.Length) && (level == Level(n)))
				n++;

			// Search for first uncompleted game
			while ((n < completed.Length) && completed[n])
				n++;

			if (n >= completed.Length)
			{
				MessageBox.Show("No more games left!", "Info");
				return;
			}

			gamePos = n;
			LoadGame();
		}

		private void miPrevDifficulty_Click(object sender, System.EventArgs e)
		{
			if (gamePos == -1)
			{
				MessageBox.Show("No previous games played, starting with first game.", "Info");
				gamePos = 0;
				LoadGame();
				return;
			}

			// Search for first uncompleted game with better difficulty
			int level = Level(gamePos) - 1;
			int lP = gamePos;
			for (int n = gamePos; n >= 0; n--)
			{
				if ((level > Level(n)) && (lP != gamePos))
					break;

				if (!completed[n])
					lP = n;
			}

			// The position is unchanged when no uncompleted game lies at or before the current
			// one.
			if (lP == gamePos)
			{
				MessageBox.Show("No more easier games left!", "Info");
				return;
			}

			gamePos = lP;
			LoadGame();
		}

		/// <summary>
		/// Overwrites the status file with the completed flags and the current position, in the
		/// order the constructor reads them.
		/// </summary>
		private void SaveStatus()
		{
			try
			{
				string dataDir = Application.UserAppDataPath;

				// Save status file
				using (FileStream fs = new FileStream(dataDir + "\\" + doneFile, 
					FileMode.Create, FileAccess.Write))
				{
					BinaryFormatter bf2 = new BinaryFormatter();
					bf2.Serialize(fs, completed);
					bf2.Serialize(fs, gamePos);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Failed to save current game position!\n\nException:\n"
					+ e.Message, "Error");
			}
		}

		private int Level(int pos)
		{
			return ((int)difficulty[pos])/10000;
		}

		private int GameId(int pos)
		{
			return ((int)difficulty[pos])%10000;
		}

		private void LoadGame()
		{
			// The status is saved before the board changes, so the chosen position survives a
			// restart even if the game is never solved.
			MessageBox.Show("Game " + gamePos.ToString() +
				"\nDifficulty " + Level(gamePos).ToString(), "Info");
			SaveStatus();

			miNew_Click(null, null);

			int id = GameId(gamePos);
			Sudoku s = new Sudoku();
			for (int i = 0; i < 9; i++)
				for (int j = 0; j < 9; j++)
					s[i,j] = games[id,i,j];

			// Clears the board through SetSudoku and shows the clues of the game found in the list
			// at gamePos.
			SetSudoku(s);
		}
	}
}
