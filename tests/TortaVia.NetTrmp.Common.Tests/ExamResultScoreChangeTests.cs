using System.IO;
using System.Linq;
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
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json") : new string[0];
            ExamResultScoreChange.SendScoreChange(new Model.Exam.ExamResultScoreChange());
            // other test runs may share the default folder: look for a file that was not there before
            Assert.NotEmpty(Directory.GetFiles(folder, "*.json").Except(before));
        }
    }
}
