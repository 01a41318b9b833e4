/*
 * Collection access flags, where UpdatedContent is 6 and so includes ModifyExistingContent's bit
 * 2.
 */
namespace Dalledor {
  [System.Flags]
  internal enum CollectionAccessType
  {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    UpdatedContent = ModifyExistingContent | 4,
  }
}
