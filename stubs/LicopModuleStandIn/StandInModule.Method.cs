// Stand-in for an LC instrument (see Program.cs): the method setpoints a module keeps. A module
// that names its method's setpoints (MethodSetpoints) takes "NAME value" for each of them and tells
// the value it holds on "NAME?" (its default until set), each change reported by event 217; PARA:DFLT puts them all back to their
// defaults, PARA:MOD 1/0 opens and closes the method for changes (PARA:MOD? tells which);
// AT:<NAME>:DEL deletes a timetable the module does not keep. A module's own commands come first.
using System.Collections.Generic;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        private readonly Dictionary<string, string> mMethod = new Dictionary<string, string>();
        private const int MethodChanged = 217;
        private bool mMethodOpen;

        /// <summary>The setpoints of the module's method and their defaults; none for a module without a method.</summary>
        protected virtual IDictionary<string, string> MethodSetpoints()
        {
            return null;
        }

        /// <summary>The method setpoint a controller set last, else its default; null if the module has no such setpoint.</summary>
        public string MethodSetpoint(string name)
        {
            lock (Sync)
            {
                string value;
                IDictionary<string, string> setpoints = MethodSetpoints();
                if (setpoints == null || !setpoints.ContainsKey(name))
                    return null;
                return mMethod.TryGetValue(name, out value) ? value : setpoints[name];
            }
        }

        /// <summary>The method commands, on a module with a method; null if none of them.</summary>
        private string Method(string header, string argument)
        {
            IDictionary<string, string> setpoints = MethodSetpoints();
            if (setpoints == null)
                return null;
            switch (header)
            {
                case "PARA:MOD": mMethodOpen = Number(argument, 0, 1) == 1; return "";
                case "PARA:MOD?": return mMethodOpen ? "1" : "0";
                case "PARA:DFLT": mMethod.Clear(); return "";
            }
            if (header.StartsWith("AT:") && header.EndsWith(":DEL"))
                return setpoints.ContainsKey(header.Substring(3, header.Length - 7)) ? "" : null;
            string name = header.TrimEnd('?');
            if (!setpoints.ContainsKey(name))
                return null;
            if (header.EndsWith("?"))
                return MethodSetpoint(name);
            if (argument.Length == 0)
                throw new System.ArgumentException(header);
            mMethod[name] = argument;
            Raise("EF", MethodChanged, 0);
            return "";
        }
    }

    public sealed partial class BinaryPumpModule
    {
        /// <summary>Stop and post time (min), maximal injection, lower pressure limit; its flow, composition and upper limit it keeps itself.</summary>
        protected override IDictionary<string, string> MethodSetpoints()
        {
            return new Dictionary<string, string> { { "STPT", "0.00" }, { "POST", "0.00" }, { "MAIN", "-1" }, { "LOPR", "0" }, { "CBLT", "100" }, { "FLOW", "" }, { "COMP", "" }, { "HIPR", "" } };
        }
    }

    public sealed partial class AutosamplerModule
    {
        /// <summary>Stop and post time (min), draw and eject speeds (µl/min), injection program and its mode; its injection volume it keeps itself.</summary>
        protected override IDictionary<string, string> MethodSetpoints()
        {
            return new Dictionary<string, string> { { "STPT", "0.00" }, { "POST", "0.00" }, { "DSPD", "200" }, { "ESPD", "200" }, { "MAIN", "-1" }, { "IPRG", "-1" } };
        }
    }

    public sealed partial class DetectorModule
    {
        /// <summary>Stop and post time (min), temperature control, signal 1, peak width, spectra, visible lamp, slit, raw data format; its UV lamp (UVON) it keeps itself.</summary>
        protected override IDictionary<string, string> MethodSetpoints()
        {
            return new Dictionary<string, string> { { "STPT", "0.00" }, { "POST", "0.00" }, { "TCTL", "1" }, { "SIG1", "254,4,0,0" }, { "PKWD", "4" }, { "MEMO", "0" },
                { "VION", "0" }, { "SLIT", "1" }, { "RAWF", "0,0" } };
        }
    }
}
