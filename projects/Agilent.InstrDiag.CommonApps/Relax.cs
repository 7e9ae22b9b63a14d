/*
 * Hosts a box-pushing puzzle as an app screen. Init installs an application-wide message filter,
 * loads the saved players and starts the game; Release removes the filter and saves. Progress is
 * kept per player as lines of the form name|level in a text file under DataStoragePath. StartGame
 * reads the current player's level, loads it from an embedded XML resource into a RelaxRules
 * instance and adds a RelaxBoard that draws it. Arrow-key presses reach NextMove through
 * PreFilterMessage, which applies the step to the rules, repaints the board and updates the status
 * label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.CommonApps.Resources;

namespace Agilent.InstrDiag.CommonApps
{
    public partial class Relax : UserControl, IAppScreen, IMessageFilter
    {
        /// <summary>
        /// Stored in the folder given by DataStoragePath; each line holds a player name and the
        /// level reached, separated by '|'.
        /// </summary>
        const string mStorageFileName = "RelaxData.txt";
        /// <summary>
        /// Highest level StartGame will load; stored levels are clamped to 1..40 there.
        /// </summary>
        const int mMaxLevels = 40;

        string mDataPath = "";
        /// <summary>
        /// Raw lines of the storage file, null until ReadData runs; mUserID indexes into it and is
        /// set to 0 by ReadData.
        /// </summary>
        string[] mUsers = null;
        int mUserID = 0;
        Label labelLevel;

        public Relax()
        {
            InitializeComponent();
        }

        #region Relax

        RelaxBoard relaxBoard = null;
        RelaxRules relaxRules = null;

        /// <summary>
        /// Start the game
        /// </summary>
        void StartGame()
        {
            // Falls back to level 1 when there are no users or the current line is not exactly
            // name|level. TryParse yields 0 on bad text, which the clamp turns into 1; a line
            // "Ann|57" loads level 40.
            int level = 1;
            if (mUsers != null && mUserID < mUsers.Length && mUsers[mUserID].Split('|').Length == 2)
            {
                Int32.TryParse(mUsers[mUserID].Split('|')[1], out level);
                level = Math.Max(1, Math.Min(level, mMaxLevels));
            }
            this.labelLevel.Text = string.Format(Strings.RelaxAppNumberOfLevels, level, mMaxLevels);
            // A fresh rules object on each call, so positions and move history start empty.
            relaxRules = new RelaxRules(new Logger(this.log));

            // Read XML file
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Agilent.InstrDiag.CommonApps.Resources.boxworld.xml");
            // Without the resource no level is loaded, but the board below is still created and
            // draws whatever default state the rules hold.
            if (resourceStream == null)
            {
                labelInfo.Text = "Error: no level data found";
            }
            else
            {
                // The stream is disposed even if XML parsing or level loading throws; the
                // exception itself still propagates.
                try
                {
                    relaxRules.LoadLevels(resourceStream);
                    // LoadLevel takes a 1-based number, matching the stored level.
                    relaxRules.LoadLevel(level);
                }
                finally
                {
                    resourceStream.Dispose();
                }
            }

            Image boxImage = Helper.LoadIconFromResource("Agilent.InstrDiag.CommonApps.Resources.IxteVex.png");

            // Board and NextMove share this one RelaxRules instance: the board only reads it to
            // draw, while NextMove changes it.
            relaxBoard = new RelaxBoard(null, new Logger(this.log), relaxRules, boxImage);
            // Sized to the game panel now and kept in step afterwards by panelGame_Resize.
            relaxBoard.Bounds = this.panelGame.Bounds;
            this.panelGame.Controls.Add(relaxBoard);
        }

        /// <summary>
        /// Do one move
        /// </summary>
        /// <param name="key">Key from keyboard to define move</param>
        /// <returns>TRUE: Key was accepted</returns>
        bool NextMove(Keys key)
        {
            bool ret = false;
            Move move = null;
            // Only the four arrow keys produce a move; each maps to a one-cell offset with y
            // growing downward, and each accepted move is recorded for undo.
            switch (key)
            {
                case (Keys.Up):
                    move = this.relaxRules.TryMove(dx: 0, dy: -1, undoable: true);
                    break;
                case (Keys.Down):
                    move = this.relaxRules.TryMove(dx: 0, dy: 1, undoable: true);
                    break;
                case (Keys.Left):
                    move = this.relaxRules.TryMove(dx: -1, dy: 0, undoable: true);
                    break;
                case (Keys.Right):
                    move = this.relaxRules.TryMove(dx: 1, dy: 0, undoable: true);
                    break;
                // Escape, like any unlisted key, leaves move null, so false is returned and the
                // key goes on to normal handling.
                case (Keys.Escape):
                    break;
            }
            // A blocked step, or any step after the puzzle is solved, also yields null, so no
            // repaint or label change happens.
            if (move != null)
            {
                ret = true;
                this.relaxBoard.Repaint();
                // MoveCount is the history position, so it counts moves made minus moves undone.
                int moveCount = this.relaxRules.MoveCount;
                if (this.relaxRules.Solved)
                {
                    this.labelInfo.ForeColor = System.Drawing.Color.Red;
                    this.labelInfo.Text = string.Format(Strings.RelaxAppSolvedNumberOfMoves, moveCount);

                    // The solving player advances one level in mUsers: "Ann|3" becomes "Ann|4",
                    // and an unparsable level gives 0 + 1 = 1. The value is saved by WriteData on
                    // Release and clamped the next time StartGame runs, so "Ann|41" still loads
                    // level 40.
                    int level = 1;
                    if (mUsers != null && mUserID < mUsers.Length && mUsers[mUserID].Split('|').Length == 2)
                    {
                        Int32.TryParse(mUsers[mUserID].Split('|')[1], out level);
                        level++;
                    }
                    mUsers[mUserID] = mUsers[mUserID].Split('|')[0] + "|" + level.ToString();
                }
                else if (moveCount == 1)
                {
                    this.labelInfo.Text = Strings.RelaxAppFirstMove;
                }
                else
                {
                    this.labelInfo.Text = string.Format(Strings.RelaxAppNumberOfMoves, moveCount);
                }
            }
            return ret;
        }

        /// <summary>
        /// Keeps the board covering the game panel; before StartGame runs there is no board to
        /// resize.
        /// </summary>
        private void panelGame_Resize(object sender, EventArgs e)
        {
            if (relaxBoard != null)
            {
                relaxBoard.Bounds = this.panelGame.Bounds;
            }
        }
        #endregion

        #region IAppScreen Members

        /// <summary>
        /// Name of the Tab the template will be shown in
        /// </summary>
        public string AppName
        {
            get { return Strings.RelaxAppName ;}
        }

        /// <summary>
        /// Datailed Description of this Template
        /// </summary>
        public string Description
        {
            get { return Strings.RelaxAppDescription; }
        }

        /// <summary>
        /// Icon to use for this Tab
        /// </summary>
        public Image Icon
        {
            get  {return Helper.LoadIconFromResource("Agilent.InstrDiag.CommonApps.Resources.games_badge.png"); }
        }

        public int Priority
        {
            get { return 5 * 400000; }
        }

        /// <summary>
        /// Name of the Help File that contains the Help Topic
        /// </summary>
        public string HelpName
        {
            get { return "LabAdvisorApps"; }
        }

        /// <summary>
        /// ID of the Help Topic
        /// </summary>
        public string HelpID
        {
        get { return ""; }
        }

        public int MajorVersion
        { get { return 1; } }

        public int MinorVersion
        { get { return 0; } }

        public ProductLevel ValidForLevel
        {
            get { return ProductLevel.Official; }
        }

        public List<int> ValidForProductNumbers
        {
            get
            {
                return null;
            }
        }

        public bool ShowBuyHint
        {
            get
            {
                return false;
            }
        }

        public string DataStoragePath
        {
            get { return mDataPath; }
            set { mDataPath = value; }
        }


        /// <summary>
        /// Called to initialize resources
        /// </summary>
        public void Init()
        {
            // The filter sees keyboard messages for the whole application, not only this control,
            // so arrow keys are taken while this screen is initialized. ReadData must run before
            // StartGame, which reads mUsers and mUserID.
            Application.AddMessageFilter(this);
            ReadData();
            StartGame();
        }

        /// <summary>
        /// Called if resource must be release
        /// </summary>
        public void Release()
        {
            // Removes the filter so keys return to normal handling, then saves progress.
            Application.RemoveMessageFilter(this);
            WriteData();
        }

        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            return true;
        }

        /// <summary>
        /// Callback to request functionality of the AC
        /// </summary>
        public event EventHandler<AppCallEventArgs> CallbackEvent;
        #endregion

        void log(string s)
        {
            Console.WriteLine(s);
        }

        /// <summary>
        /// Loads every line of the storage file into mUsers but lists in the combo box only names
        /// from well-formed name|level lines. If none is found, because the file is absent or has
        /// no such line, a single default player at level 1 replaces mUsers. The first entry is
        /// then selected and becomes the current player.
        /// </summary>
        void ReadData()
        {
            string fileName = Path.Combine(mDataPath, mStorageFileName);
            if (File.Exists(fileName))
            {
                mUsers = File.ReadAllLines(fileName);
                foreach (string user in mUsers)
                {
                    string[] items = user.Split('|');
                    if (items.Length == 2)
                    {
                        this.comboBox1.Items.Add(items[0]);
                    }
                }
            }
            if (this.comboBox1.Items.Count == 0)
            {
                mUsers = new String[] { "User1|1" };
                this.comboBox1.Items.Add("User1");
            }
            this.comboBox1.SelectedIndex = 0;
            mUserID = 0;
        }

        void WriteData()
        {
            // Nothing is written when ReadData has not filled mUsers.
            if (mUsers == null || mUsers.Length == 0) return;
            string fileName = Path.Combine(mDataPath, mStorageFileName);
            List<string> list = new List<string>();
            list.Add(mUsers[mUserID]);
            for (int i = 0; i < mUsers.Length; i++)
            {
                if (i != mUserID) list.Add(mUsers[i]);
            }
            File.WriteAllLines(fileName, list.ToArray());
        }

        /// <summary>
        /// Returning true consumes the key-down, so accepted arrow keys never reach focused
        /// controls; all other messages pass through. WParam carries the virtual-key code, cast
        /// directly to Keys.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            const int WM_KEYDOWN = 0x100;
            if (m.Msg == WM_KEYDOWN)
            {
                return NextMove((Keys)m.WParam.ToInt32());
            }
            return false;
        }
    }
}
