/*
 * Downloads one file asynchronously with a WebClient and republishes the client's progress,
 * completion and failure as events of its own. The constructor attaches the handlers,
 * StartDownload checks Url and FileName and starts the transfer, and the handlers keep
 * ProgressPercentage current. After a successful download the handlers capture a FileInfo, which
 * FileSize reads. TimeElapsed counts from the IntervalTracker created at start and reports "0
 * seconds" before then.
 */
using System;
using System.ComponentModel;
using System.Net;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using System.IO;

namespace Lorrorio.Core.Net {
	public class DownloadFile : WebFile {
		public DownloadFile(string url, string fileName, string description) : base(url, fileName, description) {
			mWebClient = new WebClient();
			mWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(mWebClient_DownloadProgressChanged);
			mWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(mWebClient_DownloadFileCompleted);
		}

		/// <summary>
		/// A failed check returns whatever Log.Exception yields and starts nothing; only a started
		/// download returns Success.
		/// </summary>
		public ReturnCode StartDownload() {
			if (String.IsNullOrEmpty(Url)) {
				var missingValue = new Exception("URL cannot be empty.");
				return Log.Exception(missingValue, base.MemberState);
			}

			if (String.IsNullOrEmpty(FileName)) {
				var missingValue = new Exception("Destination file name cannot be empty.");
				return Log.Exception(missingValue, base.MemberState);
			}

			mWebClient.DownloadFileAsync(new Uri(Url), FileName);
			mIntervalTracker = new IntervalTracker();
			return ReturnCode.Success;
		}

		public object Tag { get; set; }

		public int ProgressPercentage { get; private set; }

		public event EventHandler DownloadProgressChanged;

		void mWebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
			ProgressPercentage = e.ProgressPercentage;
			DownloadProgressChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler DownloadCompleted;
		public event EventHandler DownloadError;

		void mWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
			// On failure ProgressPercentage keeps its last reported value and FileSize stays 0,
			// because mFileInfo is set only on success.
			if (e.Error != null) {
				Log.Exception(e.Error, MemberState);
				DownloadError?.Invoke(this, EventArgs.Empty);
				return;
			}

			ProgressPercentage = 100;
			mFileInfo = new FileInfo(FileName);
			DownloadCompleted?.Invoke(this, EventArgs.Empty);
		}

		public long FileSize { get { return mFileInfo == null ? 0 : mFileInfo.Length; } }

		public string TimeElapsed { get { return mIntervalTracker == null ? "0 seconds" : Str.ElapsedTime(mIntervalTracker.InitialTickCount); } }

		/// <summary>
		/// The base array is nested as the first element rather than flattened into this one.
		/// </summary>
		public override object[] MemberState { get { return new object[] { base.MemberState, "FileSize", FileSize }; } }

		WebClient mWebClient;
		FileInfo mFileInfo;
		IntervalTracker mIntervalTracker;
	}
}
