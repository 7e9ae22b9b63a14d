/*
 * Declares event delegates for requesting a screen by type and for passing a string.
 */
using System;

namespace Agilent.InstrDiag.UI
{
  public delegate void ShowScreenHandler(object sender, Type screenType);

  //for string args
  public delegate void StringHandler(object sender, string args);
}
