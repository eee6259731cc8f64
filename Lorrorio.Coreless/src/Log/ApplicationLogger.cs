/*
 * A daily logger whose header row lists application, assembly, class, method, line, message and
 * state columns after the shared prefix columns.
 */
using System;

namespace Lorrorio.Coreless.Log
{
    public class ApplicationLogger : DailyLogger
    {
        public ApplicationLogger()
            : base()
        { }

        protected override String CustomColumnHeaders
        {
            get
            {
                return String.Join("\t", "Application", "Assembly", "Class", "Method", "Line", "Message", "State");
            }
        }
    }
}
