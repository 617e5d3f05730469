// A small working replacement of the maker's TortaVia.MessageQueue library, written from its callers in src/.
using System.IO;

namespace TortaVia.MessageQueue
{
    /// <summary>
    /// A message queue held in a folder: each published message is one JSON file in the sub-folder of its message type.
    /// </summary>
    public class FolderMessageQueue
    {
        /// <summary>
        /// A queue over the folder (made when missing).
        /// </summary>
        public FolderMessageQueue(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// The folder holding the messages: {Folder}/{MessageTypeId}/{time}-{id}.json.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// A publisher of messages of type <typeparamref name="T"/> under the setting's message type.
        /// </summary>
        public Publisher<T> CreatPublisher<T>(PublishSetting<T> setting)
        {
            return new Publisher<T>(Path.Combine(Folder, setting.MessageTypeId.ToString()));
        }
    }
}
