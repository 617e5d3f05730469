// A small working replacement of the maker's TortaVia.MessageQueue library, written from its callers in src/.
using System;

namespace TortaVia.MessageQueue
{
    /// <summary>
    /// How messages of type <typeparamref name="T"/> are published.
    /// </summary>
    public class PublishSetting<T>
    {
        /// <summary>
        /// The message type; subscribers find the messages by it.
        /// </summary>
        public Guid MessageTypeId { get; set; }
    }
}
