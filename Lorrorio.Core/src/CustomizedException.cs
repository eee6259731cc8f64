/*
 * Wraps a caught exception, reusing its message and keeping it as the inner exception, plus extra
 * caller values in MoreInfo.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Permissions;

namespace Lorrorio.Core{
	[Serializable]
	public class CustomizedException : Exception{

		/// <summary>
		/// innerEx must not be null, because its Message is read in the base call.
		/// </summary>
		public CustomizedException( Exception innerEx , params object[] moreInfo ) : base ( innerEx.Message, innerEx ) {
			this.MoreInfo = moreInfo;
		}
		
		public object[] MoreInfo {
			get;
			protected set;
		}		
	}
	
}
