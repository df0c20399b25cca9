using System;
using System.IO;
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Files in Azure Blob storage. The connection string is the value of the app setting that
    /// the connection key names. A failure throws ListApplicationException E60003.
    /// </summary>
    public static class FileUtilWrapper
    {
        /// <summary>
        /// Uploads a local file to a blob, replacing it, and returns the blob's URI.
        /// </summary>
        public static string UploadBlob(string connectionKey, string container, string blobName, string contentType, string localPath)
        {
            try
            {
                BlobClient blob = GetBlob(connectionKey, container, blobName);
                blob.Upload(localPath, new BlobUploadOptions { HttpHeaders = new BlobHttpHeaders { ContentType = contentType } });
                return blob.Uri.ToString();
            }
            catch (Exception e) when (e is RequestFailedException || e is IOException)
            {
                throw new ListApplicationException(e, "E60003", blobName, container + "/" + blobName, Word.Regist);
            }
        }

        /// <summary>
        /// Downloads a blob to a local file.
        /// </summary>
        /// <param name="word">label of the file in the error message</param>
        /// <param name="ignoreNotFound">true: a missing blob writes no file, and the caller reports the missing file</param>
        public static void DownloadBlob(string connectionKey, string container, string blobName, string localPath, string word, bool ignoreNotFound)
        {
            try
            {
                // The file is created only once the blob has answered.
                using (BlobDownloadStreamingResult result = GetBlob(connectionKey, container, blobName).DownloadStreaming().Value)
                using (FileStream file = File.Create(localPath))
                {
                    result.Content.CopyTo(file);
                }
            }
            catch (RequestFailedException e) when (ignoreNotFound && e.Status == 404)
            {
                // Nothing downloaded.
            }
            catch (Exception e) when (e is RequestFailedException || e is IOException)
            {
                throw new ListApplicationException(e, "E60003", word, container + "/" + blobName, Word.Read);
            }
        }

        private static BlobClient GetBlob(string connectionKey, string container, string blobName)
        {
            return new BlobContainerClient(AppSettingsUtil.GetValue(connectionKey), container).GetBlobClient(blobName);
        }
    }
}
