using System.IO;
using TortaVia.Cache;
using TortaVia.MessageQueue;

namespace TortaVia.NetTrmp.Environment
{
    /// <summary>
    /// The process-wide services the business layer uses: the in-process cache and the message queue.
    /// </summary>
    public static class NetTrmpEnvironment
    {
        // The setting naming the message-queue folder; when unset, "nettrmp-mq" under the temp folder.
        private const string MessageQueueFolderVariable = "NETTRMP_MQ_DIR";

        /// <summary>
        /// The cache shared by the whole process.
        /// </summary>
        public static InProcessCache InProcessCache { get; } = new InProcessCache();

        /// <summary>
        /// The message queue, in the folder named by the environment variable NETTRMP_MQ_DIR when the class is
        /// first used (default: "nettrmp-mq" under the temp folder); <see cref="FolderMessageQueue.Folder"/> tells which.
        /// </summary>
        public static FolderMessageQueue MessageQueue { get; } = new FolderMessageQueue(
            System.Environment.GetEnvironmentVariable(MessageQueueFolderVariable) is { Length: > 0 } folder
                ? folder
                : Path.Combine(Path.GetTempPath(), "nettrmp-mq"));
    }
}
