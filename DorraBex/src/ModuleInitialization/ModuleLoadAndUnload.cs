using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace ModuleInitialization
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleLoadException"/> class with serialized data.
        /// </summary>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleLoadException"/> class 
        /// with a message and the exception that caused it.
        /// </summary>
        /// <param name="message">The message of the new exception.</param>
        /// <param name="innerException">The exception that caused the new exception.</param>
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleLoadException"/> class with a message.
        /// </summary>
        /// <param name="message">The message of the new exception.</param>
        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }

    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The placeholders are the type, the message, the primary exception and the nested
        /// exception, in that order.
        /// </summary>
        const string formatString =
            "\n" +
            "{0}: {1}\n" +
            "--- Start of primary exception ---\n" +
            "{2}\n" +
            "--- End of primary exception ---\n" +
            "\n" +
            "--- Start of nested exception ---\n" +
            "{3}\n" +
            "--- End of nested exception ---\n";

        Exception nestedException;

        protected ModuleLoadExceptionHandlerException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialization fails.
            nestedException = (Exception)info.GetValue(
                "NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException,
            Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        /// <summary>
        /// Gets or sets the second exception that occurred while trying to 
        /// handle the primary exception.
        /// </summary>
        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }

        /// <summary>
        /// Renders any inner exceptions and the nested exception to the string returned by 
        /// <see cref="Exception.ToString"/>.
        /// </summary>
        /// <returns><see cref="string"/> showing all exceptions</returns>
        public override string ToString()
        {
            string innerExceptionDetails = InnerException == null ? string.Empty : InnerException.ToString();
            string nestedExceptionDetails = NestedException == null ? string.Empty : NestedException.ToString();
            // Null parts are shown as empty text, so formatting never fails on a missing
            // exception.
            return string.Format(formatString, GetType(),
                Message == null ? string.Empty : Message,
                innerExceptionDetails == null ? string.Empty : innerExceptionDetails,
                nestedExceptionDetails == null ? string.Empty : nestedExceptionDetails);
        }

        /// <summary>
        /// Initializes a <see cref="SerializationInfo"/> object for serialization.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> to store serialization info.</param>
        /// <param name="context">A <see cref="StreamingContext"/> for serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Add our serialization data.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }

    /// <summary>
    /// The handlers are kept in a stack, so they run in reverse order of registration.
    /// </summary>
    class ModuleUninitializer : Stack
    {
        /// <summary>
        /// Handle domain unload and process exit events, which invokes each 
        /// handler stored in the underlying stack.
        /// </summary>
        /// <param name="source">Indicates singleton</param>
        /// <param name="arguments">Indicates type <see cref="System.AppDomain.ProcessExit"/></param>
        [PrePrepareMethod, SecurityCritical]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            // The lock blocks AddHandler while the handlers run, and one handler that throws stops
            // the rest.
            RuntimeHelpers.PrepareConstrainedRegions();
            lock (_lock)
            {
                foreach (System.EventHandler handler in this)
                    handler(source, arguments);
            }
        }

        /// <summary>
        /// Add handlers for domain unload and process exit events.
        /// </summary>
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One handler serves both domain unload and process exit.
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // Created once per domain, so the events are subscribed only one time.
            _ModuleUninitializer = new ModuleUninitializer();
        }

        static object _lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Because lockTaken is set only once the lock is held, Monitor.Exit in finally
                // runs only after a real acquire.
                Monitor.Enter(_lock, ref lockTaken);

                // The delegate is prepared in advance so it can run during unload without being
                // compiled then.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_lock);
            }
        }
    }
}
