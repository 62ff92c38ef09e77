namespace Cybelor.EvraRen.Serialization
{
  /// <summary>
  /// How a member marked with XmlPersistAttribute is persisted.
  /// </summary>
  public enum XmlPersistAccess
  {
    None,
    ReadWrite
  }
}
