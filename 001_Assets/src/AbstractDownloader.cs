using System;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// Downloads through MCNetManager: whether any runs, their progress and how each ended.
	/// </summary>
	public abstract class AbstractDownloader
	{
		public enum ResultCode
		{
			Success = 0,
			Connection = 1,
			HttpError_400 = 400,
			HttpError_404 = 404,
		}

		private string netTag;
		private int pending;

		public bool IsConnecting
		{
			get { return this.pending > 0; }
		}

		/// <summary>0 while the download runs, 1 once it is in.</summary>
		public float DownloadedProgress { get; private set; }

		protected AbstractDownloader(string netTag)
		{
			this.netTag = netTag;
		}

		/// <summary>GETs url; didLoad gets the result code and the body (null on failure).</summary>
		protected void Download(string url, Action<ResultCode, byte[]> didLoad)
		{
			this.pending++;
			this.DownloadedProgress = 0f;
			MCNetManager.SharedInstance.StartConnect(this.netTag, DownloadDataType.AssetBundle.GetNetPriority(), url, null,
				DownloadDataType.AssetBundle.ToString(), (MCNetConnection con) =>
			{
				ResultCode code = ToResultCode(con);
				if (--this.pending <= 0)
				{
					this.pending = 0;
					this.DownloadedProgress = 1f;
				}
				didLoad(code, (code == ResultCode.Success) ? con.ResponseData : null);
			});
		}

		/// <summary>Ends without a request (nothing to fetch).</summary>
		protected void SetDone()
		{
			this.DownloadedProgress = 1f;
		}

		/// <summary>Drops the running download; its callback is not called.</summary>
		public virtual void StopAll()
		{
			MCNetManager.SharedInstance.StopForTag(this.netTag);
			this.pending = 0;
		}

		private static ResultCode ToResultCode(MCNetConnection con)
		{
			if (con == null)
			{
				return ResultCode.Connection;
			}
			if (!con.IsError)
			{
				return (con.ResponseData != null) ? ResultCode.Success : ResultCode.Connection;
			}
			// an HTTP failure reads "<status> <reason>"; anything else is the connection's
			string error = con.Error;
			if (error.StartsWith("404"))
			{
				return ResultCode.HttpError_404;
			}
			if (error.Length >= 3 && char.IsDigit(error[0]) && char.IsDigit(error[1]) && char.IsDigit(error[2]))
			{
				return ResultCode.HttpError_400;
			}
			return ResultCode.Connection;
		}
	}
}
