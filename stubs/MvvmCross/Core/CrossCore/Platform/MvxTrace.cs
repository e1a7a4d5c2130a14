// Replacement for MvvmCross 3's trace (Cirrious.CrossCore.Platform): IMvxTrace, MvxTraceLevel and the static MvxTrace.
using System;
using Cirrious.CrossCore.IoC;

namespace Cirrious.CrossCore.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);
        void Trace(MvxTraceLevel level, string tag, string message);
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }

    /// <summary>
    /// Writes trace lines through the IMvxTrace registered in the IoC container (the setup registers
    /// the one its CreateDebugTrace returns); with none registered, lines go to System.Diagnostics.Debug.
    /// </summary>
    public static class MvxTrace
    {
        public const string DefaultTag = "mvx";

        public static void Trace(string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Diagnostic, DefaultTag, message, args);
        }

        public static void Trace(MvxTraceLevel level, string message, params object[] args)
        {
            TaggedTrace(level, DefaultTag, message, args);
        }

        public static void Warning(string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Warning, DefaultTag, message, args);
        }

        public static void Error(string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Error, DefaultTag, message, args);
        }

        public static void TaggedTrace(string tag, string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Diagnostic, tag, message, args);
        }

        public static void TaggedWarning(string tag, string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Warning, tag, message, args);
        }

        public static void TaggedError(string tag, string message, params object[] args)
        {
            TaggedTrace(MvxTraceLevel.Error, tag, message, args);
        }

        public static void TaggedTrace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            var trace = CurrentTrace();
            if (trace != null)
            {
                if (args == null || args.Length == 0)
                    trace.Trace(level, tag, message);
                else
                    trace.Trace(level, tag, message, args);
                return;
            }

            string text = message;
            if (args != null && args.Length > 0)
            {
                try { text = string.Format(message ?? string.Empty, args); }
                catch (FormatException) { text = message; }
            }
            System.Diagnostics.Debug.WriteLine(string.Format("{0}:{1}: {2}", tag, level, text));
        }

        private static IMvxTrace CurrentTrace()
        {
            var ioc = MvxSimpleIoCContainer.Instance;
            if (ioc == null) return null;
            IMvxTrace trace;
            return ioc.TryResolve(out trace) ? trace : null;
        }
    }
}
