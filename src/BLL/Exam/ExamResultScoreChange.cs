/*
 * Publishes an exam score change to the message queue: SendScoreChange builds a publisher for
 * Model.Exam.ExamResultScoreChange, tagged with that model's MessageTypeId, and sends the given
 * change through it.
 */
using TortaVia.NetTrmp.Common.BLL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.Exam;

namespace TortaVia.NetTrmp.Common.BLL.Exam
{
    public static class ExamResultScoreChange
    {
        public static void SendScoreChange(Model.Exam.ExamResultScoreChange changeInfo)
        {
            // A new publisher is created on every call.
            var scorePublisher = NetTrmpEnvironment.MessageQueue.CreatPublisher<Model.Exam.ExamResultScoreChange>(new MessageQueue.PublishSetting<Model.Exam.ExamResultScoreChange>()
            {
                MessageTypeId = Model.Exam.ExamResultScoreChange.MessageTypeId
            });
            MessageQueue.IPublisherExtend.MessagePublish(scorePublisher, changeInfo);

        }
    }
}
