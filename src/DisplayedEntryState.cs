/*
 * Carries a shown entry's phase and the state of each of its buttons.
 */
using System.Collections.Generic;
using TeachMe.Application.Drawing;

namespace TeachMe.Application
{
  public class DisplayedEntryState
  {
    public Dictionary<EntryButtonType, ButtonState> ButtonsStates
    {
      get; set;
    }

    public DisplayedEntryPhase EntryPhase
    {
      get; set;
    }
  }
}
