namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// Named only by the <c>using Num = …</c> aliases of ImageMetadata.cs and InventoryState.cs, which use none of its
  /// members; it exists so that those aliases resolve.
  /// </summary>
  public static class NumberTransformations
  {
  }
}
