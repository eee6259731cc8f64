/*
 * Exposes one reporting setting, the interactive preview schedule interval, read through
 * CommonConfig with 50 passed as the fallback value.
 */
using Lorrorio.Core;
using System;

namespace Lorrorio.Core.Reporting
{
	[Obsolete("The only setting here has been moved to the QueryDesigner. This can be deleted after we no longer support OC 2.04.0082")]
	public static class Config 
	{
		[Obsolete("The only setting here has been moved to the QueryDesigner. This can be deleted after we no longer support OC 2.04.0082")]
		public static int InteractivePreviewScheduleInterval { get { return CommonConfig.Get("InteractivePreviewScheduleInterval", 50); } }
	}
}
