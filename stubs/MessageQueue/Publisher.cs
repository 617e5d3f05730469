// A small working replacement of the maker's TortaVia.MessageQueue library, written from its callers in src/.
using System;
using System.IO;
using Newtonsoft.Json;

namespace TortaVia.MessageQueue
{
    /// <summary>
    /// Publishes messages of type <typeparamref name="T"/> into one message-type folder; made by
    /// <see cref="FolderMessageQueue.CreatPublisher{T}"/>, used through <see cref="IPublisherExtend.MessagePublish{T}"/>.
    /// </summary>
    public class Publisher<T>
    {
        private readonly string _folder;

        internal Publisher(string folder)
        {
            _folder = folder;
        }

        internal string Publish(T message)
        {
            Directory.CreateDirectory(_folder);
            string name = $"{DateTime.UtcNow:yyyyMMddHHmmssfffffff}-{Guid.NewGuid():N}";
            string temp = Path.Combine(_folder, name + ".tmp");
            string path = Path.Combine(_folder, name + ".json");
            File.WriteAllText(temp, JsonConvert.SerializeObject(message));
            File.Move(temp, path);
            return path;
        }
    }
}
