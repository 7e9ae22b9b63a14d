namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// The tag (EEPROM) command set of a module and the state words its state query answers: the
    /// TAG: commands on Nucleus modules, the older RFID: commands elsewhere.
    /// </summary>
    internal class Identifier
    {
        public Identifier(bool isNucleus)
        {
            string prefix = isNucleus ? "TAG:" : "RFID:";
            ListTags = prefix + "TAGS?";
            ListFields = prefix + "FIELDS?";
            Read = prefix + "GET?";
            Write = prefix + "SET";
            State = prefix + "STAT? ";
            Activate = prefix + "ACT ";
            Deactivate = prefix + "DEACT ";
            Unlock = isNucleus ? prefix + "UNLOCK " : string.Empty;
        }

        public string ListTags { get; }
        public string ListFields { get; }
        public string Read { get; }
        public string Write { get; }
        public string State { get; }
        public string Activate { get; }
        public string Deactivate { get; }
        public string Unlock { get; }

        public string TagReady => "Ready";
        public string TagError => "ERROR";
        public string TagInactive => "INACTIVE";
    }
}
