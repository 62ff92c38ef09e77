/*
 * Mutable holder for one inventory entry: an id, the plate, the stall and any scofflaw data.
 * NoticeIssuedNotification carries it.
 */
using System;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Controller;
using Cybelor.EvraRen.Utility;
using Cybelor.EvraRen.Printing;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  public class InventoryState
  {
    /// <summary>
    /// Nullable, so it can stay unset until an id is assigned.
    /// </summary>
    public Guid? ID {
      get;
      set;
    }

    public string Plate
    {
      get;
      set;
    }

    public string StallNumber {
      get;
      set;
    }

    public ScofflawDC ScofflawInfo 
    {
      get;
      set;
    }
  }
}
