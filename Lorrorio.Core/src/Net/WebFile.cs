/*
 * Carries a download's URL, destination file name and description, set only by the constructor,
 * and exposes them as name/value pairs through MemberState for logging.
 */
using System;

namespace Lorrorio.Core.Net 
{
	public class WebFile 
	{
		public string Url 
		{
			get; private set;
		} = String.Empty;

		public string FileName 
		{
			get; private set;
		} = String.Empty;

		public string Description 
		{
			get; private set;
		} = String.Empty;

		public WebFile(string url, string fileName, string description) 
		{
			Url = url;
			FileName = fileName;
			Description = description;
		}

		public virtual object[] MemberState { get { return new object[] { "Url", Url, "FileName", FileName, "Description", Description }; } }
	}
}
