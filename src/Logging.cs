/*
 * Static helpers that forward messages to log4net at four levels, each level having overloads with
 * or without an exception and with or without format arguments. Every method first asks the logger
 * for the given type whether that level is enabled and does nothing when it is not, so no
 * formatting is done for disabled levels. The logger is looked up twice per call: once for the
 * check and once to write.
 */
namespace TeachMe.Application
{
    #region Usings

    using System;

    using log4net;

    #endregion

    public static class Logging
    {
        #region Debug

        /// <summary>
        /// Formats the message with string.Format and passes the exception as Debug's second
        /// argument. Example: Debug(typeof(X), ex, "Step {0} failed", 3) logs "Step 3 failed" with
        /// ex attached. A placeholder index beyond args throws FormatException, but only when Debug
        /// is enabled.
        /// </summary>
        public static void Debug(Type type, Exception exception, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsDebugEnabled)
            {
                LogManager.GetLogger(type).Debug(string.Format(message, args), exception);
            }
        }


        /// <summary>
        /// Without args the message is passed unformatted, so braces in it are logged literally.
        /// </summary>
        public static void Debug(Type type, Exception exception, string message)
        {
            if (LogManager.GetLogger(type).IsDebugEnabled)
            {
                LogManager.GetLogger(type).Debug(message, exception);
            }
        }


        /// <summary>
        /// Formatting is left to log4net's DebugFormat, which runs only after the enabled check.
        /// </summary>
        public static void Debug(Type type, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsDebugEnabled)
            {
                LogManager.GetLogger(type).DebugFormat(message, args);
            }
        }


        /// <summary>
        /// With a single string argument, overload resolution prefers this overload over the params
        /// one, so no formatting happens.
        /// </summary>
        public static void Debug(Type type, string message)
        {
            if (LogManager.GetLogger(type).IsDebugEnabled)
            {
                LogManager.GetLogger(type).Debug(message);
            }
        }


        #endregion

        #region Error

        /// <summary>
        /// Error, Warn and Info repeat the Debug pattern. The exception overloads format with
        /// string.Format, the overloads with args but no exception use the level's Format method,
        /// and the message-only overloads pass the text as is.
        /// </summary>
        public static void Error(Type type, Exception exception, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsErrorEnabled)
            {
                LogManager.GetLogger(type).Error(string.Format(message, args), exception);
            }
        }


        public static void Error(Type type, Exception exception, string message)
        {
            if (LogManager.GetLogger(type).IsErrorEnabled)
            {
                LogManager.GetLogger(type).Error(message, exception);
            }
        }


        public static void Error(Type type, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsErrorEnabled)
            {
                LogManager.GetLogger(type).ErrorFormat(message, args);
            }
        }


        public static void Error(Type type, string message)
        {
            if (LogManager.GetLogger(type).IsErrorEnabled)
            {
                LogManager.GetLogger(type).Error(message);
            }
        }


        #endregion

        #region Warn

        public static void Warn(Type type, Exception exception, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsWarnEnabled)
            {
                LogManager.GetLogger(type).Warn(string.Format(message, args), exception);
            }
        }


        public static void Warn(Type type, Exception exception, string message)
        {
            if (LogManager.GetLogger(type).IsWarnEnabled)
            {
                LogManager.GetLogger(type).Warn(message, exception);
            }
        }


        public static void Warn(Type type, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsWarnEnabled)
            {
                LogManager.GetLogger(type).WarnFormat(message, args);
            }
        }


        public static void Warn(Type type, string message)
        {
            if (LogManager.GetLogger(type).IsWarnEnabled)
            {
                LogManager.GetLogger(type).Warn(message);
            }
        }


        #endregion

        #region Info

        public static void Info(Type type, Exception exception, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsInfoEnabled)
            {
                LogManager.GetLogger(type).Info(string.Format(message, args), exception);
            }
        }


        public static void Info(Type type, Exception exception, string message)
        {
            if (LogManager.GetLogger(type).IsInfoEnabled)
            {
                LogManager.GetLogger(type).Info(message, exception);
            }
        }


        public static void Info(Type type, string message, params object[] args)
        {
            if (LogManager.GetLogger(type).IsInfoEnabled)
            {
                LogManager.GetLogger(type).InfoFormat(message, args);
            }
        }


        public static void Info(Type type, string message)
        {
            if (LogManager.GetLogger(type).IsInfoEnabled)
            {
                LogManager.GetLogger(type).Info(message);
            }
        }

        #endregion
    }
}
