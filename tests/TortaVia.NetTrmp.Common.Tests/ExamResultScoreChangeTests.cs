/*
 * Checks that SendScoreChange writes the change as a JSON file into a message-queue subfolder
 * named by the message type id. The file must deserialize back to the same project id, user name
 * and score.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TortaVia.NetTrmp.Common.BLL.Exam;
using TortaVia.NetTrmp.Environment;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ExamResultScoreChangeTests
    {
        [Fact]
        public void ScoreChangeIsPublishedUnderItsMessageType()
        {
            var folder = Path.Combine(NetTrmpEnvironment.MessageQueue.Folder, Model.Exam.ExamResultScoreChange.MessageTypeId.ToString());
            // Snapshot the files already present; the folder may not exist before the first send.
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json") : new string[0];
            var change = new Model.Exam.ExamResultScoreChange { ProjID = Guid.NewGuid(), Username = "alice", Score = 87.5 };
            ExamResultScoreChange.SendScoreChange(change);
            // other test runs may share the default folder: look for a file that was not there before
            var sent = JsonConvert.DeserializeObject<Model.Exam.ExamResultScoreChange>(File.ReadAllText(Directory.GetFiles(folder, "*.json").Except(before).Single()));
            Assert.Equal((change.ProjID, "alice", 87.5), (sent.ProjID, sent.Username, sent.Score));
        }
    }
}
