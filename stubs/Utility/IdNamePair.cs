// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
namespace TortaVia.Utility
{
    /// <summary>
    /// An id with its display name.
    /// </summary>
    public class IdNamePair<TId, TName>
    {
        /// <summary>
        /// Pairs the id with the name.
        /// </summary>
        public IdNamePair(TId id, TName name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// The id.
        /// </summary>
        public TId Id { get; }

        /// <summary>
        /// The name.
        /// </summary>
        public TName Name { get; }
    }
}
