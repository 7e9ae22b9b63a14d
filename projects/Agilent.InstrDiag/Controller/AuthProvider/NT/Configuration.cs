/*
 * Provides the editor that links each application authorization group to a Windows domain group
 * for the NT provider. The constructor binds the details checkbox to the provider, then builds one
 * row per group from AuthController.Instance.Groups: a text box pre-filled from the provider's
 * stored mappings and a label with the group title, with the group kept in the row panel's Tag. On
 * save, each non-blank box is looked up in the domain, and matches become GroupMapping entries
 * holding SID and name. The list is written back through NTAuthProvider.GroupMappings only when
 * every name resolved, and the hosting box is then closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.DirectoryServices.AccountManagement;

using System.Linq;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    /// <summary>
    /// One stored link between a domain group, kept by SID and by name, and an application group
    /// identifier; lists of these are persisted through NTAuthProvider.GroupMappings.
    /// </summary>
    internal class GroupMapping
    {
        public string NTGroupSID { get; set; }
        public string NTGroupName { get; set; }
        public string LAGroupIdentifier { get; set; }
    }

    public partial class Configuration : UserControl
    {
        IConfigurationEditorBox Box;
        IUserSettings Settings { get; set; }
        NTAuthProvider Provider { get; set; }

        AutoCompleteStringCollection acs;

        public Configuration()
        {
            InitializeComponent();
        }

        internal Configuration(NTAuthProvider provider, IConfigurationEditorBox box): this()
        {
            Box = box;
            Provider = provider;
            Settings = UserSettings.GetSharedInstance("authentication.nt");
            
            // OnPropertyChanged makes ticking the box write AllowUsersToChangeTheirDetails into
            // the provider's settings at once, independent of the save button.
            allowUsersToChangeDetails.DataBindings.Add("Checked", Provider, "AllowUsersToChangeTheirDetails", false, DataSourceUpdateMode.OnPropertyChanged);

            // The header panel has no Tag, and saveBtn_Click relies on that to skip it when
            // walking the rows.
            FlowLayoutPanel outerPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowOnly,
                Height = 23,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false
            };

            // The width of 250 matches the text boxes below so that the header and the rows line
            // up in two columns.
            outerPanel.Controls.Add(new Label
            {
                Width = 250,
                Font = new Font(this.Font, FontStyle.Bold),
                Text = Properties.Resources.NTAuthNTGroup
            });

            outerPanel.Controls.Add(new Label
            {
                AutoSize = true,               
                Font = new Font(this.Font, FontStyle.Bold),
                Text = Properties.Resources.NTAuthLabAdvisorRole
            });

            grpMappings.Controls.Add(outerPanel);

            List<GroupMapping> mappings = Provider.GroupMappings;

            // Each row panel's Tag carries its group, which is how saving later knows which group
            // a text box belongs to.
            foreach(IAuthGroup group in AuthController.Instance.Groups)
            {
                FlowLayoutPanel panel = new FlowLayoutPanel
                {
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    Height = 20,
                    Tag = group,
                    FlowDirection = FlowDirection.LeftToRight,
                    WrapContents = false
                };
                NTGroupAutoCompleteBox txt = new NTGroupAutoCompleteBox();
                txt.Width = 250;
                // Only the first stored mapping for a group is shown; a group without one gets an
                // empty box, which saving skips.
                GroupMapping m = mappings.Find(mp => mp.LAGroupIdentifier == group.Identifier);
                if(m != null)
                {
                    txt.Text = m.NTGroupName;
                }
                panel.Controls.Add(txt);

                panel.Controls.Add(new Label
                {
                    AutoSize = true,
                    Text = group.Title
                });

                grpMappings.Controls.Add(panel);
            }

        }

        /// <summary>
        /// Builds a new mapping list from the boxes rather than editing the stored one, so clearing
        /// a box drops that group's mapping once the save succeeds.
        /// </summary>
        private void saveBtn_Click(object sender, EventArgs e)
        {
            List<GroupMapping> mappings = new List<GroupMapping>();
            bool hasErrors = false;
            foreach(Control ctrl in grpMappings.Controls)
            {
                if((ctrl is FlowLayoutPanel) && (ctrl.Tag != null))
                {
                    IAuthGroup group = ctrl.Tag as IAuthGroup;
                    foreach(Control ctrl2 in ctrl.Controls)
                    {
                        if(ctrl2 is NTGroupAutoCompleteBox)
                        {
                            NTGroupAutoCompleteBox txt = (ctrl2 as NTGroupAutoCompleteBox);
                            // A blank box yields neither a mapping nor an error.
                            if(String.IsNullOrWhiteSpace(txt.Text))
                            {
                                continue;
                            }
                            // Each non-blank box opens its own domain context and runs a principal
                            // search using the typed text as the group name.
                            using (var pc = new PrincipalContext(ContextType.Domain))
                            {
                                
                                using (GroupPrincipal gp = new GroupPrincipal(pc))
                                {
                                gp.Name = txt.Text;

                                using (var searcher = new PrincipalSearcher(gp))
                                using (var result = searcher.FindAll())
                                {

                                if(result.Count() > 0)
                                {
                                    // When several groups match, the first one returned is used,
                                    // and the name stored is the one the domain returns rather
                                    // than the typed text.
                                    var foundGroup = result.First();                                    
                                    
                                    mappings.Add(new GroupMapping
                                    {
                                        NTGroupSID = foundGroup.Sid.Value,
                                        NTGroupName = foundGroup.Name,
                                        LAGroupIdentifier = group.Identifier
                                    });
                                    // Green and red colouring shows the user which names resolved.
                                    ctrl2.BackColor = Color.Green;
                                }
                                else
                                {
                                    ctrl2.BackColor = Color.Red;
                                    hasErrors = true;
                                }
                                }
                                }
                            }
                        }
                    }
                }
            }

            // Any unresolved name blocks the whole save: nothing is stored, not even the entries
            // that resolved, and the editor stays open so the red boxes can be corrected.
            if (hasErrors)
            {
                MessageBox.Show(Agilent.InstrDiag.Properties.Resources.NTAuthDidNotFindNTGroupsMessage, Agilent.InstrDiag.Properties.Resources.NTAuthDidNotFindNTGroupsCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(Agilent.InstrDiag.Properties.Resources.NTAuthMappingsUpdatedMessage,Agilent.InstrDiag.Properties.Resources.NTAuthMappingsUpdatedCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Provider.GroupMappings = mappings;
                // Box is null when the control was made with the public parameterless constructor,
                // hence the null-conditional call.
                Box?.Close();
            }
        }
    }
}
