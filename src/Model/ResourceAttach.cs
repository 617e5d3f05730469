/*
 * Ties one attached file to a resource through ResourceId and ResourceCategory, with OrderIndex as
 * its sort position among the attachments.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 资源附件（表 ResourceAttach，主键 AttachId）；FId 为文件服务器中的文件标识
    /// </summary>
    public class ResourceAttach
    {
        public Guid AttachId { get; set; }
        public string AttachFileName { get; set; }
        public Guid ResourceId { get; set; }
        public int ResourceCategory { get; set; }
        /// <summary>
        /// FId is nullable, so an attachment row can exist without a file server identifier.
        /// </summary>
        public Guid? FId { get; set; }
        public int OrderIndex { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public int DeleteSign { get; set; }
    }
}
