/*
 * Contract for a button control that carries instrument command texts and module and firmware
 * check strings, raises SendClicked, and is handed the reply to its query through SetQueryReply.
 */
namespace Agilent.LabDeviceToolkit.UI.LC
{
    using System;
    using Agilent.LabDeviceToolkit.IO;

    //-------------------------------------------------------------------
    public interface ILcButtonCtrl
    {
        int GroupID { get; set; }
        event System.EventHandler SendClicked;
        string Instruction { get; }
        string Query { get; }
        string SetPoints { get; }
        string Title { get; }

        string ModulePattern { get; }

        string CheckOTYPE { get; }

        string CheckOPT { get; }

        string CheckMinFW { get; }

        string CheckMaxFW { get; }

        bool ResidentMode { get; }

        void SetQueryReply(string reply);
    }
}
