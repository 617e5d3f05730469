using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Linq;
using System;

using TortaVia.Utility.FileHelper;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// This class imports an archive of photos named by username. The work runs on its own thread,
    /// and progress is exposed through CurrentState and the message lists.
    /// </summary>
    public class PeoplePhotoImport
    {
        private string _compressedFilePath = string.Empty;
        private string _uncompressFolder = string.Empty;
        private string _managerId = string.Empty;
        private string _managerRange = string.Empty;
        private string _unrarAppPath = string.Empty;
        private string _webRootPath = string.Empty;
        /// <summary>
        /// New messages go into a thread-safe queue drained by NewMessages. AllMessages is a plain
        /// List that the worker thread appends to.
        /// </summary>
        private BlockingCollection<string> _newMessageList = new BlockingCollection<string>();
        private List<string> _allMessageList = new List<string>();
        private bool _alterHeadPortrait = false;

        public List<string> AllMessages
        {
            get { return _allMessageList; }
            private set { _allMessageList = value; }
        }

        public List<string> NewMessages
        {
            // Each read empties the queue, so a second read returns only the messages added since
            // the first. The read never blocks when the queue is empty.
            get
            {
                List<string> newMessages = new List<string>();
                while (_newMessageList.TryTake(out string message))
                {
                    newMessages.Add(message);
                }
                return newMessages;
            }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public string CurrentState { get; private set; }

        /// <summary>
        /// 开始导入时间
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// 完成导入时间
        /// </summary>
        public DateTime CompleteTime { get; private set; }
        /// <summary>
        /// 文件服务器路径
        /// </summary>
        public string FileServer { get; private set; }

        /// <summary>
        /// 获取操作文件服务器的验证数据的方法
        /// </summary>
        public Func<string, string, string> GetVerifyData { get; private set; }

        /// <summary>
        /// 人员图对导入
        /// </summary>
        /// <param name="compressedFilePath">压缩包的绝对路径</param>
        /// <param name="webRootPath">web目录的绝对路径</param>
        /// <param name="managerId">当前账号的id</param>
        /// <param name="managerRange">当前账号的管辖范围</param>
        /// <param name="alterHeadPortrait">是否修改头像</param>
        /// <param name="fileServer">文件服务器地址</param>
        /// <param name="getVerifyData">操作文件服务器的验证码的方法</param>
        public PeoplePhotoImport(string compressedFilePath, string webRootPath, string managerId, string managerRange, bool alterHeadPortrait, string fileServer, Func<string, string, string> getVerifyData)
        {
            this._compressedFilePath = compressedFilePath;
            this._managerId = managerId;
            this._managerRange = managerRange;
            this._webRootPath = webRootPath;
            // The unrar executable is expected in the bin folder under the web root.
            this._unrarAppPath = Path.Combine(webRootPath, "bin/unrar.exe");
            this._alterHeadPortrait = alterHeadPortrait;
            this._uncompressFolder = this._compressedFilePath.Substring(0, this._compressedFilePath.LastIndexOf('.'));

            if (!Directory.Exists(this._uncompressFolder))
            {
                Directory.CreateDirectory(this._uncompressFolder);
            }

            this.CurrentState = "未启动";
            this.StartTime = DateTime.MinValue;
            this.CompleteTime = DateTime.MinValue;
            this.FileServer = fileServer;
            this.GetVerifyData = getVerifyData;
        }

        public void Start()
        {
            // The thread has IsBackground false, so the process stays alive until the import ends.
            // Start returns immediately.
            Thread thread = new Thread(DoWork);
            thread.Start();
        }

        private void DoWork()
        {
            this.StartTime = DateTime.Now;
            try
            {
                this.CurrentState = "解压文件中...";
                if (Uncompress())
                {
                    this.CurrentState = "解压文件完成";

                    this.Import();

                    this.CurrentState = "导入完成，开始清理服务器";
                    this._newMessageList.Add("导入完成，开始清理服务器");
                    this._allMessageList.Add("导入完成，开始清理服务器");

                    // Cleanup runs only after a successful decompression. After a failure or an
                    // exception, the archive and the extracted folder remain.
                    if (File.Exists(this._compressedFilePath))
                    {
                        File.Delete(this._compressedFilePath);
                    }
                    if (Directory.Exists(this._uncompressFolder))
                    {
                        Directory.Delete(this._uncompressFolder, true);
                    }
                    this._newMessageList.Add("清理工作完成！");
                    this._allMessageList.Add("清理工作完成！");
                    this.CurrentState = "清理工作完成！";
                }
                else
                {
                    this.CurrentState = "解压文件失败，程序结束！";
                }
            }
            catch (Exception ex)
            {
                this._newMessageList.Add(string.Format("导入过程出错，错误信息：{0}",ex.Message));
                this._allMessageList.Add(string.Format("导入过程出错，错误信息：{0}", ex.Message));
                this.CurrentState = string.Format("导入过程出错，错误信息：{0}", ex.Message);
            }
            // CompleteTime is set after the catch, so it is recorded even when the import fails.
            // Until then it stays MinValue.
            this.CompleteTime = DateTime.Now;
        }

        private bool Uncompress()
        {
            this._newMessageList.Add("开始解压文件");
            this.AllMessages.Add("开始解压文件");
            bool result = Compression.UnCompression(this._compressedFilePath, this._unrarAppPath, this._uncompressFolder);
            if (result)
            {
                this._newMessageList.Add("解压完成：成功");
                this.AllMessages.Add("解压完成：成功");
            }
            else
            {
                this._newMessageList.Add("解压完成：失败");
                this.AllMessages.Add("解压完成：失败");
            }
            return result;
        }

        private void Import()
        {
            // Only top-level files are imported, and files inside subfolders of the archive are
            // ignored.
            string[] photos = Directory.GetFiles(this._uncompressFolder);
            int photoCount = photos.Length;
            this.CurrentState = string.Format("开始导入图片，共{0}个任务需要处理！", photoCount);
            this._newMessageList.Add(string.Format("开始导入图片，共{0}个任务需要处理！", photoCount));
            this._allMessageList.Add(string.Format("开始导入图片，共{0}个任务需要处理！", photoCount));
            int successCount = 0;
            int failCount = 0;
            for (int i = 0; i < photoCount; i++)
            {
                // With 10 photos and i = 3, this reports the 4th photo and 6 remaining.
                this.CurrentState = string.Format("共{0}个任务需要处理，目前正在处理第{1}个，剩余{2}个...", photoCount, i + 1, photoCount - i - 1);
                if (this.Import(photos[i]))
                {
                    successCount++;
                }
                else
                {
                    failCount++;
                }
            }
            this._newMessageList.Add(string.Format("导入照片完成，成功导入{0}个，失败{1}个", successCount, failCount));
            this._allMessageList.Add(string.Format("导入照片完成，成功导入{0}个，失败{1}个", successCount, failCount));
            this.CurrentState = string.Format("导入照片完成，成功导入{0}个，失败{1}个", successCount, failCount);
        }

        /// <summary>
        /// 导入一张图片
        /// </summary>
        /// <param name="photo"></param>
        /// <returns></returns>
        private bool Import(string photo)
        {
            bool result = false;          //默认为false;
            string fileExtension = Path.GetExtension(photo);
            string filename = Path.GetFileName(photo);
            if (this.IsValidPhoto(fileExtension))
            {
                // Only the last extension is removed: "a.b.jpg" maps to username "a.b".
                string username = filename.Substring(0, filename.LastIndexOf("."));        //去除扩展名
                Model.People model = People.GetModel(username);
                if (model == null || string.IsNullOrEmpty(model.Username))
                {
                    this._newMessageList.Add(string.Format("图片[{0}]所关联的人员在系统中不存在！", filename));
                    this._allMessageList.Add(string.Format("图片[{0}]所关联的人员在系统中不存在！", filename));
                }
                else
                {
                    // The person is in range when the company equals the manager range or is below
                    // it in the colon-separated hierarchy. With range "01", "01" and "01:02" match
                    // but "012" does not.
                    if (model.Company == this._managerRange || model.Company.StartsWith(this._managerRange + ":"))
                    {
                        // A fresh Guid name keeps thumbnails from different photos or imports from
                        // overwriting each other.
                        string newPhotoname = Guid.NewGuid().ToString() + fileExtension;
                        string thumbnailFolder = Path.Combine(this._webRootPath, "Common/Upload/People/Photo");
                        try
                        {
                            ImageChange.GetThumbnail(photo, 300, 420, 40960, Path.Combine(thumbnailFolder, newPhotoname));

                            // Verify data is fetched again for every upload, including the second
                            // upload below.
                            string verifyDataString = this.GetVerifyData.Invoke(this._managerId, this._managerRange);
                            result = PeoplePhoto.SetUserPhoto(this.FileServer, verifyDataString, newPhotoname, thumbnailFolder, model.Username, this._managerId, this._managerRange);
                            // The head portrait is updated only after the photo is saved. It
                            // uploads the same thumbnail again and stores that separate file id on
                            // the person. A failure there does not change the result.
                            if (result && this._alterHeadPortrait)
                            {
                                string headPortraitVerifyDataString = this.GetVerifyData.Invoke(this._managerId, this._managerRange);

                                var fileId = PeoplePhoto.UploadFileToFileServer(this.FileServer, headPortraitVerifyDataString, this._managerId, this._managerRange, Path.Combine(thumbnailFolder, newPhotoname), newPhotoname);
                                if (fileId != null && fileId != Guid.Empty)
                                {
                                    model.Photo = fileId.GetValueOrDefault();
                                    People.Update(model);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this._newMessageList.Add(string.Format("图片[{0}]导入出错，错误信息：{1}", filename, ex.Message));
                            this._allMessageList.Add(string.Format("图片[{0}]导入出错，错误信息：{1}", filename, ex.Message));
                        }
                        finally
                        {
                            // The temporary thumbnail is deleted whether the import succeeded or
                            // threw.
                            if (System.IO.File.Exists(Path.Combine(thumbnailFolder, newPhotoname)))
                            {
                                System.IO.File.Delete(Path.Combine(thumbnailFolder, newPhotoname));     //删除临时图片
                            }
                        }
                    }
                    else
                    {
                        this._newMessageList.Add(string.Format("图片[{0}]所关联的人员不在您的管辖范围内！", filename));
                        this._allMessageList.Add(string.Format("图片[{0}]所关联的人员不在您的管辖范围内！", filename));
                    }
                }
            }
            else
            {
                this._newMessageList.Add(string.Format("图片[{0}]不是有效的图片", filename));
                this._allMessageList.Add(string.Format("图片[{0}]不是有效的图片", filename));
            }
            return result;
        }

        /// <summary>
        /// 判断是否为有效的图片后缀名
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        private bool IsValidPhoto(string strExt)
        {
            List<string> extList = new List<string>();
            extList.AddRange(new string[] { ".png", ".gif", ".bmp", ".jpg" });
            // The comparison is case-insensitive, so ".JPG" passes while ".jpeg" and files without
            // an extension fail.
            return extList.Contains(strExt.ToLower());
        }
    }
}
