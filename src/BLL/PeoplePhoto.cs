/*
 * Keeps the link between a user and the Guid of their photo on a file server, with a process cache
 * of each user's record. SetUserPhoto with a file path first posts the local file to the server's
 * upload handler and takes the Guid the server returns. The Guid overload then clears the cached
 * record, reads the row fresh, and either updates it or inserts a new one. Reads go through
 * GetModelByCache, which fills the cache from a Search by username and turns the first DataTable
 * row into a model with DataRowToModel.
 */
using System;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
	/// 业务逻辑类PeoplePhoto 的摘要说明。
	/// </summary>
    public static class PeoplePhoto
    {
        /// <summary>
        /// Created once by the factory and shared by every method of this static class.
        /// </summary>
        private static readonly IPeoplePhoto dal = DataAccess.CreatDalInstace<IPeoplePhoto>();

        #region  基本方法

        #region  Exists

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string userId)
        {
            return dal.Exists(userId);
        }
        #endregion

        #region  Add
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.PeoplePhoto model)
        {
            return dal.Add(model);
        }
        #endregion

        #region  Update
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.PeoplePhoto model)
        {
            return dal.Update(model);
        }
        #endregion

        #region  Delete
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid ID, string Username, int AuditState)
        {

            return dal.Delete(ID, Username, AuditState);
        }
        /// <summary>
        /// 清除人员对应的头像
        /// </summary>
        public static bool ClearUserPhoto(string userId)
        {
            // The cache entry is dropped first so the next GetModelByCache reloads from the
            // database instead of returning the old photo.
            NetTrmpEnvironment.InProcessCache.Remove("PeoplePhotoModel-" + userId);
            return dal.ClearUserPhoto(userId);
        }
        #endregion  基本方法
        #endregion
        #region  扩展方法
        /// <summary>
        /// 获取单条数据
        /// </summary>
        public static Model.PeoplePhoto GetModel(string userId)
        {
            // The userId is matched as Username with IsSearchUsername set; the other filters stay
            // off and only the first row is used.
            DataTable dt = Search(null, true, userId, false, null, false, null, null);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        public static Model.PeoplePhoto[] DataTableToArray(DataTable dt)
        {
            // The array length comes from the row count, so an empty table gives an empty array.
            Model.PeoplePhoto[] models = new Model.PeoplePhoto[dt.Rows.Count];
            for (int i = 0; i < models.Length; i++)
                models[i] = DataRowToModel(dt.Rows[i]);
            return models;
        }
        public static Model.PeoplePhoto DataRowToModel(DataRow Rows)
        {
            var model = new Model.PeoplePhoto();
            // ID is cast directly and must hold a Guid; the other columns are optional and keep
            // their defaults when they are DBNull.
            model.ID = (Guid)Rows["ID"];
            if (Rows["Username"] != DBNull.Value) model.Username = (string)Rows["Username"];

            Guid photoId;
            // Parsing the text form accepts the column whether it holds a Guid or a string; text
            // that is not a Guid leaves Photo unset.
            if (Rows["Photo"] != DBNull.Value && Guid.TryParse(Rows["Photo"].ToString(), out photoId))
            {
                model.Photo = photoId;
            }

            if (Rows["AuditState"] != DBNull.Value) model.AuditState = (int)Rows["AuditState"];
            return model;
        }

        /// <summary>
        /// 从进程缓存中获取单条数据
        /// </summary>
        public static Model.PeoplePhoto GetModelByCache(string Username)
        {
            // This uses the same key format as ClearUserPhoto and SetUserPhoto, so those calls
            // invalidate this entry.
            string CacheKey = "PeoplePhotoModel-" + Username;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.PeoplePhoto;
            if (objModel == null)
            {
                // Only a found model is inserted, so users with no record are queried each time.
                objModel = GetModel(Username);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel as Model.PeoplePhoto;
        }

        public static DataTable Search(Guid? ID = null, bool IsSearchUsername = false, string Username = null, bool IsSearchPhoto = false, string Photo = null, bool IsSearchAuditState = false, int? AuditState = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, IsSearchUsername, Username, IsSearchPhoto, Photo, IsSearchAuditState, AuditState, pageInfo);
        }

        #endregion  扩展方法

        /// <summary>
        /// 获取人员对应的图片ID
        /// </summary>
        /// <param name="Username">人员账号</param>
        /// <returns></returns>
        public static Guid? GetPhotoByUsername(string Username)
        {
            Model.PeoplePhoto model = GetModelByCache(Username);
            if (model != null)
            {
                // This goes through the cache, so the value can lag behind database changes made
                // other than through ClearUserPhoto or SetUserPhoto.
                return model.Photo;
            }
            return null;
        }

        /// <summary>
        /// 修改用户对应的图片，不审核
        /// </summary>
        /// <param name="fileServerUrl">文件服务器Url</param>
        /// <param name="verifyData">操作文件服务器的传递的验证数据</param>
        /// <param name="photoName">图片名</param>
        /// <param name="photoFolder">图片存放路径</param>
        /// <param name="username">用户名</param>
        /// <param name="manageId">操作人的账号Id</param>
        /// <param name="manageRanger">操作人的账号的管辖范围id</param>
        /// <returns>成功或失败</returns>
        public static bool SetUserPhoto(string fileServerUrl, string verifyData, string photoName, string photoFolder, string username, string manageId, string manageRanger)
        {
            // The file is read from photoFolder joined with photoName and sent under the name
            // photoName.
            var photoId = UploadFileToFileServer(fileServerUrl, verifyData, manageId, manageRanger, Path.Combine(photoFolder, photoName), photoName);
            // A null or empty Guid means the server gave no usable id, and no database change is
            // made.
            if (photoId == null || photoId == Guid.Empty)
            {
                return false;       //文件服务器上传文件失败
            }

            return SetUserPhoto(username, photoId.GetValueOrDefault());
        }

        /// <summary>
        /// 修改用户对应的图片，不审核
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="photoId">图片guid</param>
        /// <returns>成功或失败</returns>
        public static bool SetUserPhoto(string userId, Guid photoId)
        {
            // Cleared before the read so GetModel sees the database row and later cached reads
            // pick up the new photo.
            NetTrmpEnvironment.InProcessCache.Remove("PeoplePhotoModel-" + userId);
            Model.PeoplePhoto model = GetModel(userId);
            if (model != null)
            {
                model.Photo = photoId;
                return Update(model);
            }
            else
            {
                // With no existing row, a new one is inserted with a fresh ID, the userId as
                // Username and AuditState left at its default.
                model = new Model.PeoplePhoto();
                model.ID = Guid.NewGuid();
                model.Username = userId;
                model.Photo = photoId;
                return Add(model);
            }
        }

        /// <summary>
        /// 上传图片到文件服务器
        /// </summary>
        /// <param name="fileServer">文件名</param>
        /// <param name="verifyData">操作文件服务器的传递的验证数据</param>
        /// <param name="manageId">操作人的账号Id</param>
        /// <param name="manageRange">操作人的账号的管辖范围id</param>
        /// <param name="fileFullPath">文件完整路径</param>
        /// <param name="filename">文件名</param>
        /// <returns></returns>
        public static Guid? UploadFileToFileServer(string fileServer, string verifyData, string manageId, string manageRange, string fileFullPath, string filename)
        {
            // The handler path is appended directly, so fileServer is expected to end with a path
            // separator.
            string requestUrl = fileServer + "ajax/HandlerUploadify.ashx";

            HttpClient httpClient = new HttpClient();
            MultipartFormDataContent multipartFormData = new MultipartFormDataContent();
            // Opened before the try block, so a missing or locked file throws to the caller
            // instead of returning null. The finally block closes the file on every later path.
            var fileStream = File.Open(fileFullPath, FileMode.Open, FileAccess.Read);
            multipartFormData.Add(new StreamContent(fileStream, (int)fileStream.Length), "Filedata", filename);
            multipartFormData.Add(new StringContent("add", Encoding.UTF8), "cmd");
            multipartFormData.Add(new StringContent("UserPhoto/UserPhoto", Encoding.UTF8), "folder");
            multipartFormData.Add(new StringContent(filename, Encoding.UTF8), "name");
            // The type is "image/" plus the extension without its dot: "a.jpg" gives "image/jpg".
            multipartFormData.Add(new StringContent("image/" + Path.GetExtension(fileFullPath).Replace(".", ""), Encoding.UTF8), "type");
            multipartFormData.Add(new StringContent("WU_FILE_1", Encoding.UTF8), "id");
            // The date is two minutes before now, written in the current culture's default format.
            multipartFormData.Add(new StringContent(DateTime.Now.AddMinutes(-2).ToString(), Encoding.UTF8), "lastModifiedDate");
            multipartFormData.Add(new StringContent(fileStream.Length.ToString(), Encoding.UTF8), "size");
            multipartFormData.Add(new StringContent(manageId, Encoding.UTF8), "user");
            multipartFormData.Add(new StringContent(manageRange, Encoding.UTF8), "company");
            multipartFormData.Add(new StringContent(verifyData, Encoding.UTF8), "verify");

            try
            {
                // Blocks on the async calls with .Result, holding the thread until the post and
                // the read finish.
                var responseMessage = httpClient.PostAsync(requestUrl, multipartFormData).Result;
                // A non-success status throws here and the catch returns null, as it does for any
                // network failure.
                responseMessage.EnsureSuccessStatusCode();
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseText = responseMessage.Content.ReadAsStringAsync().Result;
                    Guid resultId;
                    // The response body must parse as a Guid; anything else gives null.
                    return Guid.TryParse(responseText, out resultId) ? resultId : (Guid?)null;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                httpClient.Dispose();
                fileStream.Close();
            }
        }
    }
}
