/*
 * Links a share ID to position GUIDs through a shared data-access object. All members are static
 * even though the class itself is not marked static. The string-list Add drops values that are
 * unparseable or Guid.Empty before the GUID-list overload writes them. GetDirectContent builds
 * parallel "|"-joined ID and name strings, and no caching is done here.
 */
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
    /// <summary>
    /// 岗位提供方
    /// </summary>
    public class DirectShare_Position
    {
        private static readonly IDirectShare_Position dal = DataAccess.CreatDalInstace<IDirectShare_Position>();

        public static bool Exists(Guid directId, Guid positionId)
        {
            return dal.Exists(directId, positionId);
        }


        public static bool Add(Guid directId, List<Guid> positionIds)
        {
            return dal.Add(directId, positionIds);
        }

        /// <summary>
        /// An empty input list returns true with no data call. A list whose entries all fail
        /// parsing still sends an empty list to the data layer.
        /// </summary>
        public static bool Add(Guid directId, List<string> positionIds)
        {
            //如果是岗位分享，插入岗位
            bool res = true;
            if (positionIds.Count > 0)
            {
                List<Guid> _positionIds = new List<Guid>();
                foreach (string positionId in positionIds)
                {
                    Guid res_positionId = Guid.Empty;
                    if (Guid.TryParse(positionId, out res_positionId) && res_positionId != Guid.Empty)
                    {
                        _positionIds.Add(res_positionId);
                    }
                }
                res = DirectShare_Position.Add(directId, _positionIds);
            }
            return res;
        }


        public static int DeleteByDirectId(Guid directId)
        {
            return dal.DeleteByDirectId(directId);
        }




        /// <summary>
        /// 获取共享明细
        /// </summary>
        /// <param name="directId"></param>
        /// <param name="directValue1"></param>
        /// <param name="directValue2"></param>
        public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            // The content query returns PositionId and PositionName columns for the share.
            var dtType = dal.GetDirectContent(directId);
            //岗位
            if (dtType != null && dtType.Rows.Count > 0)
            {
                foreach (DataRow row in dtType.Rows)
                {

                    directValue1 += row["PositionId"].ToString() + "|";
                    // IDs and names are appended in the same row order, so the nth entries of the
                    // two outputs correspond.
                    directValue2 += row["PositionName"].ToString() + "|";       
                }
                directValue1 = directValue1.TrimEnd('|');
                directValue2 = directValue2.TrimEnd('|');
            }
        }
    }
}
