using System.Runtime.CompilerServices;

// The add-on's entry points (what the program finds in *Main.dll) live in their own assembly and
// use this one's internals.
[assembly: InternalsVisibleTo("Agilent.InstrDiag.LcAddonMain")]
