using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    /// <summary>
    /// this class creates for one line a control array for different connections. For example
    /// CheckBox1 - Combobox1
    ///           - Combobox2
    ///           - Filler-Label
    /// There are boundary conditions for these controls. For example the checkbox1 should be
    /// checked only 3 times, 2 times for a combination of box 1 and 2 and one time for combination
    /// box 1 and 3.
    /// Checked - Box1 - Box2
    /// 1          1      1
    /// 2          1      1
    /// 3          2      1
    /// </summary>
    public class MultiControlLine
    {
        //set the different distances between the controls
        const int controlDistance = 20;
        const int xItemStart = 5;
        const int xItemWidth = 90;
        const int yLinePos = 60;
        //the different control-collections
        List<CheckBox> mCheckArray;
        List<ComboBox> mComboArray1;
        List<ComboBox> mComboArray2;
        Label l1;
        Label l2;
        Label l3;
        private bool mUseCheck;
        private bool mUseCombo1;
        private bool mUseCombo2;
        //list of boundary conditions
        private List<int[]> mBoundaryConditions;
        //actual line, the next control will placed
        private int mActLines;
        //handle integrity control
        bool mModifyCheckState = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Labels">All kind of labels for the different controls. String.Empty means, that
        /// the respective control are not used.</param>
        public MultiControlLine(string[] Labels)
        {
            //Lines always start with 1
            mActLines = 1;
            //Check array usage
            if (Labels[0].Length > 0)
            {
                //use check array
                l1 = new Label();
                mUseCheck = true;
                //add vertical line label
                l1.Text = Labels[0];
                l1.Location = new System.Drawing.Point(xItemStart, 0);
                l1.AutoSize = true;
                //Create empty control array
                mCheckArray = new List<CheckBox>();
            }
            else
                mUseCheck = false;
            if (Labels[1].Length > 0)
            {
                //use combobox array 1
                mUseCombo1 = true;
                //add vertical line label
                l2 = new Label();
                l2.Text = Labels[1];
                l2.Location = new System.Drawing.Point(xItemStart, 0);
                l2.AutoSize = true;
                //Create empty control array
                mComboArray1 = new List<ComboBox>();
            }
            else
                mUseCombo1 = false;
            if (Labels[2].Length > 0)
            {
                //use combobox array 2
                mUseCombo2 = true;
                //add vertical line label
                l3 = new Label();
                l3.Text = Labels[2];
                l3.Location = new System.Drawing.Point(xItemStart, 0);
                l3.AutoSize = true;
                //Create empty control array
                mComboArray2 = new List<ComboBox>();
            }
            else
                mUseCombo2 = false;

        }
        #region Properties
        /// <summary>
        /// Get the label of check array
        /// </summary>
        public System.Windows.Forms.Label GetLabelControl1
        {
            get
            {
                return l1;
            }
        }
        /// <summary>
        /// Get the label of combo-array1
        /// </summary>
        public System.Windows.Forms.Label GetLabelControl2
        {
            get
            {
                return l2;
            }
        }
        /// <summary>
        /// Get the label of combo-array2
        /// </summary>
        public System.Windows.Forms.Label GetLabelControl3
        {
            get
            {
                return l3;
            }
        }
        /// <summary>
        /// Return the created and configured check array created with 
        /// AddMultiControlLine
        /// </summary>
        public System.Windows.Forms.CheckBox[] GetCheckArray
        {
            get
            {
                // This throws if the check column is off, because the list is never created.
                return mCheckArray.ToArray();
            }
        }
        /// <summary>
        /// Return the created and configured combo box array created with 
        /// AddMultiControlLine
        /// </summary>
        public System.Windows.Forms.ComboBox[] GetComboArrayPos1
        {
            get
            {
                return mComboArray1.ToArray();
            }
        }
        /// <summary>
        /// Return the created and configured combo box array created with 
        /// AddMultiControlLine
        /// </summary>
        public System.Windows.Forms.ComboBox[] GetComboArrayPos2
        {
            get
            {
                return mComboArray2.ToArray();
            }
        }
        /// <summary>
        /// Get the status if check array is used
        /// </summary>
        public bool GetCheckState
        {
            get
            {
                return mUseCheck;
            }
        }
        /// <summary>
        /// Get the status if combo-array 1 is used
        /// </summary>
        public bool GetCombo1State
        {
            get
            {
                return mUseCombo1;
            }
        }
        /// <summary>
        /// Get the status if combo-array 2 is used
        /// </summary>
        public bool GetCombo2State
        {
            get
            {
                return mUseCombo2;
            }
        }
        #endregion
        #region Methode
        /// <summary>
        /// Get the checked state of check array
        /// </summary>
        /// <returns> Array of boolean checked state.</returns>
        public bool[] checkedState()
        {
            bool[] State = new bool[mCheckArray.Count];
            for (int i = 0; i < mCheckArray.Count; i++)
            {
                State[i] = mCheckArray[i].Checked;
            }
            return State;
        }
        /// <summary>
        /// Get the selected state of combo array 1
        /// </summary>
        /// <returns> String array of combo item state.</returns>
        public string[] combo1State()
        {
            string[] State = new string[mComboArray1.Count];
            for (int i = 0; i < mComboArray1.Count; i++)
            {
                // SelectedIndex is always set when a box is created, so SelectedItem is non-null
                // unless the item list was empty.
                State[i] = mComboArray1[i].SelectedItem.ToString();
            }
            return State;
        }
        /// <summary>
        /// Get the selected state of combo array 2
        /// </summary>
        /// <returns> String array of combo item state.</returns>
        public string[] combo2State()
        {
            string[] State = new string[mComboArray2.Count];
            for (int i = 0; i < mComboArray2.Count; i++)
            {
                State[i] = mComboArray2[i].SelectedItem.ToString();
            }
            return State;
        }

        /// <summary>
        /// Add a complete row of different controls.
        /// </summary>
        /// <param name="inputVal">Complete configuration parameters</param>
        public void AddConfiguredControls(EnhancedDialog.genericUIConfiguration inputVal)
        {
            // A null BoundaryConditions keeps any list already set, so boundary checking stays on
            // once it has been enabled.
            if (inputVal.BoundaryConditions != null)
                mBoundaryConditions = inputVal.BoundaryConditions;
            for (int i = 0; i < inputVal.numLines; i++)
            {
                // A line is shown when its box is auto-checked or when the check boxes can be
                // edited. Otherwise the line is still added hidden, so the control lists keep one
                // entry per configured line and the indexes used by the boundary conditions stay
                // aligned.
                if (inputVal.AutoCheck[i] || inputVal.CheckBoxesEnabled)
                    // add a control line from the master line.
                    AddMultiControlLine(inputVal.CheckBoxListLabels[i], 
                                        inputVal.ComboBox1List, 
                                        inputVal.ComboBox2List,
                                        inputVal.AutoCheck[i],
                                        inputVal.CheckBoxesEnabled,
                                        inputVal.ListIndexComboBox2,
                                        inputVal.ListIndexComboBox1);
                else
                   AddInvisibleMultiControlLine(    inputVal.CheckBoxListLabels[i],
                                        inputVal.ComboBox1List,
                                        inputVal.ComboBox2List,
                                        inputVal.AutoCheck[i],
                                        inputVal.CheckBoxesEnabled,
                                        inputVal.ListIndexComboBox2,
                                        inputVal.ListIndexComboBox1);

            }
        }
        /// <summary>
        /// Add a complete row of controls with deactivate mode. The controls are contra variant to mode.
        /// </summary>
        /// <param name="checkName"> Text of check control</param>
        /// <param name="combo1Items"> Items for combo box 1</param>
        /// <param name="combo2Items">Items for combo box 2</param>
        /// <param name="AutoCheck">if true the check control is checked</param>
        /// <param name="Enabled">Enable Flag for all controls</param>
        /// <param name="CheckBox2Index">Index of selected item in box 2</param>
        /// <param name="CheckBox1Index">Index of selected item in box 1</param>
        public void AddInvisibleMultiControlLine(string checkName,
                                        string[] combo1Items,
                                        string[] combo2Items,
                                        bool AutoCheck,
                                        bool Enabled,
                                        int CheckBox2Index,
                                        int CheckBox1Index)
        {
            if (mUseCheck)
            {
                //add check control
                CheckBox checkLine = new CheckBox();
                checkLine.Text = checkName;
                checkLine.AutoSize = true;
                checkLine.Checked = false;
                checkLine.UseVisualStyleBackColor = true;
                checkLine.Visible = true;
                checkLine.Location = new System.Drawing.Point(xItemStart, 100);
                // Tag starts with the initial CheckState; the change handler compares it against
                // the current state to find the box that changed.
                checkLine.Tag = checkLine.CheckState;
                checkLine.Enabled = false;
                // Hidden lines do not advance mActLines, so the next visible line takes the same
                // vertical slot.
                checkLine.Visible = false;
                checkLine.CheckStateChanged += Form1_CheckStateChanged;
                mCheckArray.Add(checkLine);
            }
            if (mUseCombo1)
            {
                //add combobox 1
                ComboBox comboLine1 = new ComboBox();
                comboLine1.Items.AddRange(combo1Items);
                // An index past the end of the list falls back to the first item. With an empty
                // list, setting index 0 throws. A negative index also throws.
                if(comboLine1.Items.Count > CheckBox1Index)
                    comboLine1.SelectedIndex = CheckBox1Index;
                else
                    comboLine1.SelectedIndex = 0;
                comboLine1.Size = new System.Drawing.Size(80, controlDistance);
                comboLine1.Visible = false;
                comboLine1.Enabled = false;
                comboLine1.DropDownStyle = ComboBoxStyle.DropDownList;
                comboLine1.Location = new System.Drawing.Point(xItemStart, mActLines * controlDistance);
                mComboArray1.Add(comboLine1);
            }
            if (mUseCombo2)
            {
                ComboBox comboLine2 = new ComboBox();
                comboLine2.Items.AddRange(combo2Items);
                if (comboLine2.Items.Count > CheckBox2Index)
                    comboLine2.SelectedIndex = CheckBox2Index;
                else
                    comboLine2.SelectedIndex = 0;
                comboLine2.Size = new System.Drawing.Size(80, controlDistance);
                comboLine2.Visible = false;
                comboLine2.Enabled = false;
                comboLine2.DropDownStyle = ComboBoxStyle.DropDownList;
                comboLine2.Location = new System.Drawing.Point(xItemStart, mActLines * controlDistance);
                mComboArray2.Add(comboLine2);
            }
        }
        /// <summary>
        /// Add a complete row of controls with author=simple or single set as mode. The controls are active.
        /// </summary>
        /// <param name="checkName">Text of check control</param>
        /// <param name="combo1Items">Items for combo box 1</param>
        /// <param name="combo2Items">Items for combo box 2</param>
        /// <param name="AutoCheck">if true the check control is checked</param>
        /// <param name="Enabled">Enable Flag for all controls</param>
        /// <param name="CheckBox2Index">Index of selected item in box 2</param>
        /// <param name="CheckBox1Index">Index of selected item in box 1</param>
        public void AddMultiControlLine(string checkName,
                                        string[] combo1Items,
                                        string[] combo2Items,
                                        bool AutoCheck,
                                        bool Enabled,
                                        int CheckBox2Index,
                                        int CheckBox1Index)
        {
            if (mUseCheck)
            {
                //add check control
                CheckBox checkLine = new CheckBox();
                checkLine.Text = checkName;
                checkLine.AutoSize = true;
                // Checked is set before the handler is attached, so an auto-check here never runs
                // the boundary logic.
                checkLine.Checked = AutoCheck;
                checkLine.UseVisualStyleBackColor = true;
                checkLine.Visible = true;
                // The y position is the line number times 20, so line 1 sits at y=20, leaving y=0
                // free for the column label.
                checkLine.Location = new System.Drawing.Point(xItemStart, mActLines*controlDistance);
                checkLine.Tag = checkLine.CheckState;
                checkLine.Enabled = Enabled;
                checkLine.CheckStateChanged += Form1_CheckStateChanged;
                mCheckArray.Add(checkLine);
            }
            if (mUseCombo1)
            {
                //add combobox 1
                ComboBox comboLine1 = new ComboBox();
                comboLine1.Items.AddRange(combo1Items);
                if (comboLine1.Items.Count > CheckBox1Index)
                    comboLine1.SelectedIndex = CheckBox1Index;
                else
                    comboLine1.SelectedIndex = 0;
                comboLine1.Size = new System.Drawing.Size(80, controlDistance);
                comboLine1.Visible = true;
                comboLine1.Enabled = Enabled;
                comboLine1.DropDownStyle = ComboBoxStyle.DropDownList;
                comboLine1.Location = new System.Drawing.Point(xItemStart, mActLines * controlDistance);
                mComboArray1.Add(comboLine1);
            }
            if (mUseCombo2)
            {
                ComboBox comboLine2 = new ComboBox();
                comboLine2.Items.AddRange(combo2Items);
                if (comboLine2.Items.Count > CheckBox2Index)
                    comboLine2.SelectedIndex = CheckBox2Index;
                else
                    comboLine2.SelectedIndex = 0;
                comboLine2.Size = new System.Drawing.Size(80, controlDistance);
                comboLine2.Visible = true;
                // Combo box 2 stays usable on an auto-checked line even when Enabled is false,
                // unlike combo box 1, which follows Enabled alone.
                if (AutoCheck == true)
                    comboLine2.Enabled = true;
                else
                    {
                        if(Enabled == true)
                            comboLine2.Enabled = true;
                        else
                            comboLine2.Enabled = false;
                    }
                comboLine2.DropDownStyle = ComboBoxStyle.DropDownList;
                comboLine2.Location = new System.Drawing.Point(xItemStart, mActLines * controlDistance);
                mComboArray2.Add(comboLine2);
            }
            //increment line pointer
            mActLines++;
        }

        /// <summary>
        /// Event handler if the check box value change. During the event some operations taken
        /// to handle bounderies
        /// </summary>
        void Form1_CheckStateChanged(object sender, EventArgs e)
        {
            //Handle integrity control if boundBounderieses are used
            if (mBoundaryConditions != null)
            {
                // The handler unchecks other boxes below, which raises CheckStateChanged again;
                // this flag stops those nested events from running the boundary logic a second
                // time.
                if (mModifyCheckState)
                    return;
                //local needs
                int mDoubleSelectedParameter = -1;
                //stores boundery index
                int mBoundIndex = -1;
                //set flag
                mModifyCheckState = true;
                //get pressed check box
                CheckBox changedCheckBox = sender as CheckBox;
                // Check for over listed behavior.
                bool boundaryCheckGreenLight = CheckBoundary();


                // Each call to FindChangedBox also refreshes that box's Tag, so after this loop
                // every Tag matches its current state and the next event compares against fresh
                // values.
                for (int i = 0; i < mCheckArray.Count; i++)
                {
                    FindChangedBox(ref mDoubleSelectedParameter,
                        ref mBoundIndex, i);
                }
                //uncheck others if needed
                if ( (mDoubleSelectedParameter != -1 && mBoundIndex != -1) &&
                    boundaryCheckGreenLight)
                {
                    if (mBoundaryConditions != null)
                    {
                        //get all items belonging to the boundery
                        int[] TestList = mBoundaryConditions[mBoundIndex];
                        // Values in a boundary array are indexes into mCheckArray; one that is out
                        // of range throws here.
                        foreach (int act in TestList)
                        {
                            //not the actual and the same
                            if (mDoubleSelectedParameter != act)
                            {
                                //uncheck other boxes
                                mCheckArray[act].Checked = false;
                                //update tag property
                                mCheckArray[act].Tag = mCheckArray[act].CheckState;
                            }
                        }
                    }
                }
                else
                {
                    //keep actual item checked and restore tag property
                    changedCheckBox.Checked = true;
                    changedCheckBox.Tag = changedCheckBox.CheckState;
                }
                // Reset flag
                mModifyCheckState = false;
            }
        }
        /// <summary>
        /// Check if checked parameter complies with boundery conditions.
        /// </summary>
        /// <param name="checkedItem">Index of actual changed check box</param>
        /// <param name="boundaryItem">Index of affected boundery</param>
        /// <param name="i">Boundery item to check out</param>
        void FindChangedBox(ref int checkedItem, ref int boundaryItem, int i)
        {
            //item to work with
            CheckBox item = mCheckArray[i];
            //if the check box changed and this is the new state not unchecked
            if ((item.CheckState != (CheckState)item.Tag) &&
                (item.CheckState != CheckState.Unchecked))
            {
                //used only when boudnery condition exists
                if (mBoundaryConditions != null)
                {
                    // If an index appears in more than one group, the last matching group wins,
                    // because later iterations overwrite boundaryItem.
                    for (int bound = 0; bound < mBoundaryConditions.Count; bound++)
                    {
                        //get all items belonging to the boundery
                        int[] TestList = mBoundaryConditions[bound];
                        foreach (int act in TestList)
                        {
                            //if the list matches actual selected
                            if (i == act)
                            {
                                //save the actual selected index
                                checkedItem = act;
                                //save the boundery index
                                boundaryItem = bound;
                            }
                        }
                    }
                }
            }
            //update tag property
            item.Tag = item.CheckState;
        }
        /// <summary>
        /// Check the boundary settings for pre conditions. This method is called if a boundary condition needed.
        /// Each case must be handled separate. If a new combination have to been created feel free to change the method.
        /// </summary>
        /// <returns> True if the over listing is green else false</returns>
        private bool CheckBoundary()
        {
            //easy check, can be modified if needed
            if (mBoundaryConditions != null && mBoundaryConditions.Count > 0)
                return true;
            else if (mBoundaryConditions == null)
                return false;
            bool[] boundaryCheck = new bool[mBoundaryConditions.Count];
            for (int k = 0; k < boundaryCheck.Length; k++)
            {
                boundaryCheck[k] = false;
            }
            //check over listing of parameter
            for (int i = 0; i < mBoundaryConditions.Count; i++)
            {
                for (int j = 0; j < mBoundaryConditions[i].Length; j++)
                {
                    //if parameter selected
                    if(mCheckArray[i * mBoundaryConditions.Count + j].Checked)
                        boundaryCheck[i] = true;
                }
            }
            //various over listing
            bool boundaryCheckGreenLight = true;
            // The result is true only when every group has at least one checked box.
            foreach (bool priv in boundaryCheck)
                boundaryCheckGreenLight &= priv;
            //if complies return true
            return boundaryCheckGreenLight;
        }
        #endregion
    }
}
