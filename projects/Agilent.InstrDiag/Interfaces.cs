/*
 * Declares the screen contracts: optional hooks for entering and leaving a configuration screen,
 * and the core contract for headline, icon, help identifiers, initialization, updates and back
 * navigation.
 */
using System.ComponentModel;
using System.Drawing;

namespace Agilent.InstrDiag
{
  public interface IConfigScreen
  {
    void EnteringScreen();
    /// <summary>
    /// The ref flag lets an implementation report back whether leaving is allowed.
    /// </summary>
    void LeavingScreen(ref bool canLeave);
  }
    
  interface ICoreScreen
  {
    event PropertyChangedEventHandler PropertyChanged;
    string Headline { get; set; }
    Image Icon { get; set; }
    string HelpFileName { get; }
    string HelpID { get; }
    void Initialize(UI.DaidalosMainForm App);
    void UpdateScreen(Ctrl.ChangeType type);
    void BackClick();
  }
}
