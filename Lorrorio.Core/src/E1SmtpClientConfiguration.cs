/*
 * Reads SMTP settings from WebInfo's common section at construction. Timeout falls back to 20000
 * and SSL to false when absent or unparsable.
 */
using Lorrorio.Core.Utility;
using Lorrorio.Core.Net;


namespace Lorrorio.Core {
	internal sealed class E1SmtpClientConfiguration : SmtpClientConfiguration {
		
		internal E1SmtpClientConfiguration() {

			Server		= zzSMTP( "Server" )			;	Port = Cast.ToInt( zzSMTP( "Port" ) );
			User		= zzSMTP( "User" )				;
			Password	= zzSMTP( "Password" )			;

			Timeout		= WebInfo.GetCommonValue( 20000	, "Timeout"		 );
			EnableSSL	= WebInfo.GetCommonValue( false	, "EnableSsl"	 );

		}

		private string zzSMTP( string propName ) {
			// A missing attribute yields "", but a missing SMTP element throws.
			return WebInfo.GetCommonValueRequired( "SMTP", propName );
		}

	}

}
