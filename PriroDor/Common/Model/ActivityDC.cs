/*
 * Stored record for one activity. The DataField properties are the columns that the binary file
 * layer persists.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  [DataClass(IsManaged = true)]
  public class ActivityDC : DataClass
  {
    [DataField()]
    public Guid ActivityID
    {
      get;
      set;
    }

    [DataField()]
    public DateTime ActivityDate
    {
      get;
      set;
    }

    [DataField()]
    public int ActivityTypeID
    {
      get;
      set;
    }

    [DataField()]
    public Guid UserID
    {
      get;
      set;
    }

    [DataField()]
    public Guid LocationID
    {
      get;
      set;
    }

    /// <summary>
    /// When is set by Activity.Add, separately from ActivityDate.
    /// </summary>
    [DataField()]
    public DateTime When
    {
      get;
      set;
    }

    [DataField()]
    public decimal GPSLatitude
    {
      get;
      set;
    }

    [DataField()]
    public decimal GPSLongitude
    {
      get;
      set;
    }

    [DataField()]
    public Int64 Int64Data
    {
      get;
      set;
    }

    /// <summary>
    /// The stored string field is declared 128 long.
    /// </summary>
    [DataField("StringData", Length = 128)]
    public string StringData
    {
      get;
      set;
    }

    [DataField()]
    public Guid GuidData
    {
      get;
      set;
    }

    /// <summary>
    /// Each new instance gets a fresh ActivityID and an ActivityDate of local creation time before
    /// any caller fills it.
    /// </summary>
    public ActivityDC() 
      : base()
    {
      ActivityID = Guid.NewGuid();
      ActivityDate = DateTime.Now;
    }
  }
}
