// Stand-in for the Huawei Cloud OBS .NET SDK and the OBS service: the registry here does not serve
// the SDK and the service can't be reached. Only the members that src/ calls. It does the real work
// on this machine: the endpoint is a file: URI of the store's folder (e.g. file:///tmp/obs), each
// bucket is a sub-folder of it and each object key a file path under the bucket.
using System;
using System.IO;
using OBS.Model;

namespace OBS
{
	public class ObsConfig
	{
	}

	public class ObsException : Exception
	{
		public string ErrorCode { get; private set; }
		public string ErrorMessage { get; private set; }

		public ObsException(string errorCode, string errorMessage) : base(errorCode + ": " + errorMessage)
		{
			ErrorCode = errorCode;
			ErrorMessage = errorMessage;
		}
	}

	public class ObsClient
	{
		private readonly string endpoint;

		/// <summary>
		/// Both keys are ignored and nothing is signed, unlike the SDK, which signs each request
		/// with them. The endpoint is read as a file: URI of a local folder, not an HTTP address.
		/// </summary>
		public ObsClient(string accessKeyId, string secretAccessKey, string endpoint)
		{
			this.endpoint = endpoint;
		}

		// The bucket's folder; NoSuchBucket when it is missing.
		private string BucketPath(string bucketName)
		{
			Uri uri;
			if (!Uri.TryCreate(endpoint, UriKind.Absolute, out uri) || !uri.IsFile || !Directory.Exists(uri.LocalPath))
			{
				throw new ObsException("ConnectFailure", "Unable to connect to the endpoint " + endpoint);
			}
			string bucket = Path.Combine(uri.LocalPath, bucketName);
			if (!Directory.Exists(bucket))
			{
				throw new ObsException("NoSuchBucket", "The specified bucket does not exist: " + bucketName);
			}
			return bucket;
		}

		private string ObjectPath(string bucketName, string objectKey)
		{
			return Path.Combine(BucketPath(bucketName), objectKey);
		}

		// Copies the file, reporting progress every interval bytes and at the end.
		internal static void Copy(string source, string dest, long interval, object sender, EventHandler<TransferStatus> progress)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			using (FileStream input = File.OpenRead(source))
			using (FileStream output = File.Create(dest))
			{
				long total = input.Length, done = 0, reported = 0;
				byte[] buffer = new byte[81920];
				int n;
				while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					output.Write(buffer, 0, n);
					done += n;
					if (progress != null && interval > 0 && done - reported >= interval)
					{
						reported = done;
						progress(sender, new TransferStatus((int)(done * 100 / total)));
					}
				}
				if (progress != null && reported < total)
				{
					progress(sender, new TransferStatus(100));
				}
			}
		}

		public PutObjectResponse PutObject(PutObjectRequest request)
		{
			Copy(request.FilePath, ObjectPath(request.BucketName, request.ObjectKey), request.ProgressInterval, this, request.UploadProgressHandler);
			return new PutObjectResponse();
		}

		public GetObjectResponse GetObject(GetObjectRequest request)
		{
			string path = ObjectPath(request.BucketName, request.ObjectKey);
			if (!File.Exists(path))
			{
				throw new ObsException("NoSuchKey", "The specified key does not exist: " + request.ObjectKey);
			}
			return new GetObjectResponse(path, request);
		}

		public DeleteObjectResponse DeleteObject(DeleteObjectRequest request)
		{
			File.Delete(ObjectPath(request.BucketName, request.ObjectKey));
			return new DeleteObjectResponse();
		}

		public DeleteObjectsResponse DeleteObjects(DeleteObjectsRequest request)
		{
			foreach (string key in request.Keys)
			{
				File.Delete(ObjectPath(request.BucketName, key));
			}
			return new DeleteObjectsResponse();
		}
	}
}

namespace OBS.Model
{
	public enum ProgressTypeEnum
	{
		ByBytes
	}

	public class TransferStatus : EventArgs
	{
		public int TransferPercentage { get; private set; }

		public TransferStatus(int transferPercentage)
		{
			TransferPercentage = transferPercentage;
		}
	}

	public class PutObjectRequest
	{
		public string BucketName { get; set; }
		public string ObjectKey { get; set; }
		public string FilePath { get; set; }
		public ProgressTypeEnum ProgressType { get; set; }
		public long ProgressInterval { get; set; }
		public event EventHandler<TransferStatus> UploadProgress;
		internal EventHandler<TransferStatus> UploadProgressHandler { get { return UploadProgress; } }
	}

	public class PutObjectResponse
	{
	}

	public class GetObjectRequest
	{
		public string BucketName { get; set; }
		public string ObjectKey { get; set; }
		public ProgressTypeEnum ProgressType { get; set; }
		public long ProgressInterval { get; set; }
		public event EventHandler<TransferStatus> DownloadProgress;
		internal EventHandler<TransferStatus> DownloadProgressHandler { get { return DownloadProgress; } }
	}

	public class GetObjectResponse : IDisposable
	{
		private readonly string path;
		private readonly GetObjectRequest request;

		internal GetObjectResponse(string path, GetObjectRequest request)
		{
			this.path = path;
			this.request = request;
		}

		public void WriteResponseStreamToFile(string filePath)
		{
			OBS.ObsClient.Copy(path, filePath, request.ProgressInterval, this, request.DownloadProgressHandler);
		}

		/// <summary>
		/// Empty here, whereas the SDK's response holds a network stream that Dispose releases.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class DeleteObjectRequest
	{
		public string BucketName { get; set; }
		public string ObjectKey { get; set; }
	}

	public class DeleteObjectResponse
	{
	}

	public class DeleteObjectsRequest
	{
		public string BucketName { get; set; }
		/// <summary>
		/// This stub ignores Quiet, while the SDK uses it to choose whether the response lists each
		/// deleted key.
		/// </summary>
		public bool Quiet { get; set; }
		internal readonly System.Collections.Generic.List<string> Keys = new System.Collections.Generic.List<string>();

		public void AddKey(string objectKey)
		{
			Keys.Add(objectKey);
		}
	}

	public class DeleteObjectsResponse
	{
	}
}
