/*
 * Exposes the ExceptionStackTraceStatus app setting as a bool; a missing setting reads as false.
 */
using System;
using System.Configuration;

namespace FT.GenericBL
{
    public class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["ExceptionStackTraceStatus"]); }
        }
    }
}
