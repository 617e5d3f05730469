// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
namespace TortaVia.Utility.Extend
{
    // src/BLL/PeopleImport.cs imports this namespace but calls nothing from it;
    // a namespace exists only through a type, so this empty one keeps the using valid.
    internal static class ExtendNamespace
    {
    }
}
