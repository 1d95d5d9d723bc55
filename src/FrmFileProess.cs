/*
 * Shows a small progress form that uploads or downloads one object through the OBS client,
 * depending on HwComClass.Option when the form is first shown. The bucket, object key, local path
 * and client all come from static fields on HwComClass, and these must be set before the form is
 * shown. The outcome goes back through HwComClass.LerrorStr as "OK" or an error text. Both
 * transfers report progress into the bar every 1 MiB and close the form when the call returns.
 */
using System;
using System.Windows.Forms;
using OBS;
using OBS.Model;
using System.IO;

namespace HwCloudLibrary
{
    public partial class FrmFileProess : Form
    {
        public FrmFileProess()
        {
            InitializeComponent();
        }

        void UploadProgress()
        {
            string exeLocation = Application.StartupPath;
            string errorFilePath = Path.GetFullPath(exeLocation + @"\hwcloud.txt");
            // The log file is opened on every upload, which empties any earlier hwcloud.txt, but
            // it is written only when the upload throws.
            TextWriter writer = new StreamWriter(errorFilePath);
            try
            {
                PutObjectRequest request = new PutObjectRequest()
                {
                    BucketName = HwComClass.bucketName,
                    ObjectKey = HwComClass.objectName,
                    FilePath = HwComClass.filePath
                };

                #region 文件上传进度设置
                request.ProgressType = ProgressTypeEnum.ByBytes;
                // With ByBytes progress, the event fires each time another 1024 × 1024 bytes (1
                // MiB) is transferred.
                request.ProgressInterval = 1024 * 1024; 
                request.UploadProgress += (sender, status) =>
                {
                    // TransferPercentage is assigned directly because the bar keeps its default
                    // Maximum of 100.
                    progressBar1.Value = status.TransferPercentage;
                };
                #endregion

                PutObjectResponse response = HwComClass.client.PutObject(request);
                HwComClass.LerrorStr = "OK";
               
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, so the writer is closed and the form closes
                // after any failure.
                HwComClass.LerrorStr= "错误信息：" + ex.Message.ToString() + "# " + ex.ToString();
                writer.WriteLine("---------" + HwComClass.filePath + "---------");
                writer.WriteLine("error:" + HwComClass.LerrorStr);
            }
            finally
            {
                writer.Close();
            }
            this.Close();
        }

        void DownloadProgress()
        {
            try
            {
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = HwComClass.bucketName,
                    ObjectKey = HwComClass.objectName
                };

                #region 文件下载进度设置
                request.ProgressType = ProgressTypeEnum.ByBytes;
                request.ProgressInterval = 1024 * 1024;
                request.DownloadProgress += (sender, status) =>
                {
                    progressBar1.Value = status.TransferPercentage;
                };
                #endregion

                using (GetObjectResponse response = HwComClass.client.GetObject(request))
                {
                    string destFile = HwComClass.filePath;
                    // A file already at the destination is deleted first, then the object is written.
                    if (System.IO.File.Exists(destFile))
                    {
                        System.IO.File.Delete(destFile);
                    }
                    response.WriteResponseStreamToFile(destFile);
                    HwComClass.LerrorStr = "OK";
                    
                }
            }
            catch (ObsException ex)
            {
                // Only ObsException is caught; any other exception leaves the method before Close
                // runs.
                HwComClass.LerrorStr = "错误代码：" + ex.ErrorCode.ToString() + " 错误消息：" + ex.ErrorMessage.ToString();
            }
            // The form closes after a download whether it succeeded or failed.
            this.Close();
        }
        
        private void FrmFileProess_Shown(object sender, EventArgs e)
        { 
            // Any other Option value starts no transfer and leaves the form open.
            if(HwComClass.Option=="1")
            {
                 UploadProgress();
            }
            else if (HwComClass.Option=="2")
            {
                DownloadProgress();
            }
             
        }
 
        
    }
}
