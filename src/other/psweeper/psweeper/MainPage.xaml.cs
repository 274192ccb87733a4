/*
 * Runs a 10 by 10 Minesweeper board whose buttons are found by name, "b" plus column and row
 * digits. Init places random mines into the field grid and clears the buttons. It runs on load and
 * again from the new-game button. A click on a mine calls GameOver. A click on a safe cell starts
 * the timer on the first move and calls CheckCell, which flood-reveals cells through GetMineCount
 * and ShowButtonValue. The _visited list, the score counter and the over flag are shared across
 * these calls, and Init resets them between games.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace psweeper
{
    public partial class MainPage : UserControl
    {      
        /// <summary>
        /// Revealed cells as "xy" strings; for example, cell (3,4) is "34". Keys stay unique
        /// because both coordinates are single digits.
        /// </summary>
        List<string> _visited = new List<string>();
        /// <summary>
        /// Mine positions as cell indices from 0 to 99.
        /// </summary>
        List<int> _mines = new List<int>();
        /// <summary>
        /// A value of 1 marks a mine and 0 marks an empty cell. It is indexed [column, row], which
        /// is the same order used in the button names.
        /// </summary>
        int[,] field = new int[10, 10];

        /// <summary>
        /// Set on the first safe click so the timer and start time are captured only once per game.
        /// GameOver clears it for the next game.
        /// </summary>
        bool started = false;
        bool over = false;
        int score = 0;

        DispatcherTimer dt = null;
        DateTime? st = null;
        DateTime? et = null;
        TimeSpan ts = new TimeSpan();

        System.Text.StringBuilder rv = new System.Text.StringBuilder();

        public MainPage()
        {

            InitializeComponent();
            Loaded += new RoutedEventHandler(MainPage_Loaded);

            // Each tick recomputes the elapsed time from st, so the clock stays correct however
            // often the ticks arrive.
            dt = new System.Windows.Threading.DispatcherTimer();
            dt.Interval = new TimeSpan(1000);
            dt.Tick += new EventHandler(dt_Tick);
        }
        
        void dt_Tick(object sender, EventArgs e)
        {

            // st is set in b_Click before dt.Start, so st.Value has a value whenever ticks run.
            et = DateTime.Now;
            ts = et.Value.Subtract(st.Value);

            // Shows the minutes and seconds parts zero-padded as mm:ss; for example, 65 seconds
            // elapsed shows "01:05".
            txttime.Text = ts.Minutes < 10 ? "0" + ts.Minutes : ts.Minutes.ToString();
            txttime.Text += ":";
            txttime.Text += ts.Seconds < 10 ? "0" + ts.Seconds  : ts.Seconds.ToString();
        }
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }
        private void Init()
        {
            // GenerateMines must run before the field is rebuilt, because the loop below reads
            // _mines.
            GenerateMines(10, 100);

            for (int i=0 ; i<=field.GetUpperBound(0) ; i++)
            {
                for (int j = 0; j <= field.GetUpperBound(1); j++)
                {
                    field[i, j] = 0;
                }
            }
            foreach (int i in _mines)
            {
                // Maps a cell index to [column, row]; for example, index 47 sets field[7,4].
                field[i % 10, i / 10] = 1;
            }
            for (int i = 0; i <= field.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= field.GetUpperBound(1); j++)
                {
                    // Assumes the layout contains buttons named b00 through b99.
                    Button b = LayoutRoot.FindName("b" + i + "" + j) as Button;
                    b.Content = "";
                }
            }
            over = false;
            score = 0;
            txttime.Text = "00:00";
            txtmsg.Text = "Minesweeper";
            _visited.Clear();
            btnnew.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Reveals a cell and, if it has no neighbouring mines, recursively reveals all eight
        /// neighbours. The recursion stops at the board edges, at mines, and at cells already in
        /// _visited.
        /// </summary>
        private void CheckCell(int x, int y)
        {
            int oi = x;
            int oj = y;

            if (x < 0 || y < 0)
                return;
            if (x > field.GetUpperBound(0))
                return;
            if (y > field.GetUpperBound(1))
                return;

            // After this decrement and the increments below, x and y hold their starting values
            // again.
            if (--x < -1 || --y < -1)
                return;
            if (++x > field.GetUpperBound(0))
                return;
            if (++y > field.GetUpperBound(1))
                return;

            if (_visited.Contains(x + "" + y))
                return;

            // Mines are never revealed here, so the flood fill stops at them.
            if (field[x, y] > 0)
                return;

            int i = GetMineCount(x, y);
            x = oi;
            y = oj;

            if (i > 0)
            {
                //Show the value and return
                _visited.Add(x + "" + y);
                ShowButtonValue(x, y);
            }
            else if (i == 0)
            {
                try
                {
                    // The cell is marked visited before recursing. Without this, neighbouring
                    // empty cells would call each other endlessly.
                    _visited.Add(x + "" + y);
                    ShowButtonValue(x, y);
                }
                catch (IndexOutOfRangeException)
                {
                }
                //SW 
                CheckCell(x - 1, y - 1);
                // x and y are never changed by the calls, so these resets leave them as they were.
                x = oi;
                y = oj;
                //W
                CheckCell(x - 1, y);
                x = oi;
                y = oj;
                //NW
                CheckCell(x - 1, y + 1);
                x = oi;
                y = oj;
                //S
                CheckCell(x, y - 1);
                x = oi;
                y = oj;
                //N
                CheckCell(x, y + 1);
                x = oi;
                y = oj;
                //SE
                CheckCell(x + 1, y - 1);
                x = oi;
                y = oj;
                //E
                CheckCell(x + 1, y);
                x = oi;
                y = oj;
                //NE
                CheckCell(x + 1, y + 1);
                x = oi;
                y = oj;
            }
        }
        private void ShowButtonValue(int x, int y)
        {
            // Each revealed cell adds one to the score that GameOver turns into the final result.
            score++;
            Button b = LayoutRoot.FindName("b" + x + "" + y) as Button;
            b.Content = GetMineCount(x, y).ToString();
        }
        /// <summary>
        /// Counts mines among the eight neighbours. A neighbour off the board throws
        /// IndexOutOfRangeException, which is swallowed, so a corner cell checks only its three
        /// in-bounds neighbours.
        /// </summary>
        private int GetMineCount(int x, int y)
        {
            int i = 0;

            try
            {
                if (field[x - 1, y - 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            {}
            try
            {
                if (field[x - 1, y] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x - 1, y + 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x, y - 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x, y + 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x + 1, y - 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x + 1, y] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            try
            {
                if (field[x + 1, y + 1] == 1)
                    i++;
            }
            catch (IndexOutOfRangeException) 
            { }
            return i;
        }
        public void GenerateMines(int nos, int boardsize)
        {
            _mines.Clear();
            Random r = new Random(DateTime.Now.Millisecond);

            // The loop runs until the list holds nos + 1 distinct values, so Init's call produces
            // 11 mines. Duplicate draws are discarded and retried.
            while (_mines.Count <= nos)
            {
                int m = r.Next(0,boardsize);

                if (!_mines.Contains(m))
                    _mines.Add(m);
            }
        }

        private void b_Click(object sender, RoutedEventArgs e)
        {
            if (over)
                return;

            Button b = (sender as Button);
            // Gets the digits from the button name; for example, "b34" gives "34", which is column
            // 3 and row 4.
            string s = b.Name.Substring(1, 2);

            int j = int.Parse(s[1] + "");
            int i = int.Parse(s[0] + "");
            if (field[i, j] > 0)
                GameOver();
            else
            {
                if (!started)
                {
                    started = true;
                    st = DateTime.Now;
                    dt.Start();
                }
                CheckCell(i, j);
            }
        }
        private void GameOver()
        {
            for (int i = 0; i <= field.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= field.GetUpperBound(1); j++)
                {
                    if (field[i,j] == 1)
	                {
                        Button b = LayoutRoot.FindName("b" + i + "" + j) as Button;
                        b.Content = "X";
	                }
                }
            }
            over = true;
            started = false;
            dt.Stop();
            btnnew.Visibility = System.Windows.Visibility.Visible;
            // ts.Seconds is only the seconds part of the elapsed time, from 0 to 59. A zero is
            // replaced by 1 so the integer division below cannot throw.
            int secs = ts.Seconds <= 0 ? 1 : ts.Seconds;
            // The integer division happens before Math.Ceiling. For example, a score of 12 over 7
            // seconds gives 600 / 7 = 85.
            txtmsg.Text = "You lost ! Score : " + Math.Ceiling((double)((score * 50) / secs));
        }

        private void btnnew_Click(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void btnhelp_Click(object sender, RoutedEventArgs e)
        {
            help h = new help();
            h.Show();
        }
    }
}
