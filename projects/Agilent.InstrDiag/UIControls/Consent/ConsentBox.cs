using Agilent.InstrDiag.Controller.Consent;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UIShared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls.Consent
{
    /// <summary>
    /// Class to show consent overlays
    /// For more information of consent system go to: <seealso cref="ConsentController"/>
    /// </summary>
    public class ConsentBox
    {
        /// <summary>
        /// shows an overlay on the form to be overlayed
        /// </summary>
        /// <param name="toBeOverlayed"></param>
        /// <param name="agreementInfo"></param>
        /// <param name="answerHandler"></param>
        public static void ShowOverlay(Control toBeOverlayed, ConsentAgreementInfo agreementInfo, Action<ConsentAgreementInfo, GivenAnswer> answerHandler, GivenAnswer lastAnswer = null)
        {
            // The overlay cannot be closed by the user. The content closes it with ForceClose
            // after an answer has been passed to the callback.
            OverlayWindow olw = new OverlayWindow(toBeOverlayed)
            {
                AllowClose = false,
                Title = "",
                UseParentControlAsBackground = true,
                PreferedWindowSize = new Size(600, 500),
            };
            ConsentBoxContent cbc = new ConsentBoxContent(olw, answerHandler);
            cbc.LoadAgreement(agreementInfo, lastAnswer);
            cbc.Dock = DockStyle.Fill;
            olw.Controls.Add(cbc);
            olw.Show();
        }
    }

    /// <summary>
    /// This is a content for consent questions that is meant to be placed in an overlay
    /// For more information of consent system go to: <seealso cref="ConsentController"/>
    /// </summary>
    public partial class ConsentBoxContent : UserControl
    {
        private ConsentAgreementInfo info = null;

        /// <summary>
        /// Cached version of the currently given answer
        /// </summary>
        public int[] Answer = null;

        /// <summary>
        /// overlay window just storedto close it after a given answer was written
        /// </summary>
        private readonly OverlayWindow overlayWindow = null;

        /// <summary>
        /// a callback that triggers after a given answer could be set
        /// </summary>
        private readonly Action<ConsentAgreementInfo, GivenAnswer> answerHandler = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsentBoxContent" /> class.
        /// </summary>
        public ConsentBoxContent()
        {
            InitializeComponent();
        }

        public ConsentBoxContent(OverlayWindow overlayWindow, Action<ConsentAgreementInfo, GivenAnswer> answerHandler) : this()
        {
            this.overlayWindow = overlayWindow;
            this.answerHandler = answerHandler;
        }

        private string GetCSSStyle()
        {
            return "<style type=\"text/css\">body {background-color: " + ColorToCssColor(BackColor) + ";font-family: Arial, Helvetica, sans-serif;}</style>";
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static string ColorToCssColor(Color c) => string.Format("#{0:x2}{1:x2}{2:x2}", c.R, c.G, c.B);

        #region Public methods
        /// <summary>
        /// Loads a agreement with a question an set of answeroptions
        /// For more information of consent system go to: <seealso cref="ConsentController"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="lastAnswer"></param>
        public async void LoadAgreement(ConsentAgreementInfo info, GivenAnswer lastAnswer = null)
        {
            // CreateDirectory does nothing when the folder already exists.
            var UserDataFolder = Path.Combine(AppSet.Settings.RootPath, "Internal", "Tmp", "WebView2UserData");
            Directory.CreateDirectory(UserDataFolder);

            this.info = info;
            // The style block comes first so the page background matches BackColor. Example: RGB
            // 240,240,240 gives "#f0f0f0".
            consentContent.DocumentText = GetCSSStyle() + info.HTMLContent;
            questionLbl.Text = info.Question;
            answerOptionsPanel.Controls.Clear();
            foreach (var option in info.AnswerOptions)
            {
                Control optionControl;
                if (info.MultipleChoice)
                {
                    // The option id goes in Tag, and continueBtn_Click unboxes it with (int), so
                    // ids must be ints. A null lastAnswer leaves every option unchecked.
                    optionControl = new CheckBox()
                    {
                        Tag = option.Id,
                        Text = option.Content,
                        AutoSize = true,
                        Checked = lastAnswer?.Answer.Contains(option.Id) == true
                    };
                }
                else
                {
                    // Radio buttons share answerOptionsPanel, so WinForms lets only one of them be
                    // checked at a time.
                    optionControl = new RadioButton()
                    {
                        Tag = option.Id,
                        Text = option.Content,
                        AutoSize = true,
                        Checked = lastAnswer?.Answer.Contains(option.Id) == true
                    };
                }
                answerOptionsPanel.Controls.Add(optionControl);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Writes the currently selected answers into a GivenAnswer and calls the callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void continueBtn_Click(object sender, EventArgs e)
        {
            // Answers are read from the option controls in panel order, so this can only run after
            // LoadAgreement has built them.
            if (info == null) throw new Exception("Call LoadAgreement first!");
            
            List<int> answers = new List<int>();
            foreach (Control optionControl in answerOptionsPanel.Controls)
            {
                if (info.MultipleChoice)
                {
                    CheckBox chb = optionControl as CheckBox;
                    if (chb.Checked) answers.Add((int)chb.Tag);
                }
                else
                {
                    RadioButton rab = optionControl as RadioButton;
                    if (rab.Checked) answers.Add((int)rab.Tag);
                }
            }
            // A single-choice question needs a selection. A multiple-choice one may be answered
            // with an empty array.
            if (!info.MultipleChoice && answers.Count == 0)
            {
                MessageBox.Show(Resources.Strings.ConsentBoxPleaseSelectAnOption, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The callback runs before the overlay closes, and it receives the agreement type and
            // version plus the UTC answer time.
            answerHandler?.Invoke(info, new GivenAnswer()
            {
                AgreementType = info.Type,
                AgreementVersion = info.Version,
                Answer = answers.ToArray(),
                AnswerDateUTC = DateTime.UtcNow
            });
            overlayWindow?.ForceClose();
        }
        #endregion
    }
}
