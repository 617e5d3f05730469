/*
 * Holds one face verification result row, including the photo bytes.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 人脸验证结果（表 FaceAuthorizeResult，主键 ResultId）
    /// </summary>
    public class FaceAuthorizeResult
    {
        public Guid ResultId { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Nullable, so a result does not have to belong to a project.
        /// </summary>
        public Guid? ProjId { get; set; }
        public int ProjType { get; set; }
        public string ProjName { get; set; }
        /// <summary>
        /// Holds the whole image in memory as a byte array.
        /// </summary>
        public byte[] Photo { get; set; }
        public int AuthorizeState { get; set; }
        public DateTime CreateTime { get; set; }
        public int DeleteSign { get; set; }
    }
}
