// A small working replacement of the maker's TortaVia.MessageQueue library, written from its callers in src/.
namespace TortaVia.MessageQueue
{
    /// <summary>
    /// Publishing through a <see cref="Publisher{T}"/>.
    /// </summary>
    public static class IPublisherExtend
    {
        /// <summary>
        /// Publishes the message: writes it as a JSON file whose name sorts by publishing time; returns that file's path.
        /// </summary>
        public static string MessagePublish<T>(this Publisher<T> publisher, T message)
        {
            return publisher.Publish(message);
        }
    }
}
