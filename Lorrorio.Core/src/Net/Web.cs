using System;
using System.Net;
using System.Text;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core.Net
{
	public static class Web
	{
		/// <summary>
		///  Windows wants to lock the file once it's downloaded, so the
		///  file is downloaded to a temporary name first and then renamed
		///  to the destination.
		/// </summary>
		public static void DownloadFile(string uri, string destination)
		{
			// Wrap the whole thing in a using statement to ensure that WebClient is cleaned up midstream
			using (System.Net.WebClient client = new System.Net.WebClient())
			{
				Log.Trace(uri, "destination", destination);
				cDownloadTempFile temp = new cDownloadTempFile(uri, Files.GetTempFileName("_tmp" + destination), destination);

				try
				{
					client.DownloadFile(new System.Uri(uri), temp.TempName);
					client.Encoding = Encoding.UTF8;

					Files.SafeRename(temp.TempName, temp.DestName);
				}
				catch (Exception ex)
				{
					Log.Exception(ex, "destination", destination, "uri", uri, "tempFile", temp?.TempName);
					Files.SafeKill(temp.TempName);
					throw;
				}
			}
		}


		/// <summary>
		/// Downloads the target file and saves to the destination.
		/// </summary>
		public static void DownloadFileAsynch(string uri, string destination)
		{
			try
			{
				using (WebClient client = new WebClient())
				{
					Log.Trace(uri, "destination", destination);
					client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(zzDownloadComplete);
					string tempFileName = Files.GetTempFileName(destination);
					var userState = new cDownloadTempFile(uri, tempFileName, destination);
					client.DownloadFileAsync(new System.Uri(uri), tempFileName, userState);
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex, "uri", uri, "destination", destination);
				throw;
			}
		}

		/// <summary>
		/// the callback from DownloadFileAsynch
		/// </summary>
		static void zzDownloadComplete(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			cDownloadTempFile temp = (cDownloadTempFile)e.UserState;

			if (e.Cancelled == true)
			{
				Log.Trace("Download canceled", temp.MemberState);
				Files.SafeKill(temp.TempName);
			}
			else if (e.Error != null)
			{
				Log.Exception(e.Error, temp.MemberState);
				Files.SafeKill(temp.TempName);
			}
			else
			{
				Files.SafeRename(temp.TempName, temp.DestName);
				Log.Trace(temp.MemberState);
			}
		}

		/// <summary>
		///  simple wrapper function
		/// </summary>
		public static bool IsValidUrl(string text)
		{
			return Uri.IsWellFormedUriString(text, UriKind.Absolute);
		}

		private static NetworkCredential NetworkCredentials
		{
			get
			{
				try
				{
					var un = WebInfo.GetCommonValueRequired("FTP", "User");
					var pw = WebInfo.GetCommonValueRequired("FTP", "Password");
					return new NetworkCredential(un, pw);
				}
				catch (NullReferenceException)
				{
					Log.Warning("FTP credentials not available. Please update the version of " + App.ShortTitle + ".");
					throw;
				}
			}
		}


		static FtpWebRequest NewRequest(string url)
		{
			var result = NewRequestEx(url, NetworkCredentials);
			return result;
		}


		public static FtpWebRequest NewRequest(string url, string user, string password)
		{
			var credentials = new NetworkCredential(user, password);
			var result = NewRequestEx(url, credentials);
			return result;
		}


		static FtpWebRequest NewRequestEx(string url, NetworkCredential credentials)
		{
			//Recast file protocol links as FTP links
			var lastSlash = url.IndexOf("://");
			url = "ftp" + url.Substring(lastSlash);
			Log.Trace(url);

			//CreateHttp() is not supported on Win 2008 R2
			var result = (FtpWebRequest)WebRequest.Create(url);
			result.Credentials = credentials;
			result.KeepAlive = false;
			result.UsePassive = true;

			return result;
		}


		public static string GetTextFromInternet(string uri)
		{
			using (var client = new System.Net.WebClient())
			{
				Log.Trace(uri);
				try
				{
					client.Encoding = System.Text.Encoding.UTF8;
					return client.DownloadString(new System.Uri(uri));
				}
				catch (Exception ex)
				{
					Log.Exception(ex, "uri", uri);
					throw;
				}
			}
		}


		/// <summary>
		/// Returns NULL when there are any errors.
		/// </summary>
		public static DateTime? GetDateTimeStamp(string url)
		{
			return GetDateTimeStamp(url, true);
		}

		/// <summary>
		/// Returns NULL when there are any errors.
		/// </summary>
		public static DateTime? GetDateTimeStamp(string url, bool logExceptionIfFileDNE) {
			FtpWebRequest request = null;
			FtpWebResponse response = null;

			try {
				request = NewRequest(url);
				request.Method = "MDTM";
				response = (System.Net.FtpWebResponse)request.GetResponse();
				return response.LastModified;
			} catch (System.ArgumentOutOfRangeException ex) {
				// File not found.  This is expected if we fail when downloading 
				// something from a URI the first time.  Just log the error.
				if (logExceptionIfFileDNE) {
					Log.Exception(ex, "url", url);
				}
			} catch (Exception ex) {
				Log.Exception(ex, "url", url, "request", request, "response", response, "LastModified", response?.LastModified);
			}

			return null;
		}


		public static string MakeUrl(string root, string relativePath)
		{
			try
			{
				Uri baseUri = new Uri(root);
				Uri useUri = new Uri(baseUri, relativePath);
				return useUri.AbsoluteUri;
			}
			catch (Exception ex)
			{
				Log.Exception(ex, "relativePath", relativePath, "root", root);
				throw;
			}

		}

		class cDownloadTempFile
		{
			public cDownloadTempFile(string uri, string tempName, string destName)
			{
				Uri = uri;
				TempName = tempName;
				DestName = destName;
			}

			public string Uri { get; set; }

			public string TempName { get; set; }

			public string DestName { get; set; }

			public object[] MemberState { get { return new object[] { "Uri", Uri, "DestName", DestName, "TempName", TempName }; } }
		}
	}

	internal sealed class E1SmtpClientConfiguration : SmtpClientConfiguration
	{
		internal E1SmtpClientConfiguration()
		{
			Server = zzSMTP("Server");
			Port = Cast.ToInt(zzSMTP("Port"));
			User = zzSMTP("User");
			Password = zzSMTP("Password");
		}

		string zzSMTP(string propName)
		{
			return WebInfo.GetCommonValueRequired("SMTP", propName);
		}
	}
}
