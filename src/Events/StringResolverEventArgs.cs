/*
 * Event data carrying a string Value that a handler can read or set.
 */
using System;

namespace TeachMe.Application.Events
{

  public class StringResolverEventArgs : EventArgs
  {

    #region Properties

    public string Value { get; set; } // Value
    
    #endregion

  } // StringResolverEventArgs
}
